/*
 * Checks the stored relation level with a youtuber against minLevel. It can optionally accept the
 * youtuber record's next relation level when the current level is below the minimum.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/NPC/RelationLevel compare")]
public class YoutuberRelarionLevelCondition : SentenceNode {
    public YoutuberID youtuberID;
    public SentencePort enough;
    public SentencePort notEnough;

    [SerializeField] private SocialRelationLevel minLevel;
    [Tooltip("If true, it will accept a one lower relation level if the next one is blocked by a mission")]
    public bool forceBlockedMission;

    protected override void Execute() {
        var tempYoutuberLevel = GetInputValue(nameof(youtuberID), youtuberID);
        var relLvl = ManagerSingleton<DataManager>.get.db.Youtuber.GetRelationLevel(tempYoutuberLevel);

        // The next-level path runs only when the current level falls short. Then only
        // next_relation_level decides the result, so a next level equal to minLevel gives enough.
        if (forceBlockedMission && relLvl < minLevel) {
            var nextRelLvl = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(tempYoutuberLevel);
            // A missing record, or a next level of Unknown, leads to notEnough.
            if (nextRelLvl != null && nextRelLvl.next_relation_level != SocialRelationLevel.Unknown) {
                if (nextRelLvl.next_relation_level >= minLevel) {
                    ExecutePort(GetOutputPort(nameof(enough)));
                    return;
                } else {
                    ExecutePort(GetOutputPort(nameof(notEnough)));
                    return;
                }
            } else {
                ExecutePort(GetOutputPort(nameof(notEnough)));
                return;
            }
        } else if (relLvl >= minLevel) {
            ExecutePort(GetOutputPort(nameof(enough)));
            return;
        } else ExecutePort(GetOutputPort(nameof(notEnough)));
    }
}
