/*
 * Action node that writes a string, taken from the 'value' port or the field, to the global string
 * variable named after the selected GlobalVars member.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Variables/Set global variable string value")]
[NodeWidth(400)]
public class SetGlobalVariableStringNode : ActionNode
{
    public string value;

    public GlobalVars globalVar;

    public override void ExecuteAction()
    {
        var val = GetInputValue("value", value);
        ManagerSingleton<DataManager>.get.db.VariableString.SetVariable(globalVar.ToString(), val);
    }

}
