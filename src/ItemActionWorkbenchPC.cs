/*
 * Extends the workbench actions with computer actions. It switches to video editing or PC
 * inventory states, installs the equipped console, video game or computer component into the
 * matching workbench space, and inserts a USB item. InsertUSB returns a USB already in the
 * computer space to the Bag, moves the new one in, and shows the upload screen on the PC monitor.
 */
using UnityEngine;
using MelroTia.UI;
using System;

public class ItemActionWorkbenchPC : ItemActionWorkbench
{

    /// <summary>
    /// Screen shown on the PC monitor after a USB is inserted.
    /// </summary>
    [SerializeField]
    private UIScreen monitorUploadScreen;

    public void EditVideo()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIDroneMemorySelection");
    }

    public void ManagePC()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIInventoryPC");
    }

    public void Install()
    {
        if (ManagerSingleton<PlayerManager>.get.EquippedItem != null)
        {
            InventorySpace space =InventorySpace.WorkbenchGaming;
            // Console goes to the console space, video game to the gaming space, computer
            // component to the computer space; other types return with nothing changed.
            if (ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == InventoryItemType.Console)
            {
                space = InventorySpace.WorkbenchConsole;
            }
            else if (ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == InventoryItemType.VideoGame)
            {
                space = InventorySpace.WorkbenchGaming;
            }
            else if (ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == InventoryItemType.ComputerComponent)
            {
                space = InventorySpace.WorkbenchComputer;
            }
            else
            {
                return;
            }
            // The equipped item must have a Bag slot to be moved.
            var item = ManagerSingleton<DataManager>.get.db.Inventory.GetSlot(ManagerSingleton<PlayerManager>.get.EquippedItem.id, InventorySpace.Bag);
            if (item == null)
            {
                return;
            }

            ManagerSingleton<DataManager>.get.inventory.Move(item, space, false);
            ManagerSingleton<PlayerManager>.get.UnEquipItem();
        }
    }

    public void InsertUSB()
    {
        if (ManagerSingleton<PlayerManager>.get.EquippedItem != null && (ManagerSingleton<PlayerManager>.get.EquippedItem.itemType == InventoryItemType.USB))
        {
            var equippedInventory = ManagerSingleton<DataManager>.get.db.Inventory.GetSlot(ManagerSingleton<PlayerManager>.get.EquippedItem.id, InventorySpace.Bag);
            if (equippedInventory == null)
            {
                return;
            }
            ManagerSingleton<PlayerManager>.get.UnEquipItem();

            equippedInventory.space = InventorySpace.Storage;

            // If the computer space already holds USB items, the first one found is returned to
            // the Bag before the new one is moved in.
            var oldUsb = ManagerSingleton<DataManager>.get.inventory.GetInventoryByType(InventorySpace.WorkbenchComputer, InventoryItemType.USB);
            if (oldUsb.Count > 0)
            {
                ManagerSingleton<DataManager>.get.inventory.Move(oldUsb[0], InventorySpace.Bag, false);
            }
            ManagerSingleton<DataManager>.get.inventory.Move(equippedInventory, InventorySpace.WorkbenchComputer, false);

            // Once the USB is in place, the upload screen is shown on the PC monitor.
            ManagerSingleton<UIManager>.get.monitorScreens.ShowScreen(monitorUploadScreen, MonitorScreenID.PC, 0, 5f);        
        }
    }
}
