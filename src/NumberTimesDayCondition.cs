/*
 * Compares a total read from the database's fountain amounts with timesPerDay and continues
 * through notYet or already.
 */
using UnityEngine;
using XNode;

[Node.CreateNodeMenu("Condition/Flow/Number Times Day")]
public class NumberTimesDayCondition : SentenceNode
{
    public SentencePort notYet;
    public SentencePort already;

    [HideInInspector][SerializeField] public string _firstTimeID;
    [SerializeField] public int timesPerDay; 

    protected override void Execute()
    {
        int all_amounts = ManagerSingleton<DataManager>.get.db.FountainAmount.GetAmounts();
        Debug.Log("amount: " + all_amounts);
        // The test is inclusive: with timesPerDay 3, a total of 3 still goes to notYet, and only 4
        // or more goes to already.
        if (all_amounts <= timesPerDay)
        {
            ExecutePort(GetOutputPort(nameof(notYet)));
        }
        else
        {
            ExecutePort(GetOutputPort(nameof(already)));
        }
    }
}
