/*
 * Rolls a number from 0 to 99 and goes to Luck when the roll is below the saved luck value. A luck
 * of 30 therefore succeeds 30 times in 100.
 */
using XNode;
using UnityEngine;

[CreateNodeMenu("Condition/Player/Lucky Roll")]
public class LuckyRollCondition : SentenceNode 
{
    public SentencePort Luck;
    public SentencePort NotLuck;
	
	protected override void Execute()
	{
        if (Random.Range(0, 100) < ManagerSingleton<DataManager>.get.saveGame.luck) ExecutePort(GetOutputPort("Luck"));
		else ExecutePort(GetOutputPort("NotLuck"));
    }
}
