/*
 * A yes/no condition that passes when the database lookup GetByLiving_With_Player(true) returns a
 * Youtuber record.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/NPC/Home companion")]
    public class DialogueConditionHomeCompanion : DialogueConditionSimple
    {
        public override NodePort Check()
        {
            // A missing DataManager is checked first, so the false port is returned instead of
            // dereferencing null.
            if (ManagerSingleton<DataManager>.get != null &&
                ManagerSingleton<DataManager>.get.db.Youtuber.GetByLiving_With_Player(true) is not null)
            {
                return GetOutputPort("_true");
            }

            return GetOutputPort("_false");
        }
    }
}
