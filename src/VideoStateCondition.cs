/*
 * Compares two video publish states, each from its port or its field, and fires same on equality
 * and different otherwise.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Videos/Publish state")]
public class VideoStateCondition : SentenceNode
{
    public VideoPublishState stateA;
    public VideoPublishState stateB;
    public SentencePort same;
    public SentencePort different;

    protected override void Execute()
    {
        VideoPublishState tempA = GetInputValue(nameof(stateA), stateA);
        VideoPublishState tempB = GetInputValue(nameof(stateB), stateB);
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
