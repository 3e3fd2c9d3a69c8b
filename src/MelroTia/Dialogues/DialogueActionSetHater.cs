/*
 * Dialogue action that sets a chosen character's relation level to Hater. The target comes from
 * the "_youtuber" input, with the serialized ID as the fallback.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/NPC/Set hater")]
    public class DialogueActionSetHater : DialogueAction
    {
        [SerializeField]
        private YoutuberID _youtuberId;
        
        public override void Execute()
        {
            if (DataManager.get == null)
                return;

            // The port is read under the name "_youtuber", and the serialized _youtuberId is used
            // when that port supplies no value.
            YoutuberID youtuberID = GetInputValue<YoutuberID>("_youtuber", _youtuberId);

            // None and the player's own entry are skipped, so only other characters can be made
            // haters.
            if (youtuberID != YoutuberID.None && youtuberID != YoutuberID.you)
            {
                DB.Youtuber youtuber = DataManager.get.db.Youtuber.GetByID(youtuberID);
                if (youtuber != null)
                {
                    youtuber.ModifyRelationLevel(SocialRelationLevel.Hater, false);
                }
            }
        }

        public override bool IsAvailable()
        {
            return (_youtuberId != YoutuberID.None && _youtuberId != YoutuberID.you);
        }
    }
}
