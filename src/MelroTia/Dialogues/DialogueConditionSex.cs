/*
 * Routes to the male or female port using the sex stored on the player's youtuber data.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/NPC/Charater Sex")]
    public class DialogueConditionSex : DialogueCondition
    {
        [SerializeField] private DialogueNode _male;
        [SerializeField] private DialogueNode _female;
        public override NodePort Check()
        {
            // Without a DataManager, or for any other ESex value, null is returned and no port is
            // chosen.
            if (ManagerSingleton<DataManager>.get != null)
            {
                ESex sex = ManagerSingleton<DataManager>.get.youtuber.sex;

                if (sex == ESex.Male)
                {
                    return GetOutputPort("_male");
                }

                if (sex == ESex.Female)
                {
                    return GetOutputPort("_female");
                }
            }

            return null;
        }
    }
}
