/*
 * Action node that stores a number in the global variable named after the selected GlobalVars
 * member.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Variables/Set global variable value")]
[NodeWidth(400)]
public class SetGlobalVariableNode : ActionNode
{
    public float value;

    public GlobalVars globalVar;

    public override void ExecuteAction()
    {
        var val = GetInputValue("value", value);

        // The cast truncates toward zero: 2.9 stores 2 and -1.5 stores -1.
        ManagerSingleton<DataManager>.get.db.Variable.SetVariable(globalVar.ToString(), (int)val);
    }

}
