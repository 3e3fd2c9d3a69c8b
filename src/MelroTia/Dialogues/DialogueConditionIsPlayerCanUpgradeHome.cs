/*
 * A yes/no condition that passes when the player's home points reach the goal of any SetupScore
 * row whose house level is at least the current one.
 */
using DB;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Player/Can upgrade home")]
    public class DialogueConditionIsPlayerCanUpgradeHome : DialogueConditionSimple
    {
        public override NodePort Check()
        {
            int points = ManagerSingleton<DataManager>.get.homeSetupManager.GetUnclampedHomePoints();
            HouseLevel level = ManagerSingleton<DataManager>.get.saveGame.house_level;
            var Table = ManagerSingleton<DataManager>.get.db.SetupScore.Fill();

            // The loop starts at index 1, so the first table row is never compared. For example,
            // with 1200 points and a later row at the current level needing 1000, true is returned
            // at that row.
            for (int i = 1; i < Table.Count; i++) {
                if (Table[i].house_level >= level && points >= Table[i].goal_home_points) {
                    return GetOutputPort("_true");
                }
            }

            return GetOutputPort("_false");
        }
    }
}
