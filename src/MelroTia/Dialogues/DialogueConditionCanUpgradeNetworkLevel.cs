/*
 * Condition that follows the true port only when the network level can be upgraded; with no data
 * manager it follows the false port.
 */
using XNode;

namespace MelroTia.Dialogues
{

    [CreateNodeMenu("Dialogues/Conditions/Network/Can upgrade network level")]
    public class DialogueConditionCanUpgradeNetworkLevel : DialogueConditionSimple
    {
        public override NodePort Check()
        {
            if (DataManager.get == null || !DataManager.get.network.CanUpgradeNetworkLevel())
            {
                return GetOutputPort(nameof(_false));
            }
            return GetOutputPort(nameof(_true));
        }
    }
}
