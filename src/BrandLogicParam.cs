/*
 * Holds a serialized BrandID and returns it from the output port named after the backing field.
 * Other ports defer to the base GetValue, and the setter casts, so assigning a value of any other
 * type throws.
 */
using UnityEngine;
using XNode;

using MelroTia.Dialogues;

[Node.CreateNodeMenu("Logic Params/Brand")]
public class BrandLogicParam: BaseLogicParam 
{
    [SerializeField]
    private BrandID _value;
    public override object ParamValue { get { return this._value; } set { this._value = (BrandID)value; } }

    public override System.Type GetValueType()
    {
        return typeof(BrandID);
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
