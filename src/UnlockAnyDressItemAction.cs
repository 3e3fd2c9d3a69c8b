/*
 * Action node that calls UnlockAnyItemType on the inventory with the selected item type; which
 * item gets unlocked is decided there.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Items/Unlock some dress item")]
public class UnlockAnyDressItemAction : ActionNode
{
    public InventoryItemType type;

    public override void ExecuteAction()
    {
        ManagerSingleton<DataManager>.get.inventory.UnlockAnyItemType(type);
    }
}
