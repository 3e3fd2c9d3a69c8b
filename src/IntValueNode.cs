/*
 * Graph node that outputs a constant integer set in the editor.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Basic/Int")]
[NodeWidth(200)]
public class IntValueNode : BaseVariableNode
{
    public int value;
    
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
