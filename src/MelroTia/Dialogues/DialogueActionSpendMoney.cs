/*
 * Dialogue action that takes money from the player, with the amount taken from the "amount" input
 * or field.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/Player/Spend Money")]
    public class DialogueActionSpendMoney : DialogueAction
    {
        public int amount;

        public override void Execute()
        {
            int amountToSpend = GetInputValue("amount", amount);
            // Mathf.Abs makes the sign irrelevant, so -50 and 50 both spend 50.
            DataManager.get.money.SpendMoney(Mathf.Abs(amountToSpend));
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
