/*
 * A yes/no condition that passes when an ItemData value, taken from a connected input or the
 * inspector field, is not null.
 */
using DB;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [NodeWidth(300)]
    [CreateNodeMenu("Dialogues/Conditions/Items/IsItemValid")]
    public class DialogueConditionIsItemValid : DialogueConditionSimple
    {
        public ItemData itemData = null;

        public override NodePort Check()
        {
            var data = GetInputValue("itemData", itemData);
            return data == null ? GetOutputPort("_false") : GetOutputPort("_true");
        }
    }
}
