/*
 * Sentence node that asks the money store to spend an amount, from the port or the field. It
 * follows payed_ok when SpendMoney returns true, otherwise not_enough_money.
 */
using XNode;

[CreateNodeMenu("Actions/Player/Spend Money")]
[NodeTint("#118811")]
public class SpendMoneyAction : SentenceNode
{
    public int amount;
    public SentencePort payed_ok;
    public SentencePort not_enough_money;

    protected override void Execute()
    {
        int _amount = GetInputValue("amount", amount);
        if (ManagerSingleton<DataManager>.get.money.SpendMoney(_amount))
        {
            ExecutePort(GetOutputPort("payed_ok"));
        }
        else
        {
            ExecutePort(GetOutputPort("not_enough_money"));
        }
    }

}
