/*
 * Combines two integer inputs with a chosen arithmetic operation and returns the result on the
 * outputInt port. GetValue reads each input from its connection, or from the node's own field when
 * nothing is connected, then ArithmeticOperation applies the serialized operation.
 */
using UnityEngine;
using XNode;

[XNode.Node.CreateNodeMenu("Operators/Arithmetic")]
public class ArithmeticOpNode : OperatorNode
{
    public int inputAInt;
    public int inputBInt;

    public int outputInt;

    private enum ArithmeticOp
    {
        Add,
        Sub,
        Mult,
        Div,
        Mod,
        Max,
        Min
    }

    [SerializeField]
    private ArithmeticOp operation;

    // Return the correct value of an output port when requested
    public override object GetValue(NodePort port)
    {
        // Only a request for the outputInt output port computes anything; a null port or any other
        // port yields null.
        if (port != null && port.IsOutput && "outputInt".CompareTo(port.fieldName) == 0)
        {
            int valueA = this.GetInputValue("inputAInt", this.inputAInt);
            int valueB = this.GetInputValue("inputBInt", this.inputBInt);

            return this.ArithmeticOperation(valueA, valueB);
        }

        return null;
    }

    private int ArithmeticOperation(int valueA, int valueB)
    {
        switch (operation)
        {
            case ArithmeticOp.Add:
                return valueA + valueB;
            case ArithmeticOp.Sub:
                return valueA - valueB;

            case ArithmeticOp.Mult:
                return valueA * valueB;

            case ArithmeticOp.Div:
                // Division and modulo by zero return 0 instead of throwing. Integer division
                // truncates toward zero, so 7 / 2 gives 3, -7 / 2 gives -3, 7 % 3 gives 1 and 7 /
                // 0 gives 0.
                return valueB != 0 ? valueA / valueB : 0;

            case ArithmeticOp.Mod:
                return valueB != 0 ? valueA % valueB : 0;

            case ArithmeticOp.Max:
                return Mathf.Max(valueA, valueB);

            case ArithmeticOp.Min:
                return Mathf.Min(valueA, valueB);

            default:
                return 0;
        }
    }
}
