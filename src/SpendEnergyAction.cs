/*
 * Sentence node that deducts energy and branches on whether there was enough, following energy_ok
 * or not_enough_energy.
 */
using XNode;

[CreateNodeMenu("Actions/Player/Spend Energy")]
[NodeTint("#118811")]
public class SpendEnergyAction : SentenceNode
{
    public int amount;

    public bool spendAnyway;
    public SentencePort energy_ok;
    public SentencePort not_enough_energy;



    protected override void Execute()
    {
        int _amount = GetInputValue("amount", amount);
        // Example with 5 energy: an amount of 3 removes 3 and follows energy_ok. An amount of 8
        // removes nothing, or all 5 when spendAnyway is set, then follows not_enough_energy.
        if (ManagerSingleton<DataManager>.get.energy.CurrentEnergy >= _amount)
        {
            ManagerSingleton<DataManager>.get.energy.ModifyEnergy(-_amount, false);
            ExecutePort(GetOutputPort("energy_ok"));
        }
        else
        {
            if (spendAnyway)
            {
                ManagerSingleton<DataManager>.get.energy.ModifyEnergy(-ManagerSingleton<DataManager>.get.energy.CurrentEnergy, false);
            }
            ExecutePort(GetOutputPort("not_enough_energy"));
        }
    }

}
