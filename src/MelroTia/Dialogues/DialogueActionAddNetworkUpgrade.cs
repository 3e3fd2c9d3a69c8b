/*
 * Dialogue node that builds a network upgrade and, if the build succeeds, adds its price to the
 * tracked network worth; it is offered only while the upgrade can be applied.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Network/Add upgrade")]
	public class DialogueActionAddNetworkUpgrade : DialogueAction
	{
		[SerializeField]
		private NetworkUpgradeId _upgradeId;

		public override void Execute()
		{
			// Read before the build call, so the amount credited is the price quoted before the
			// upgrade was added.
			float cost = DataManager.get.network.RequiredNetworkUpgradeMoney(_upgradeId);
			if (DataManager.get.network.AddUpgradeToBuild(_upgradeId))
			{
				Debug.Log(_upgradeId.ToString() + " upgraded successfully");
				DataManager.get.db.GoalsMilestonesUnlocked.NetworkWorth += cost;
			}
			else
			{
				Debug.LogWarning(_upgradeId.ToString() + " cannot be upgraded");
			}
		}

		public override bool IsAvailable()
		{
			// Returns false when no data manager exists yet.
			if (DataManager.get != null)
			{
				return DataManager.get.network.CanBeUpgraded(_upgradeId);
			}
			return false;
		}
	}
}
