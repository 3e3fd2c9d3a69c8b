/*
 * Holds a serialized TrendName and returns it from the output port named after the backing field
 * _value. Other ports defer to the base GetValue, and assigning any other type throws.
 */
using UnityEngine;
using XNode;

[XNode.Node.CreateNodeMenu("Logic Params/Trend")]
public class TrendLogicParam : BaseLogicParam
{
    [SerializeField]
    private TrendName _value;
    public override object ParamValue { get { return this._value; } set { this._value = (TrendName)value; } }

    public override System.Type GetValueType()
    {
        return typeof(TrendName);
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
