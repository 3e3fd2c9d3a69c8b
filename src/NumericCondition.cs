/*
 * Compares two floats, each read from its port or from its field, and fires the output for less,
 * equal or greater.
 */
using XNode;

[Node.CreateNodeMenu("Condition/Basic/Numeric")]
public class NumericCondition : SentenceNode
{
    public float a;
    public float b;

    public SentencePort A_Less_Than_B;
    public SentencePort A_Equals_B;
    public SentencePort A_Greater_Than_B;

    protected override void Execute()
    {
        float tempA = GetInputValue<float>(nameof(a), a);
        float tempB = GetInputValue<float>(nameof(b), b);

        // These are three independent ifs; for ordinary numbers exactly one holds, but if either
        // value is NaN every comparison is false and no port fires.
        if (tempA < tempB) ExecutePort(GetOutputPort(nameof(A_Less_Than_B)));
        if (tempA == tempB) ExecutePort(GetOutputPort(nameof(A_Equals_B)));
        if (tempA > tempB) ExecutePort(GetOutputPort(nameof(A_Greater_Than_B)));
    }
}
