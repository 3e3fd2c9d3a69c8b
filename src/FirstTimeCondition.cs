/*
 * Lets a branch run once per save. Init gives the node a persistent ID, and Execute stores a flag
 * variable under that ID.
 */
using XNode;

[CreateNodeMenu("Condition/Flow/Is first time")]
public class FirstTimeCondition : SentenceNode 
{
	public SentencePort first;
	public SentencePort already;

	[UnityEngine.SerializeField]
	private string _firstTimeID;
	public string GetID() => _firstTimeID;

    protected override void Init()
	{
		base.Init();
		// The ID is built only when the serialized field is null, so an ID that was already saved
		// is kept. It is made from the graph name and the instance ID.
		if (_firstTimeID == null) { 
			_firstTimeID = "FirstTime_" + graph.name + "_" + GetInstanceID();
		}
	}

	protected override void Execute()
	{
		string id = _firstTimeID;
		DB.Variable variable = ManagerSingleton<DataManager>.get.db.Variable.GetByID(id);

		// A missing variable or a value of 0 counts as the first time. The variable is then set to
		// 1, so later runs take the already port.
		if (variable == null || variable.value == 0)
		{
			if (variable == null) {
				// The variable was deleted
				ManagerSingleton<DataManager>.get.db.Variable.SetVariable(id, 1);
			} else {
				ManagerSingleton<DataManager>.get.db.Variable.SetVariable(id, 1);
			}
			ExecutePort(GetOutputPort("first"));
		} else {
			ExecutePort(GetOutputPort("already"));
		}
	}
}
