/*
 * Holds a serialized int and returns it from the output port named after the backing field _value;
 * other ports defer to the base GetValue.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Logic Params/Int")]
public class IntLogicParam : BaseLogicParam
{
    [SerializeField]
    private int _value;
    /// <summary>
    /// (int)value only unboxes a boxed int, so a boxed long or float throws even when the number
    /// would fit.
    /// </summary>
    public override object ParamValue { get { return this._value; } set { this._value = (int)value; } }

    public override System.Type GetValueType()
    {
        return typeof(int);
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
