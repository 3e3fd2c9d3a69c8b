/*
 * A yes/no condition that passes while the network reports the serialized upgrade id as being
 * added.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Network/Is adding network upgrade")]
    [NodeWidth(300)]
    public class DialogueConditionIsAddingNetworkUpgrade : DialogueConditionSimple
    {
        [SerializeField] private NetworkUpgradeId _upgradeId;
        
        public override NodePort Check()
        {
            // The id is not read from an input port, so only the serialized value counts.
            return ManagerSingleton<DataManager>.get.network.IsAddingUpgrade(_upgradeId) ? GetOutputPort("_true") : GetOutputPort("_false");
        }
    }
}
