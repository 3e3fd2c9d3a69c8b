/*
 * Compares two unlock types, each from its port or its field, and fires same or different.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Items/Unlock Type")]
public class UnlockTypeCondition : SentenceNode
{
    public UnlockType typeA;
    public UnlockType typeB;
    public SentencePort same;
    public SentencePort different;

    protected override void Execute()
    {
        UnlockType tempA = GetInputValue("typeA", typeA);

        UnlockType tempB = GetInputValue("typeB", typeB);
        if (tempA == tempB)
        {
            ExecutePort(GetOutputPort(nameof(same)));
        }
        else
        {
            ExecutePort(GetOutputPort(nameof(different)));
        }
    }
}
