/*
 * A yes/no condition that passes when a character's current relation level is contained in the
 * serialized relation flags.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/NPC/Social Relation")]
    public class DialogueConditionSocialRelation : DialogueConditionSimple
    {
        [SerializeField] private YoutuberID character;
        [SerializeField] private SocialRelationLevel relation;

        public override NodePort Check()
        {
            DB.Youtuber youtuber = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(character);
            // An unknown character fails.
            if (youtuber == null)
            {
                return GetOutputPort("_false");
            }

            // The serialized relation is treated as a flag mask, so one node can accept several
            // relation levels at once.
            if (!relation.HasFlag(youtuber.relation_level))
            {
                return GetOutputPort("_false");
            }

            return GetOutputPort("_true");
        }
    }
}
