/*
 * A yes/no condition that passes when the chosen Youtuber's stored mood equals the serialized
 * mood.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/NPC/Mood")]
    public class DialogueConditionMood : DialogueConditionSimple
    {
        [SerializeField] private YoutuberID _youtuberId;
        [SerializeField] private Mood _mood;

        public override NodePort Check()
        {
            // The id may come from a connected port, but the mood is always the serialized one.
            YoutuberID youtuberId = GetInputValue("_youtuberId", _youtuberId);

            DB.Youtuber youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberId);

            // An unknown id fails instead of throwing.
            if (youtuber == null || youtuber.mood != _mood)
            {
                return GetOutputPort("_false");
            }

            return GetOutputPort("_true");
        }
    }
}
