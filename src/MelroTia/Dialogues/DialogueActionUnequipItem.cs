/*
 * Dialogue action that asks the player manager to unequip an item; it has no settings and is
 * always available.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/Items/Unequip item")]
    [NodeWidth(300)]
    public class DialogueActionUnequipItem : DialogueAction
    {
        public override void Execute()
        {
            PlayerManager.get.UnEquipItem();
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
