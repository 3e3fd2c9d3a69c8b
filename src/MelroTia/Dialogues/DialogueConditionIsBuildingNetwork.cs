/*
 * A yes/no condition that passes while the network is being built, optionally only for
 * construction toward a given level.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Network/Is building")]
    public class DialogueConditionIsBuildingNetwork : DialogueConditionSimple
    {
        [SerializeField] private int _networkLevel;

        public override NodePort Check()
        {
            int networkLevel = GetInputValue<int>("_networkLevel", _networkLevel);

            // A level of zero or less skips the level test, so only IsBuilding decides.
            if (networkLevel <= 0)
            {
                return ManagerSingleton<DataManager>.get.network.IsBuilding()
                    ? GetOutputPort("_true")
                    : GetOutputPort("_false");
            }

            // Building toward level N means the room is still at N - 1. For example, target 3
            // passes only when NetworkRoomLevel is 2 and IsBuilding is true.
            return (ManagerSingleton<DataManager>.get.network.NetworkRoomLevel == networkLevel - 1 &&
                    ManagerSingleton<DataManager>.get.network.IsBuilding())
                ? GetOutputPort("_true")
                : GetOutputPort("_false");
        }
    }
}
