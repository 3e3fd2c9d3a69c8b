/*
 * Compares two youtuber IDs, each from its port or its field, and fires same or different.
 */
using XNode;

[Node.CreateNodeMenu("Condition/NPC/YoutuberID compare")]
public class YoutuberIDCondition : SentenceNode {
    public YoutuberID charA;
    public YoutuberID charB;
    public SentencePort same;
    public SentencePort different;

    protected override void Execute() {
        YoutuberID tempA = GetInputValue(nameof(charA), charA);
        YoutuberID tempB = GetInputValue(nameof(charB), charB);
        if (tempA == tempB) {
            ExecutePort(GetOutputPort(nameof(same)));
        } else {
            ExecutePort(GetOutputPort(nameof(different)));
        }
    }
}
