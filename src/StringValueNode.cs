/*
 * Graph node that outputs a fixed multi-line text set in the editor.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Basic/Text")]
[NodeWidth(400)]
public class StringValueNode : BaseVariableNode
{
    [TextArea]
    public string value;

    public override object GetValue(NodePort port)
    {
        // Only the "value" output answers; other ports give null.
        if (port.IsOutput && port.fieldName == "value")
        {
            return value;
        }
        return null;
    }
}
