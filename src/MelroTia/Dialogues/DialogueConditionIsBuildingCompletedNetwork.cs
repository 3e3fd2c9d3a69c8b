/*
 * A yes/no condition on finished network construction. With no level given it asks
 * IsBuildingCompleted; otherwise it compares the room level with a required level.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Network/Is building completed")]
    public class DialogueConditionIsBuildingCompletedNetwork : DialogueConditionSimple
    {
        [SerializeField] private int _networkLevel;

        public override NodePort Check()
        {
            int networkLevel = GetInputValue<int>("_networkLevel", _networkLevel);

            // Zero or negative means no target level, so the generic completion flag decides.
            if (networkLevel <= 0)
            {
                return ManagerSingleton<DataManager>.get.network.IsBuildingCompleted() ? GetOutputPort("_true") : GetOutputPort("_false");
            }

            // With a target, any room level at or above it passes. For example, target 3 with room
            // level 4 returns true, and with room level 2 returns false.
            if (ManagerSingleton<DataManager>.get.network.NetworkRoomLevel < networkLevel)
            {
                return GetOutputPort("_false");
            }

            return GetOutputPort("_true");
        }
    }
}
