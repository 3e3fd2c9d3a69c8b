/*
 * Graph variable node that outputs the player's current talent points on its "value" port.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Game/TalentPoints")]
public class TalentPointsValueNode : BaseVariableNode
{
    public float value;

    public override object GetValue(NodePort port)
    {
        // Null or non-matching ports give null.
        if (port != null && port.IsOutput && "value".CompareTo(port.fieldName) == 0)
        {
            return ManagerSingleton<DataManager>.get.talentPoints.GetTalentPoints();
        }
        return null;
    }
}
