/*
 * Holds a serialized DialogueGraph and returns it from the output port named after the backing
 * field _value. Other ports defer to the base GetValue; the setter's cast accepts null but throws
 * on any other type.
 */
using UnityEngine;
using XNode;

using MelroTia.Dialogues;

[Node.CreateNodeMenu("Logic Params/Dialogue")]
public class DialogueLogicParam : BaseLogicParam
{
    [SerializeField]
    private DialogueGraph _value;
    public override object ParamValue { get { return this._value; } set { this._value = (DialogueGraph)value; } }

    public override System.Type GetValueType()
    {
        return typeof(DialogueGraph);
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
