using XNode;

[CreateNodeMenu("Condition/Items/Is PC Broken")]
public class BrokenPCCondition : SentenceNode
{
    public SentencePort truePort, falsePort;

    protected override void Execute()
    {
        var hasTheItem = false;

        foreach (DB.Inventory item in ManagerSingleton<DataManager>.get.inventory.GetInventory(InventorySpace.WorkbenchComputer))
        {
            if (item.item_state == ItemState.Broken)
            {
                hasTheItem = true;
            }
        }
        if (hasTheItem) ExecutePort(GetOutputPort("truePort"));
        else ExecutePort(GetOutputPort("falsePort"));
    }
}
