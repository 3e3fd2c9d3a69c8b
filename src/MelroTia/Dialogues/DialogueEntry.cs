using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Entry")]
    [NodeTint("#AA2222")]
    public class DialogueEntry : DialogueNode
    {
        [SerializeField] private DialogueNode _next;
        public bool focusBothCharacters = true;
    }
}
