/*
 * Action node that stores a float under varName in the owning graph's local variables. The direct
 * cast means it only works inside a VisualLogic graph.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Variables/Set local variable value (only for this object)")]
public class SetLocalVariableNode : ActionNode
{
    public float value;

    public string varName;

    public override void ExecuteAction()
    {
        var val = GetInputValue("value", value);
        ((VisualLogic)this.graph).SetLocalVariable(varName, val);
    }

}
