/*
 * Converts the float input to an int on outputInt by truncation toward zero, so 2.9 gives 2 and
 * -2.9 gives -2.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Convert/Float to Int")]
public class FloatToIntOperatorNode : OperatorNode
{
    public float inputFloat;
    public int outputInt;

    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            if (port.fieldName == "outputInt")
                return (int)GetInputValue("inputFloat", inputFloat);
        }

        return null;
    }
}
