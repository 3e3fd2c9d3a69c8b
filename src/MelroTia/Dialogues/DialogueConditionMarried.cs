/*
 * A yes/no condition that passes when the database lookup by the Married relation level returns a
 * Youtuber record.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/NPC/Married")]
    public class DialogueConditionMarried : DialogueConditionSimple
    {
        public override NodePort Check()
        {
            // A missing DataManager yields false rather than a null dereference.
            if (ManagerSingleton<DataManager>.get != null &&
                ManagerSingleton<DataManager>.get.db.Youtuber.GetByRelation_Level(SocialRelationLevel.Married) is not null)
            {
                return GetOutputPort("_true");
            }

            return GetOutputPort("_false");
        }
    }
}
