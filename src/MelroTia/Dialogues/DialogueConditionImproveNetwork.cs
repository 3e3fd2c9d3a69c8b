/*
 * A four-way branch over the network state, tested in a fixed priority: currently building, then
 * scheduled to build, then whether another level can be upgraded.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Network/Improve network")]
    [NodeWidth(300)]
    public class DialogueConditionImproveNetwork : DialogueCondition
    {
        [SerializeField] private DialogueNode _isBuilding;
        [SerializeField] private DialogueNode _isGoingToBuild;

        [SerializeField] private DialogueNode _maxUnlockedLevel;


        [SerializeField] private DialogueNode _improveLevel;

        public override NodePort Check()
        {
            // Order matters here. A network that is building or about to build never reaches the
            // upgrade test, even if CanUpgradeNetworkLevel would return true.
            if (ManagerSingleton<DataManager>.get.network.IsBuilding())
            {
                return GetOutputPort("_isBuilding");
            }

            if (ManagerSingleton<DataManager>.get.network.IsGoingToBeBuilt())
            {
                return GetOutputPort("_isGoingToBuild");
            }

            // When no upgrade is possible, the max-level branch is taken.
            return ManagerSingleton<DataManager>.get.network.CanUpgradeNetworkLevel()
                ? GetOutputPort("_improveLevel")
                : GetOutputPort("_maxUnlockedLevel");
        }
    }
}
