/*
 * Dialogue action that applies the serialized social interaction to the character with the given
 * ID. It does nothing if the database has no such character.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/NPC/Social interaction")]
    public class DialogueActionSocialInteraction : DialogueAction
    {
        [SerializeField]
        private YoutuberID _youtuber;
        [SerializeField]
        private SocialInteraction _socialInteraction;

        public override void Execute()
        {
            // Both values come only from serialized fields; no input port is read here.
            DB.Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(_youtuber);
            if (youtuber != null)
            {
                youtuber.ApplySocialInteraction(_socialInteraction, false);
            }
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
