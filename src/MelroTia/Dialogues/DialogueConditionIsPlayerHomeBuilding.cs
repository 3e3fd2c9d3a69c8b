/*
 * A yes/no condition that passes while a house upgrade is under way, detected when the last
 * purchased requirement's level differs from the active one.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Player/Is building Player House")]
    public class DialogueConditionIsPlayerHomeBuilding : DialogueConditionSimple
    {
        public override NodePort Check()
        {
            // Equal levels mean nothing is pending, so the false port is returned.
            return ManagerSingleton<DataManager>.get.house.GetHomeActiveReq().level ==
                ManagerSingleton<DataManager>.get.house.GetLastPurchaseReq().level
                ? GetOutputPort("_false")
                : GetOutputPort("_true");
        }
    }
}
