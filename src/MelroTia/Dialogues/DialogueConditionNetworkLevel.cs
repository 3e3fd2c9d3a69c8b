/*
 * Routes to one of six level ports by building the port name from the network room level.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Network/Network level")]
    public class DialogueConditionNetworkLevel : DialogueCondition
    {
        [SerializeField] private DialogueNode _level1;
        [SerializeField] private DialogueNode _level2;
        [SerializeField] private DialogueNode _level3;
        [SerializeField] private DialogueNode _level4;
        [SerializeField] private DialogueNode _level5;
        [SerializeField] private DialogueNode _level6;

        public override NodePort Check()
        {
            // For example, room level 3 selects the port named _level3. A level outside 1 to 6
            // builds a name that matches no declared port field.
            return GetOutputPort("_level" + ManagerSingleton<DataManager>.get.network.NetworkRoomLevel);
        }
    }
}
