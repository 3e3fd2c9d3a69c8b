/*
 * Marks the chosen screenplay as discovered by its name. A null screenplay does nothing.
 */
using XNode;

[CreateNodeMenu("Actions/Player/Unlock video screenplay")]
public class UnlockScreenplayAction : ActionNode
{
	public Screenplay screenplay;

	public override void ExecuteAction() {
		if (screenplay != null) {
			// Save data
			ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery
				.Discover(screenplay.name);
		}
	}
}
