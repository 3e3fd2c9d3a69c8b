/*
 * Compares two scene types, each from its port or its field, and continues through same or
 * different.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Gameplay/Scenes compare")]
[Node.NodeWidth(300)]
public class SceneTypeCondition : SentenceNode
{
    public SceneType sceneA;
    public SceneType sceneB;
    public SentencePort same;
    public SentencePort different;

    protected override void Execute()
    {
        // Each value comes from its port when connected, and otherwise from the matching field.
        SceneType tempA = GetInputValue("sceneA", sceneA);
        SceneType tempB = GetInputValue("sceneB", sceneB);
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
