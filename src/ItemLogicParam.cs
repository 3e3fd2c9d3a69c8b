/*
 * Holds a serialized ItemID and returns it from the output port whose name matches the backing
 * field _value through nameof. Other ports defer to the base GetValue, and assigning any other
 * type throws.
 */
using UnityEngine;
using XNode;
using MelroTia.Dialogues;

[XNode.Node.CreateNodeMenu("Logic Params/Inventory Item")]
public class ItemLogicParam : BaseLogicParam
{
    [SerializeField]
    private ItemID _value;
    public override object ParamValue { get { return this._value; } set { this._value = (ItemID)value; } }

    public override System.Type GetValueType()
    {
        return typeof(ItemID);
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
