/*
 * Data asset for an inventory screen. It holds the player's bag, an optional storage space and an
 * optional alternate space, each filtered by allowed item types, plus flags that restrict what the
 * screen lets the player do. LoadGameData fills the lists and slot counts from the inventory
 * manager and the database. LoadGamesInStorage appends entries from the Storage space onto the
 * loaded storage list, so it has to run after LoadGameData with space set to something other than
 * NONE.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "UI/Data/Inventory")]
public class UIInventoryData : UIGenericData
{
    [HideInInspector]
    public List<DB.Inventory> inventory;
    [HideInInspector]
    public int numSlots;

    public InventorySpace space;
    [HideInInspector]
    public List<DB.Inventory> storage;
    [HideInInspector]
    public int numSlotsStorage;
    public InventoryItemType[] availableItemType;

    public bool AltSpaceAvailable;
    public InventorySpace AltSpace;
    [HideInInspector]
    public List<DB.Inventory> AltStorage;
    [HideInInspector]
    public int AltNumSlotsStorage;
    public InventoryItemType[] AltAvailableItemType;

    public ChannelType channelType;

    public List<InventoryItemType> selectableItemTypes;

    public bool CanOnlyMoveItems = false;
    public bool CanOnlySelectItems = false;
    public bool CanOnlyUseReqValidItems = false;
    public bool CanOnlySelectBoxedItems = false;
    public bool ShowBagInv = false;

    /// <summary>
    /// Needs storage to be non-null, which means LoadGameData has already run with a real space.
    /// </summary>
    public void LoadGamesInStorage()
    {
        storage.AddRange(GetInventoryByType(InventorySpace.Storage, availableItemType));
    }
    public override void LoadGameData(DB.DAO db)
    {
        inventory = GetInventory(InventorySpace.Bag);
        BagLevel bagLevel = ManagerSingleton<DataManager>.get.inventory.GetCurrentBagConfig();
        numSlots = bagLevel.numSlots;

        // NONE means this screen has no storage panel. storage becomes null while numSlotsStorage
        // keeps its old value.
        if (space != InventorySpace.NONE)
        {
            storage = GetInventoryByType(space, availableItemType);
            numSlotsStorage = ManagerSingleton<DataManager>.get.db.Inventory.GetCurrentStorageSize(space);
        }
        else storage = null;

        // The alternate fields are only touched when AltSpaceAvailable is set; otherwise
        // AltStorage keeps whatever it held before.
        if (AltSpaceAvailable)
        {
            if (AltSpace != InventorySpace.NONE)
            {
                AltStorage = GetInventoryByType(AltSpace, AltAvailableItemType);
                AltNumSlotsStorage = ManagerSingleton<DataManager>.get.db.Inventory.GetCurrentStorageSize(AltSpace);
            }
            else AltStorage = null;
        }
    }


    /// <summary>
    /// Virtual, so a subclass can change which list the bag shows.
    /// </summary>
    protected virtual List<DB.Inventory> GetInventory(InventorySpace _space)
    {
        return ManagerSingleton<DataManager>.get.inventory.GetInventory(_space);
    }

    /// <summary>
    /// params lets callers pass either an array of types or the types one by one.
    /// </summary>
    protected List<DB.Inventory> GetInventoryByType(InventorySpace inventorySpace, params InventoryItemType[] availableTypes)
    {
        List<DB.Inventory> sortedList = ManagerSingleton<DataManager>.get.inventory.GetInventoryByType(inventorySpace, availableTypes);
        return sortedList;
    }
}
