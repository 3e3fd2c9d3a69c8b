/*
 * Compares the player's current energy with the maximum energy. Strictly below the maximum goes to
 * notYet. Equal to or above the maximum goes to haveMaxEnergy.
 */
using XNode;
using UnityEngine;

[CreateNodeMenu("Condition/Player/Has Max Energy")]
public class EnergyCondition : SentenceNode 
{
    public SentencePort notYet;
    public SentencePort haveMaxEnergy;

	[HideInInspector]
	[SerializeField]
	public string _firstTimeID;

	protected override void Execute()
	{
		if (ManagerSingleton<DataManager>.get.energy.CurrentEnergy < ManagerSingleton<DataManager>.get.energy.GetMaximEnergy())
		{
			ExecutePort(GetOutputPort("notYet"));
		} else {
			ExecutePort(GetOutputPort("haveMaxEnergy"));
		}
	}
}
