/*
 * Converts the int input to a float on outputFloat; large ints can lose precision, so 16777217
 * becomes 16777216.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Convert/Int to Float")]
public class IntToFloatOperatorNode : OperatorNode
{
    public int inputInt;
    public float outputFloat;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if (port.fieldName == "outputFloat")
                return (float)GetInputValue<int>("inputInt", inputInt);
        }

        return null;
    }
}
