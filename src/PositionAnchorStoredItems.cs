/*
 * Shows the items of one inventory space on the anchors in ascending inventory position,
 * rebuilding the whole display on Init and on every inventory-updated broadcast. ChangeFirstItem
 * swaps the stored positions of the chosen item and the item shown first, then rebuilds, so the
 * chosen item moves to the first anchor.
 */
using DB;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PositionAnchorStoredItems : PositionAnchorItems, IGameEventListener
{
    [SerializeField] InventorySpace inventorySpace;
    [SerializeField] GameEvent inventoryUpdatedEvent;

    protected override void Init()
    {
        base.Init();
        LoadStoredItems();
        if(inventoryUpdatedEvent != null)
        {
            inventoryUpdatedEvent.AddListener(this);
        }
    }

    private void OnDestroy()
    {
        if (inventoryUpdatedEvent != null)
        {
            inventoryUpdatedEvent.RemoveListener(this);
        }
    }

    public void ChangeFirstItem(Item itemPref)
    {
        if (itemsCosmetics.Count > 0)
        {
            // Nothing changes when the chosen item is already first; the check compares against
            // the cosmetic's name, which ShowItem sets to the item id.
            if (itemPref.id.ToString() != itemsCosmetics[0].name)
            {
                var itemInv1 = ManagerSingleton<DataManager>.Instance.inventory.GetItemInventory(itemPref.id, inventorySpace);
                var itemInv2 = ManagerSingleton<DataManager>.Instance.inventory.GetItemInventory(new ItemID(itemsCosmetics[0].name), inventorySpace);
                int position = itemInv1.position;
                itemInv1.position = itemInv2.position;
                itemInv2.position = position;
                LoadStoredItems();
            }
        }
    }

    public void LoadStoredItems()
    {
        DestroyItems();
        List<Inventory> items = ManagerSingleton<DataManager>.Instance.inventory.GetInventory(inventorySpace);
        // The sort decides which item lands on which anchor, and entries beyond the anchor count
        // are skipped. Example: three anchors and five items put the three lowest positions on
        // anchors 0 to 2.
        items = items.OrderBy(inv => inv.position).ToList();
        if (anchors != null)
        {
            int sizeAnchors = anchors.Length;
            for (int i = 0; i < items.Count; i++)
            {
                if (i < sizeAnchors)
                {
                    LoadItem(items[i]);
                }
            }
        }
    }

    public void OnBroadcast(GameEventData data)
    {
        LoadStoredItems();
    }

    public string GetObjectName()
    {
        return name;
    }
}
