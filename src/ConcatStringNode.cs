/*
 * Joins two string inputs when the output port is queried, reading each from its connection or
 * else from the node's own field.
 */
using UnityEngine;
using XNode;

[XNode.Node.CreateNodeMenu("Operators/Concatenate strings")]
public class ConcatStringNode : OperatorNode
{
    public string inputA;
    public string inputB;

    public string output;

    // Return the correct value of an output port when requested
    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput && "output".CompareTo(port.fieldName) == 0)
        {
            string InputA = this.GetInputValue("inputA", this.inputA);
            string InputB = this.GetInputValue("inputB", this.inputB);

            // C# concatenation treats a null operand as empty, so two null inputs give "".
            return InputA + InputB;
        }

        return null;
    }
}
