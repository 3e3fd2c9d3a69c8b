/*
 * Base class for condition nodes: each subclass's Check picks the output port the dialogue
 * follows, and conditions are always available.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [NodeTint("#FA7BB8")]
    public abstract class DialogueCondition : DialogueNode
    {
        [SerializeField] private DialogueNode _previous;

        public abstract NodePort Check();

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
