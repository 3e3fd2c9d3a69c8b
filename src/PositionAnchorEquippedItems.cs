/*
 * Shows an equipped item's cosmetic through PositionAnchorItems and removes it once that item is
 * gone from the configured inventory space. Init, called from the base Start, subscribes to the
 * inventory-updated event, and OnDestroy unsubscribes; every broadcast checks the first shown item
 * again.
 */
using DB;
using UnityEngine;

public class PositionAnchorEquippedItems : PositionAnchorItems, IGameEventListener
{
    [SerializeField] InventorySpace inventorySpace;
    [SerializeField] GameEvent inventoryUpdatedEvent;

    void CheckIsInInventory()
    {
        if (itemsCosmetics.Count > 0)
        {
            // ShowItem names each cosmetic after its item id, so the name is turned back into an
            // ItemID for the lookup.
            var itemInv = ManagerSingleton<DataManager>.Instance.inventory.GetItemInventory(new ItemID(itemsCosmetics[0].name), inventorySpace);
            if (itemInv == null)
            {
                DestroyItems();
            }
        }
    }

    protected override void Init()
    {
        base.Init();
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

    public void OnBroadcast(GameEventData data)
    {
        CheckIsInInventory();
    }

    public string GetObjectName()
    {
        return gameObject.name;
    }
}
