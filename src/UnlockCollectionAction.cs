/*
 * Action node that unlocks an item collection in the inventory, taking it from the '_collection'
 * port when connected or from the field.
 */
using XNode;

[CreateNodeMenu("Actions/Items/Unlock Collection")]
[NodeWidth(300)]
public class UnlockCollectionAction : ActionNode
{
    public ItemCollection _collection;

    public override void ExecuteAction()
    {
        ItemCollection collectionId = GetInputValue("_collection", _collection);
        ManagerSingleton<DataManager>.get.inventory.UnlockItemCollection(collectionId);
    }
}
