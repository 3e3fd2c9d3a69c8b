/*
 * Lets the player pick up a unique mission item and hides the pickup afterward. On init the pickup
 * is disabled if the item is already in any inventory space. PickItem first checks that the bag
 * can take it, then loads the item prefab asynchronously. In the callback it unequips the current
 * item, adds and equips the new one, closes the interaction and hides the pickup.
 */
using UnityEngine;
using MelroTia.Dialogues;

public class GrabMissionItem : NorsatixInitializer
{
    public Interactive interact;
    public ItemID item;
    public GameObject itemGO;

    protected override void InitImpl()
    {
        if (ManagerSingleton<DataManager>.get.inventory.HasItemInAnySpace(item))
        {
            DisableInteractive();
        }
    }

    public void PickItem()
    {
        if (ManagerSingleton<DataManager>.get.inventory.CanAddItem(item, InventoryItemType.Unique, InventorySpace.Bag))
        {
            DB.Inventory.LoadItemPrefab(item, delegate (Item _itemPrefab)
            {
                ManagerSingleton<PlayerManager>.get.UnEquipItem();
                ManagerSingleton<DataManager>.get.inventory.AddItem(_itemPrefab);
                ManagerSingleton<PlayerManager>.get.EquipItem(_itemPrefab);
                interact.OnExit();
                DisableInteractive();
            });
        }
    }
    void DisableInteractive()
    {
        interact.enabled = false;
        if (itemGO != null)
            itemGO.SetActive(false);
    }
}
