/*
 * A yes/no dialogue condition that routes to the true port when the configured CysaniaConfig is
 * active in CysaniaManager.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Cysania/Active")]
    public class DialogueConditionCysaniaActive : DialogueConditionSimple
    {
        [SerializeField] private CysaniaConfig _cysania;
        public override NodePort Check()
        {
            // With no config assigned the check passes, so an unset node never blocks the
            // dialogue.
            if (_cysania == null)
            {
                return GetOutputPort("_true");
            }

            return ManagerSingleton<CysaniaManager>.get.IsActiveCysania(_cysania)
                ? GetOutputPort("_true")
                : GetOutputPort("_false");
        }
    }
}
