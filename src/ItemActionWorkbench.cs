/*
 * Handles actions on a workbench: each public method either switches the game state to one of four
 * inspector-set destinations or to a fixed storage-upgrade state, or stores the player's equipped
 * item in the bench. State changes go through the GameStateManager singleton.
 * ShowUpgradeStorageGaming and StartWork prepare their target state first (resetting upgrade data
 * or the work selection) and then switch. Storing follows this path: equipped item, then its Bag
 * slot, then a free-slot check in the chosen space, then unequip and move. If the space is full, a
 * notification is queued instead.
 */
using UnityEngine;
using MelroTia.UI;
using DB;

public class ItemActionWorkbench : ItemActions
{
    [SerializeField, GameStateName("GameStateCapturable")]
    private string DestinationCaptureState;
    [SerializeField, GameStateName("GameStateStremable")]
    private string DestinationStreamState;
    [SerializeField, GameStateName("GameStateWork")]
    private string DestinationWork;
    [SerializeField, GameStateName("GameStateUIInventory")]
    private string DestinationStorage;

    /// <summary>
    /// Two item-type to inventory-space pairs; the equipped item's type picks which space
    /// StoreEquippedItem fills, and an item of any other type stays equipped.
    /// </summary>
    [SerializeField]
    private InventorySpace spaceForEquippedItemStore1;
    [SerializeField]
    private InventoryItemType equippedItemTypeStore1;
    [SerializeField]
    private InventorySpace spaceForEquippedItemStore2;
    [SerializeField]
    private InventoryItemType equippedItemTypeStore2;

     public void StartVODCapture()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState(DestinationCaptureState);
    }

    public void StartStreaming()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState(DestinationStreamState);
    }

    public void ShowStorage()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState(DestinationStorage);
    }

    public void ShowUpgradeStorageGaming()
    {
        // The upgrade screen's shared data is reset to the gaming workbench before switching, so
        // the screen shows that furniture's storage.
        var data = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateUIGeneric>("GameStateUIStorageUpgrade").Data as UIHousingStorageData;
        data.Reset(FurnitureItemType.WorkbenchGaming);
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIStorageUpgrade");
    }

    public void StartWork()
    {
        // The work state may not be found, so its selection is reset only when it exists; the
        // state change happens either way.
        var gs = ManagerSingleton<GameStateManager>.get.GetGameState<GameStateWorkProgress>(DestinationWork);
        if (gs != null)
        {
            gs.ResetSelection();
        }
        ManagerSingleton<GameStateManager>.get.ChangeGameState(DestinationWork);
    }

    public void StoreEquippedItem()
    {
        
        if (ManagerSingleton<PlayerManager>.get.EquippedItem != null)
        {
            InventorySpace space = this.spaceForEquippedItemStore1;
            // Type 1 is checked first, so if both configured types are equal the item always goes
            // to space 1.
            if (ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == this.equippedItemTypeStore1)
            {
                space = this.spaceForEquippedItemStore1;
            }
            else if (ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == this.equippedItemTypeStore2)
            {
                space = this.spaceForEquippedItemStore2;
            }
            else
            {
                return;
            }
            // The equipped item must also have a slot in the Bag; without one nothing is stored.
            var item = ManagerSingleton<DataManager>.get.db.Inventory.GetSlot(ManagerSingleton<PlayerManager>.get.EquippedItem.id, InventorySpace.Bag);
            if (item == null)
            {
                return;
            }

            // Asks for a free slot position within the space's current storage size; -1 means the
            // space is full.
            int freeSlot = ManagerSingleton<DataManager>.get.db.Inventory.GetSpaceFirstEmptySlotPosition(space,ManagerSingleton<DataManager>.get.db.Inventory.GetCurrentStorageSize(space));

            if (freeSlot != -1)
            {
                // Unequipping happens only once room is known, and before the move.
                ManagerSingleton<PlayerManager>.get.UnEquipItem();
                ManagerSingleton<DataManager>.get.inventory.Move(item, space, false);
            }
            else
            {
                // Full space: a game-error notification with the localized message, expiring 0.1
                // time units after the current time.
                ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
                {
                    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 0.1f,
                    extra_data = string.Empty,
                    notification_queue = NotificationQueueType.GameError,
                    text = LocaleManager.getLiteral("_error_workbench_inventory_full")
                }, true);
            }
        }
    }
}
