/*
 * Condition that takes the true port when the network reports that the chosen upgrade can be
 * added, and the false port otherwise.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Network/Add Network upgrade")]
    public class DialogueConditionAddNetworkUpgrade : DialogueConditionSimple
    {
        [SerializeField]
        private NetworkUpgradeId _upgradeId;

        public override NodePort Check()
        {
            if (!DataManager.get.network.CanBeUpgraded(_upgradeId))
            {
                return GetOutputPort(nameof(_false));
            }
            return GetOutputPort(nameof(_true));
        }
    }
}
