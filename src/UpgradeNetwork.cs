/*
 * Tries to raise the network level and logs the result. A failure logs a warning with the current
 * level. On success it reads NetworkRoomLevel after the upgrade call and reports that value plus
 * one.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Network/Upgrade")]
public class UpgradeNetwork : ActionNode
{
	public override void ExecuteAction() {
		bool upgraded = ManagerSingleton<DataManager>.get.network.UpgradeNetworkLevel();
		if (!upgraded) {
			Debug.LogWarning($"Network cannot be upgraded. Current level = {ManagerSingleton<DataManager>.get.network.NetworkRoomLevel}");
		} else {
			Debug.Log($"Network will be upgraded to level {ManagerSingleton<DataManager>.get.network.NetworkRoomLevel + 1}");
		}
	}
}
