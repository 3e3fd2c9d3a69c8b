/*
 * Lets a branch run once per in-game day. It stores the day number under the node's ID and
 * compares it with the current day.
 */
using XNode;
using UnityEngine;

[CreateNodeMenu("Condition/Flow/Is first time day")]
public class FirstTimeDayCondition : SentenceNode 
{
	public SentencePort first;
	public SentencePort already;

	[HideInInspector]
	[SerializeField]
	public string _firstTimeDayID;
	public string GetID() => _firstTimeDayID;

    protected override void Init()
	{
		base.Init();
		// An empty ID is regenerated as well as a null one. The new ID is built from the graph
		// name and the instance ID.
		if (string.IsNullOrEmpty(_firstTimeDayID)) { 
			_firstTimeDayID = "FirstTime_" + graph.name + "_" + GetInstanceID();
		}
	}

	protected override void Execute()
	{
		string id = _firstTimeDayID;
		DB.Variable variable = ManagerSingleton<DataManager>.get.db.Variable.GetByID(id);
		// The time value is cast to int, so a value of 3.7 becomes day 3.
		int currentDay = (int)ManagerSingleton<TimeManager>.get.Time.Value;

		// Any stored day other than the current one counts as the first time, whether it is
		// earlier or later. The stored value is then overwritten with the current day.
		if (variable == null || variable.value != currentDay)
		{
			if (variable == null) {
				// The variable was deleted
				ManagerSingleton<DataManager>.get.db.Variable.SetVariable(id, currentDay);
			} else {
				ManagerSingleton<DataManager>.get.db.Variable.SetVariable(id, currentDay);
			}
			ExecutePort(GetOutputPort("first"));
		} else {
			ExecutePort(GetOutputPort("already"));
		}
	}
}
