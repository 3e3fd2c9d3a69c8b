/*
 * Checks every item in the workbench computer inventory space. It goes to truePort if any item
 * there is in the Broken state. It goes to falsePort otherwise, which includes an empty space.
 */
using XNode;

[CreateNodeMenu("Condition/Items/Is PC Broken")]
public class BrokenPCCondition : SentenceNode
{
    public SentencePort truePort, falsePort;

    protected override void Execute()
    {
        var hasBrokenComponent = false;

        foreach (DB.Inventory item in ManagerSingleton<DataManager>.get.inventory.GetInventory(InventorySpace.WorkbenchComputer))
        {
            if (item.item_state == ItemState.Broken)
            {
                hasBrokenComponent = true;
            }
        }
        if (hasBrokenComponent) ExecutePort(GetOutputPort("truePort"));
        else ExecutePort(GetOutputPort("falsePort"));
    }
}
