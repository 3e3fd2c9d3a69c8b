/*
 * Graph node that outputs a scene type chosen in the editor.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Variables/Basic/Scene")]
public class SceneValueNode : BaseVariableNode
{
    public SceneType value;

    public override object GetValue(NodePort port)
    {
        // Only the "value" output answers; other ports give null.
        if (port.IsOutput && port.fieldName.CompareTo("value") == 0)
        {
            return value;
        }
        return null;
    }
}
