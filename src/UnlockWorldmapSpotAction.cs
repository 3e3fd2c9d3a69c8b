/*
 * Adds the chosen world map spot. EMapSpot.None does nothing.
 */
using XNode;

[CreateNodeMenu("Actions/Player/Unlock world map spot")]
public class UnlockWorldmapSpotAction : ActionNode
{
	public EMapSpot spot;

	public override void ExecuteAction() {
		if (spot != EMapSpot.None) {
			// Save data
			ManagerSingleton<DataManager>.get.worldMap.AddMapSpot(spot, true);
		}
	}
}
