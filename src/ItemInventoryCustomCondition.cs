/*
 * Checks one item against one inventory space in one of two modes chosen by checkType. HasAmount
 * asks whether enough entries are already there, and CanAddAmount asks whether the amount could be
 * added. A null item or a missing DataManager goes to false_.
 */
using XNode;

[CreateNodeMenu("Condition/Items/Item Is In Inventory space")]
public class ItemInventoryCustomCondition : SentenceNode
{
    [UnityEngine.SerializeField] private ItemCheck checkType;
    public ItemID itemId;
    public InventorySpace space;
    public int amount = 1;
    public SentencePort true_;
    public SentencePort false_;
    

    protected override void Execute()
    {
        if (itemId != null && ManagerSingleton<DataManager>.get != null)
        {
            // The item data is looked up before the switch, but only the CanAddAmount mode uses
            // it.
            var itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(itemId.ToString());
            switch (checkType)
            {
                case ItemCheck.HasAmount:
                    // Collects inventory records whose item id and space both match. The number of
                    // records is then compared with amount, so two matching records with an amount
                    // of 2 pass.
                    var inventoryIds = ManagerSingleton<DataManager>.get.db.Inventory.FillData(i => i.id_item == itemId.ToString() && i.space == space);
                    if (inventoryIds.Count >= amount)
                    {
                        ExecutePort(GetOutputPort("true_"));
                    }
                    else
                    {
                        ExecutePort(GetOutputPort("false_"));
                    }

                    break;
                case ItemCheck.CanAddAmount:
                    // The inventory's CanAddItem makes the decision, using the item's type from
                    // its data.
                    if (ManagerSingleton<DataManager>.get.inventory.CanAddItem(itemId, itemData.type, space, amount))
                    {
                        ExecutePort(GetOutputPort("true_"));
                    }
                    else
                    {
                        ExecutePort(GetOutputPort("false_"));
                    }

                    break;
            }
        }
        else
        {
            ExecutePort(GetOutputPort("false_"));
        }
    }

    /// <summary>
    /// The enum is private and is selected only through the serialized checkType field, so it
    /// controls this node alone.
    /// </summary>
    private enum ItemCheck
    {
        HasAmount,
        CanAddAmount
    }
}
