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
            DB.Youtuber byID = DataManager.get.db.Youtuber.GetByID(_youtuber);
            if (byID != null)
            {
                byID.ApplySocialInteraction(_socialInteraction, false);
            }
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
