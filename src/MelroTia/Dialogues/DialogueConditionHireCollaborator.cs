/*
 * A three-way dialogue branch for hiring. It first checks network capacity, then whether the
 * player lacks the required item, and otherwise waits for hiring.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Network/Hire collaborator")]
    [NodeWidth(300)]
    public class DialogueConditionHireCollaborator : DialogueCondition
    {
        [SerializeField] private ItemID _requiredItem;
        [SerializeField] private DialogueNode _noAvailableSpace;
        [SerializeField] private DialogueNode _giveBadge;
        [SerializeField] private DialogueNode _waitForHiring;

        public override NodePort Check()
        {
            if (!ManagerSingleton<DataManager>.get.network.CanAddCollaborator())
            {
                return GetOutputPort("_noAvailableSpace");
            }

            // The item comes from a connected input or from the serialized default. A null item
            // skips the inventory test, so the flow falls through to waiting. An amount of zero or
            // less routes to the badge branch.
            if (GetInputValue("_requiredItem", _requiredItem) != null &&
                ManagerSingleton<DataManager>.get.db.Inventory.GetAmount(GetInputValue("_requiredItem", _requiredItem)) <= 0)

            {
                return GetOutputPort("_giveBadge");
            }

            return GetOutputPort("_waitForHiring");
        }
    }
}
