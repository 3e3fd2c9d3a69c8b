/*
 * Compares two social interactions, each from its port or its field, and fires same on equality
 * and different otherwise.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/NPC/Social Interaction")]
public class SocialInteractionCondition : SentenceNode {
    public SocialInteraction interactionA;
    public SocialInteraction interactionB;
    public SentencePort same;
    public SentencePort different;

    protected override void Execute() {
        SocialInteraction tempA = GetInputValue(nameof(interactionA), interactionA);
        SocialInteraction tempB = GetInputValue(nameof(interactionB), interactionB);
        if (tempA == tempB) {
            ExecutePort(GetOutputPort(nameof(same)));
        } else {
            ExecutePort(GetOutputPort(nameof(different)));
        }
    }
}
