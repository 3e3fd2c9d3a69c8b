/*
 * Holds a serialized list of TrendName values and returns that same list instance from the output
 * port named after _value, so a caller that changes it changes the node's data. Other ports defer
 * to the base GetValue.
 */
using UnityEngine;
using XNode;
using System;
using System.Collections.Generic;

[XNode.Node.CreateNodeMenu("Logic Params/Trends list")]
public class TrendsListLogicParam : BaseLogicParam
{
    [SerializeField]
    private List<TrendName> _value;
    public override object ParamValue { get { return this._value; } set { this._value = (List<TrendName>)value; } }

    public override System.Type GetValueType()
    {
        return typeof(List<TrendName>);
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
