/*
 * Holds a serialized VideoPublishState and returns it from the output port named after the backing
 * field _value. Other ports defer to the base GetValue, and assigning any other type throws.
 */
using UnityEngine;
using XNode;

[XNode.Node.CreateNodeMenu("Logic Params/Video State")]
public class VideoStateLogicParam : BaseLogicParam
{
    [SerializeField]
    private VideoPublishState _value;
    public override object ParamValue { get { return this._value; } set { this._value = (VideoPublishState)value; } }

    public override System.Type GetValueType()
    {
        return typeof(VideoPublishState);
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
