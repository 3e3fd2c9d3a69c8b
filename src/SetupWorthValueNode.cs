/*
 * Graph variable node that outputs the saved setup worth value on its "value" port.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Game/SetupWorth value")]
public class SetupWorthValueNode : BaseVariableNode
{
    public float value;

    public override object GetValue(NodePort port)
    {
        // Null or non-matching ports give null.
        if (port != null && port.IsOutput && "value".CompareTo(port.fieldName) == 0)
        {
            return ManagerSingleton<DataManager>.get.saveGame.Setup_worth;
        }
        return null;
    }
}
