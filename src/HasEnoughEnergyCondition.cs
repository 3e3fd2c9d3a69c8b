/*
 * Compares current energy with a threshold taken from its input or field. Below the threshold goes
 * to notYet, and equal or above goes to hasEnoughEnergy. For example, 10 energy with a threshold
 * of 10 passes.
 */
using XNode;

[CreateNodeMenu("Condition/Player/Has Enough Energy")]
public class HasEnoughEnergyCondition : SentenceNode 
{
    public int energyThreshold;
    public SentencePort notYet;
    public SentencePort hasEnoughEnergy;

	protected override void Execute()
	{
		int getEnergyThreshold = GetInputValue("energyThreshold", energyThreshold);

        if (ManagerSingleton<DataManager>.get.energy.CurrentEnergy < getEnergyThreshold)
        {
            ExecutePort(GetOutputPort("notYet"));
        } else
        {
            ExecutePort(GetOutputPort("hasEnoughEnergy"));
        }
	}
}
