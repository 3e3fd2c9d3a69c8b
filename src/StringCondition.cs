/*
 * Compares two strings from ports or fields and fires one of three outputs: equal, A contains B,
 * or neither.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Basic/Text")]
[Node.NodeWidth(350)]
public class StringCondition : SentenceNode
{
    public string a;
    public string b;

    public SentencePort A_Equals_B;
    public SentencePort A_Contains_B;
    public SentencePort A_Not_Equals_B;
    protected override void Execute()
    {
        var tempA = GetInputValue<string>(nameof(a), a);

        var tempB = GetInputValue<string>(nameof(b), b);

        // Equality is tested before containment, so identical strings take only A_Equals_B. For
        // example, a "blue sky" and b "sky" go to A_Contains_B, and the test is case-sensitive, so
        // "Sky" does not contain "sky".
        if (tempA == tempB)
        {
            ExecutePort(GetOutputPort(nameof(A_Equals_B)));
        }
        else if (tempA.Contains(tempB))
        {
            ExecutePort(GetOutputPort(nameof(A_Contains_B)));
        }
        else if (tempA != tempB) ExecutePort(GetOutputPort(nameof(A_Not_Equals_B)));
    }
}
