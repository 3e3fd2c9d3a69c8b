/*
 * A yes/no condition that passes when a character's channel has reached at least the given
 * YoutuberLevel.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/NPC/Youtuber Level")]
    public class DialogueConditionYoutuberLevel : DialogueConditionSimple
    {
        [SerializeField] private YoutuberID character;
        [SerializeField] private YoutuberLevel level;

        public override NodePort Check()
        {
            // The you id reads the player's own channel from DataManager instead of the database
            // table.
            if (character == YoutuberID.you)
            {
                if (ManagerSingleton<DataManager>.get.utubeChannel.youtuber_level >= level)
                {
                    return GetOutputPort("_true");
                }
                
                return GetOutputPort("_false");
            }

            // Other characters are looked up by channel owner, and a missing channel fails. The
            // comparison below uses enum order, so a higher level also passes.
            var channel = ManagerSingleton<DataManager>.get.db.Channel.GetByOwner(character);
            if (channel == null) {
                return GetOutputPort("_false");
            }

            if (channel.youtuber_level >= level)
            {
                return GetOutputPort("_true");
            }
            
            return GetOutputPort("_false");
        }
    }
}
