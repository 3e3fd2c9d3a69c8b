/*
 * Condition that follows the true port when the saved home town flag equals the chosen town. It
 * follows the false port when they differ or when no data manager exists.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Player/Check home town")]
    public class DialogueConditionCheckHomeTown : DialogueConditionSimple
    {
        public Town homeTown;
        public override NodePort Check()
        {
            if (DataManager.get == null || DataManager.get.HomeTownFlag != homeTown)
            {
                return GetOutputPort(nameof(_false));
            }

            return GetOutputPort(nameof(_true));
          
        }
    }
}
