/*
 * A yes/no condition that passes when the house has no next level, meaning the home is at its last
 * upgrade.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Player/Is Player Home Full Upgraded")]
    public class DialogueConditionIsHomeFullUpgraded : DialogueConditionSimple
    {
        public override NodePort Check()
        {
            // The outputs are inverted: HasNextLevel being true leads to the false port.
            if (ManagerSingleton<DataManager>.get.house.HasNextLevel) {
                return GetOutputPort("_false");
			} else {
                return GetOutputPort("_true");
			}
        }
    }
}
