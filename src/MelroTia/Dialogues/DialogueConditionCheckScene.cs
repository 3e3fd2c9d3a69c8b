/*
 * Condition that follows the true port only when the scene manager's current scene is the chosen
 * scene type.
 */
using UnityEngine;
using XNode;
using MelroTia.Manager;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Game/Current scene")]
    public class DialogueConditionCheckScene : DialogueConditionSimple
    {
        public SceneType scene;

        public override NodePort Check()
        {
            if (scene != SceneManager.get.currentScene)
            {
                return GetOutputPort(nameof(_false));

            }
            return GetOutputPort(nameof(_true));
        }
    }

}
