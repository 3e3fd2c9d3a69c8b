/*
 * Holds a multi-line serialized string and returns it from the output port named after the backing
 * field _value. Other ports defer to the base GetValue, and the setter's cast accepts null.
 */
using UnityEngine;
using XNode;

[XNode.Node.CreateNodeMenu("Logic Params/String")]
public class StringLogicParam : BaseLogicParam
{
    [TextArea]
    [SerializeField]
    private string _value;
    public override object ParamValue { get { return this._value; } set { this._value = (string)value; } }

    public override System.Type GetValueType()
    {
        return typeof(string);
    }

    public override object GetValue(NodePort port)
    {
        if (port.IsOutput && port.fieldName.CompareTo(nameof(_value)) == 0)
        {
            return this.ParamValue;
        }

        return base.GetValue(port);
    }
}
