/*
 * Graph node that outputs a trend name chosen in the editor.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Basic/Trend")]
[NodeWidth(300)]
public class TrendValueNode : BaseVariableNode
{
    public TrendName value;

    public override object GetValue(NodePort port)
    {
        // Only the "value" output answers; other ports give null.
        if (port.IsOutput && port.fieldName.CompareTo("value")==0)
        {
            return value;
        }
        return null;
    }
}
