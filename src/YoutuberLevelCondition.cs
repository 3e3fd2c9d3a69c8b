/*
 * Fires enough when the player's channel level is at least the requested level, and notEnough
 * otherwise.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/NPC/YoutuberLevel compare")]
public class YoutuberLevelCondition : SentenceNode
{
    public YoutuberLevel youtuberID;
    public SentencePort enough;
    public SentencePort notEnough;

    protected override void Execute()
    {
        var tempYoutuberLevel = GetInputValue<YoutuberLevel>(nameof(youtuberID), youtuberID);

        // The >= compares the underlying enum values, so the enum's declaration order defines what
        // counts as higher.
        if (ManagerSingleton<DataManager>.get.utubeChannel.youtuber_level >= tempYoutuberLevel)
        {
            ExecutePort(GetOutputPort(nameof(enough)));
        }
        else ExecutePort(GetOutputPort(nameof(notEnough)));
    }
}
