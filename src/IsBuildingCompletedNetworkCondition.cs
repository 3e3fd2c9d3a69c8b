/*
 * Checks whether the network building is completed, optionally for a given network room level, and
 * routes to TruePort or FalsePort.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Condition/Network/Is building completed")]
public class IsBuildingCompletedNetworkCondition : SentenceNode
{
	public int NetworkLevel = 0;

	public SentencePort TruePort;
	public SentencePort FalsePort;

	protected override void Execute()
	{
		int getNetworkLevel = GetInputValue("NetworkLevel", NetworkLevel);
		// A level of zero or less skips the room level and asks only whether building is
		// completed.
		if (getNetworkLevel <= 0)
		{
			if (ManagerSingleton<DataManager>.get.network.IsBuildingCompleted(null)) ExecutePort(GetOutputPort("TruePort"));
			else ExecutePort(GetOutputPort("FalsePort"));
		} else
        {
			if (ManagerSingleton<DataManager>.get.network.NetworkRoomLevel == getNetworkLevel && ManagerSingleton<DataManager>.get.network.IsBuildingCompleted(null)) ExecutePort(GetOutputPort("TruePort"));
			else if (getNetworkLevel < ManagerSingleton<DataManager>.get.network.NetworkRoomLevel) ExecutePort(GetOutputPort("TruePort"));
			else ExecutePort(GetOutputPort("FalsePort"));
		}
	}
}
