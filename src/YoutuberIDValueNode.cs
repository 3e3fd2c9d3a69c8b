/*
 * Graph node that outputs a character ID chosen in the editor.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/NPC/Character ID")]
[NodeWidth(250)]
public class YoutuberIDValueNode : BaseVariableNode
{
    public YoutuberID value;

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
