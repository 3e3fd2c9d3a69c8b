/*
 * Condition that passes when the player's fame level is at least the required level from the input
 * or field. For example, fame 3 against a required 3 passes, while fame 2 fails.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Player/Check fame")]
    public class DialogueConditionCheckFame : DialogueConditionSimple
    {
        [SerializeField]
        private int _fameLevel;

        public override NodePort Check()
        {
            int input = GetInputValue("_fameLevel", _fameLevel);
            if (DataManager.get == null || DataManager.get.progress.FameLevel < input)
            {
                return GetOutputPort(nameof(_false));
            }
            return GetOutputPort(nameof(_true));
        }
    }
}
