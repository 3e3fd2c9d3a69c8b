/*
 * Graph action that repairs or breaks the drone according to the chosen ItemState.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Drone/Set state")]
public class DroneStateAction : ActionNode
{
	public ItemState State;

	public override void ExecuteAction()
	{
		if (ManagerSingleton<DataManager>.get != null)
		{
			// Only Fine and Broken are handled. Any other state just logs an error and leaves the
			// drone unchanged.
			if (State == ItemState.Fine)
			{
				ManagerSingleton<DataManager>.get.drone.RepairDrone();
			}
			else if (State == ItemState.Broken)
			{
				ManagerSingleton<DataManager>.get.drone.BreakDrone();
			}
			else
			{
				Debug.LogError("ItemState " + State.ToString() + " no implemented yet");
			}
		}
	}
}
