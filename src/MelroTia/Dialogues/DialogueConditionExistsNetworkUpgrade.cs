/*
 * Condition that follows the true port when the network reports the chosen upgrade as present for
 * the given amount, which defaults to 1.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{

    [CreateNodeMenu("Dialogues/Conditions/Network/Exists Network upgrade")]
    public class DialogueConditionExistsNetworkUpgrade : DialogueConditionSimple
    {
        [SerializeField]
        private NetworkUpgradeId _upgradeId;
        [SerializeField]
        private int _amountId = 1;

        public override NodePort Check()
        {
            if (!DataManager.get.network.HasNetworkUpgrade(_upgradeId, _amountId))
            {
                return GetOutputPort(nameof(_false));
            }
            return GetOutputPort(nameof(_true));
        }

    }
}
