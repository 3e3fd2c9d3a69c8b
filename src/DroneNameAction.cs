/*
 * Graph action that sets the drone's name from an input port or the serialized field.
 */
using XNode;

[CreateNodeMenu("Actions/Drone/Set drone name")]
public class DroneNameAction : ActionNode
{
	public string DroneName;

	public override void ExecuteAction()
	{
		string droneName = GetInputValue("DroneName", DroneName);
		if (ManagerSingleton<DataManager>.get != null)
		{
			// A null name is stored as an empty string, and nothing is written when no DataManager
			// exists.
			ManagerSingleton<DataManager>.get.drone.DroneName = droneName ?? string.Empty;
		}
	}
}
