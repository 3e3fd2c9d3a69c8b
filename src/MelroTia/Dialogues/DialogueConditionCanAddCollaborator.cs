/*
 * Condition that follows the true port only when the network allows another collaborator; a
 * missing data manager counts as false.
 */
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Network/Can add collaborator")]
    public class DialogueConditionCanAddCollaborator : DialogueConditionSimple
    {
        public override NodePort Check()
        {
            if (DataManager.get == null || !DataManager.get.network.CanAddCollaborator())
            {
                return GetOutputPort(nameof(_false));
            }
            return GetOutputPort(nameof(_true));
        }
    }
}
