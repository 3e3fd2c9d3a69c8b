/*
 * Dialogue action that unlocks the named item set in the inventory; a null or empty name makes it
 * do nothing.
 */
using XNode;

namespace MelroTia.Dialogues
{
    [NodeWidth(300)]
    [CreateNodeMenu("Dialogues/Actions/Items/Unlock Set")]
    public class DialogueActionUnlockItemSet : DialogueAction
    {
        [ItemSetName]
        public string itemSet;

        public override void Execute()
        {
            if (string.IsNullOrEmpty(itemSet))
                return;
            DataManager.get.inventory.UnlockItemSet(itemSet);
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
