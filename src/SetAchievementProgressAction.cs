/*
 * Sentence node that changes an achievement's progress and branches to achivementCompleted or
 * notCompleted.
 */
using XNode;
using UnityEngine;

[CreateNodeMenu("Actions/Platform Features/Set Achievement Progress")]
[NodeTint("#118811"), NodeWidth(350)]
public class SetAchievementProgressAction : SentenceNode
{
    public GameAchievement achievement;
    public bool instantComplete;
    public bool increaseProgress;
    public int progress;
    public SentencePort achivementCompleted;
    public SentencePort notCompleted;
    protected override void Execute()
    {
        int progressVal = GetInputValue("progress", progress);
        // Instant completion sets progress to the Events value from the achievement's DB entry. It
        // then takes the completed port without checking the call's return value.
        if (instantComplete)
        {
            DB.Achievements achievementData = ManagerSingleton<DataManager>.get.db.Achievements.GetByID(achievement);
            AchievementsManagerBase<AchievementManagerStandalone>.Get.SetAchievementProgress(achievement, achievementData.Events);

            ExecutePort(GetOutputPort("achivementCompleted"));
            return;
        }

        bool completed = false;
        // increaseProgress picks UpdateAchievementProgress, otherwise SetAchievementProgress.
        // Either returns the flag that chooses the port; for example, if the call returns false
        // the node follows notCompleted.
        if (increaseProgress)
        {
            completed = AchievementsManagerBase<AchievementManagerStandalone>.Get.UpdateAchievementProgress(achievement, progressVal);
        }
        else
        {
            completed = AchievementsManagerBase<AchievementManagerStandalone>.Get.SetAchievementProgress(achievement, progressVal);
        }

        if (completed)
        {
            ExecutePort(GetOutputPort("achivementCompleted"));
            return;
        }

        ExecutePort(GetOutputPort("notCompleted"));
    }

}
