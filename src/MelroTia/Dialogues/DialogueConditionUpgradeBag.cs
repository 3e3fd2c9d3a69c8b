/*
 * A condition that calls inventory.UpgradeBagLevel and routes by the boolean it returns.
 */
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Player/Bag Upgrade")]
    public class DialogueConditionUpgradeBag : DialogueConditionSimple
    {
        public override NodePort Check()
        {
            // The upgrade call runs only when a DataManager exists. A false result, or no
            // DataManager, leads to the false port.
            if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.inventory.UpgradeBagLevel())
            {
                return GetOutputPort("_true");
            }

            return GetOutputPort("_false");
        }
    }
}
