/*
 * Graph node that outputs a fixed item identifier chosen in the editor.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Items/ItemID")]
[NodeWidth(400)]
public class ItemValueNode : BaseVariableNode
{
    public ItemID value;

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
