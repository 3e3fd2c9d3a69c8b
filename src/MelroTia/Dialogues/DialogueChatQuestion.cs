/*
 * Chat node for questions that adds a speaker and a way to get that speaker's icon.
 */
using UnityEngine;
using XNode;
using MelroTia.Dialogues;
using UnityEngine.UI;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Chats/Question")]
    [NodeTint("#2266AA")]
    [NodeWidth(400)]
    public class DialogueChatQuestion : DialogueChat
    {
        [SerializeField]
        private DialogueNode _previous;
        [SerializeField]
        private DialogueChatQuestion _next;
        // Chat properties
        public YoutuberID _sepeakerID;

       [HideInInspector] public YoutuberID ForcedSepeakerID;



        /// <summary>
        /// A forced speaker other than None takes priority. Otherwise the "_sepeakerID" input is
        /// read, falling back to the field.
        /// </summary>
        public YoutuberID GetSpeaker()
        {
            if (ForcedSepeakerID !=  YoutuberID.None)
            {
                return ForcedSepeakerID;
            }
            return GetInputValue("_sepeakerID", _sepeakerID);
        }

        /// <summary>
        /// The icon manager receives both the resolved speaker and the Image component.
        /// </summary>
        public Sprite GetIcon(Image m_icon)
        {
            return IconsManager.get.GetYoutuberIcon(GetSpeaker(), m_icon);
        }

        public override object GetValue(NodePort port)
        {
            return null;
        }
    }
}
