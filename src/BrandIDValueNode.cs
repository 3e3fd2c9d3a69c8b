/*
 * Outputs the brand set in the inspector, answering only the output port named "value" and
 * returning null for anything else.
 */
using System;
using XNode;

[Serializable]
[CreateNodeMenu("Variables/Basic/Brand")]
[NodeWidth(250)]
public class BrandIDValueNode : BaseVariableNode
{

    public BrandID value;

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput && port.fieldName == "value")
        {
            return value;
        }
        else
            return null;
    }
    

}
