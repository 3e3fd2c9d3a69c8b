/*
 * Holds a serialized YoutuberID and returns it from the output port named after the backing field
 * _value. Other ports defer to the base GetValue, and the setter's cast throws for any other type.
 */
using UnityEngine;
using XNode;

[XNode.Node.CreateNodeMenu("Logic Params/YoutuberID")]
public class YoutuberIDLogicParam : BaseLogicParam
{
    [SerializeField]
    private YoutuberID _value;
    public override object ParamValue { get { return this._value; } set { this._value = (YoutuberID)value; } }

    public override System.Type GetValueType()
    {
        return typeof(YoutuberID);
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
