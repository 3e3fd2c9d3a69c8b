/*
 * Compares a global variable (A) with value (B) and goes to the matching comparison port. The
 * variable is read from the variable store by its enum name and defaults to 0 when it is not
 * found.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Condition/Variables/Global variable"), NodeWidth(400)]
public class GlobalVarLogicCondition : SentenceNode
{
	[SerializeField]
	GlobalVars activeConditionFlag;
	public int value;
	
	public SentencePort A_Less_Than_B, A_Equals_B, A_Greater_Than_B;

	protected override void Execute()
	{
		int getValue = GetInputValue("value", value);
		int globalVariableValue = ManagerSingleton<DataManager>.get.db.Variable.GetVariable(activeConditionFlag.ToString(), 0);

		// The three checks exclude each other, so exactly one port runs. For example, a variable
		// of 2 against a value of 5 goes to A_Less_Than_B.
		if (globalVariableValue < getValue) ExecutePort(GetOutputPort("A_Less_Than_B"));
		if (globalVariableValue == getValue) ExecutePort(GetOutputPort("A_Equals_B"));
		if (globalVariableValue > getValue) ExecutePort(GetOutputPort("A_Greater_Than_B"));
	}
}
