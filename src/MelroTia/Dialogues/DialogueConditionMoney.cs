/*
 * A yes/no money check. In enough mode it passes when saved money covers the amount, and it can
 * also spend that amount. In the other mode it passes when money falls short.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Conditions/Player/Money")]
    public class DialogueConditionMoney : DialogueConditionSimple
    {
        [SerializeField] private int money;
        [SerializeField] private bool enoughMoney;

        [SerializeField] private bool spendMoneyIfEnough;

        public override NodePort Check()
        {
            // Writing the input back into the field makes a connected value the stored amount for
            // later checks.
            money = GetInputValue<int>("money", money);
            
            if (enoughMoney)
            {
                // Money is spent only when the amount is covered. When money is short, the flow
                // falls through to the plain test below, which then returns false.
                if (spendMoneyIfEnough)
                {
                    if (ManagerSingleton<DataManager>.get.saveGame.money >= money)
                    {
                        ManagerSingleton<DataManager>.get.money.SpendMoney(money);
                        return GetOutputPort("_true");
                    }
                }

                if (ManagerSingleton<DataManager>.get.saveGame.money >= money)
                {
                    return GetOutputPort("_true");
                }
                
                return GetOutputPort("_false");
            }

            // In the inverted mode, an amount of 100 with 80 saved returns true, and with 100
            // saved returns false.
            if (ManagerSingleton<DataManager>.get.saveGame.money < money)
            {
                return GetOutputPort("_true");
            }
            
            return  GetOutputPort("_false");
        }
    }
}
