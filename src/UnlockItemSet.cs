/*
 * Action node that unlocks the named item set in the inventory; a null or empty name is skipped,
 * while whitespace is passed on.
 */
using System;
using MelroTia.Dialogues;
using MelroTia.Manager;
using XNode;

[CreateNodeMenu("Actions/Items/Unlock Set")]
[NodeWidth(300)]
public class UnlockItemSet : ActionNode
{
    [ItemSetName]
    public string itemSet;

    public override void ExecuteAction()
    {
        if (!String.IsNullOrEmpty(itemSet))
        {
            ManagerSingleton<DataManager>.get.inventory.UnlockItemSet(itemSet);
        }

    }
}
