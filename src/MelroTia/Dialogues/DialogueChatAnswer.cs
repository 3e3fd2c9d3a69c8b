/*
 * Chat node for answers, tinted green in the editor, that holds serialized links to a previous
 * node and a next answer and returns no port value.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [NodeTint("#229955")]
    [CreateNodeMenu("Dialogues/Chats/Answer")]
    public class DialogueChatAnswer : DialogueChat
    {
        [SerializeField] private DialogueNode _previous;
        [SerializeField] private DialogueChatAnswer _next;
        
        public override object GetValue(NodePort port)
        {
            return null;
        }
    }
}
