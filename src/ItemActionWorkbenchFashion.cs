/*
 * Contextual actions for the fashion workbench. It registers two menu entries (record video, show
 * clothes) and exposes methods that switch to fixed clothing, looks, dresser or capture states.
 * StoreEquippedItem sends the equipped item by type to the dressing space or the looks space and
 * then unequips it.
 */
using UnityEngine;
using MelroTia.UI;

public class ItemActionWorkbenchFashion : ItemActions
{
    /// <summary>
    /// Each entry pairs a locale key with the method run when it is chosen, plus a number passed
    /// through to ContextualMenuAction.
    /// </summary>
    protected override void LoadActionsImpl()
    {
        ContextualMenuActions.Add(new ContextualMenuAction("_ui_shortcuts_record_video", RecordVideo, 20));
        ContextualMenuActions.Add(new ContextualMenuAction("_ui_shortcuts_show_clothes", Storage, 22));
    }

    public void RecordVideo()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateCapturableConsole");
    }

    public void Storage()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIInventoryFashion");
    }

    public void StorageLooks()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIInventoryFashionLooks");
    }

    public void OpenDresser()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIDresser");
    }

    public void StoreEquippedItem()
    {
        if (ManagerSingleton<PlayerManager>.get.EquippedItem != null)
        {
            InventorySpace space=InventorySpace.WorkbenchDressing;
            // Garment types (legs, torso, shoes, hat, dress) go to the dressing space and a saved
            // look goes to the looks space; any other type returns and stays equipped.
            if (ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == InventoryItemType.Legs ||
                ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == InventoryItemType.Torso ||
                ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == InventoryItemType.Shoes ||
                ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == InventoryItemType.Hat ||
                ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == InventoryItemType.Dress)
            {
                space = InventorySpace.WorkbenchDressing;
            }
            else if (ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == InventoryItemType.FashionLook)
            {
                space = InventorySpace.WorkbenchDressingLooks;
            }
            else
            {
                return;
            }
            // Only items that also sit in the Bag are stored; this method makes no free-slot check
            // before moving.
            var item = ManagerSingleton<DataManager>.get.db.Inventory.GetSlot(ManagerSingleton<PlayerManager>.get.EquippedItem.id, InventorySpace.Bag);
            if (item == null)
            {
                return;
            }

            // Here the item is moved first and unequipped afterwards.
            ManagerSingleton<DataManager>.get.inventory.Move(item, space, false);
            ManagerSingleton<PlayerManager>.get.UnEquipItem();
        }



    }
}
