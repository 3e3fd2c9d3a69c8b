/*
 * Graph variable node that outputs the player's current money on its "value" port.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Game/Money")]
public class MoneyValueNode : BaseVariableNode
{
    public float value;

    public override object GetValue(NodePort port)
    {
        // Null or non-matching ports give null.
        if (port != null && port.IsOutput && "value".CompareTo(port.fieldName) == 0)
        {
            return ManagerSingleton<DataManager>.get.money.GetMoney();
        }
        return null;
    }
}
