/*
 * Answers only the _fame port, with the fame required for the next level of the upgrade chosen in
 * _upgradeId. It returns 0 without a DataManager and null for other ports.
 */
using DB;
using System;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Getters/Network/Required next upgrade fame")]
	public class DialogueRequiredNetworkUpgradeFame : DialogueNode
	{
		[SerializeField]
		private NetworkUpgradeId _upgradeId;

		[SerializeField]
		private int _fame;

		public override bool IsAvailable()
		{
			return true;
		}

		public override object GetValue(NodePort port)
		{			
			if (port.fieldName.CompareTo(nameof(_fame)) == 0)
			{
				if (ManagerSingleton<DataManager>.get == null)
					return 0;
				// The level asked about is the current level plus one, so a current level of 2
				// requests the level 3 requirement.
				var upgradeLevel = ManagerSingleton<DataManager>.get.network.GetNetworkUpgradeLevel(_upgradeId) + 1;
				return ManagerSingleton<DataManager>.get != null 
					? ManagerSingleton<DataManager>.get.network.RequiredNetworkUpgradeFame(_upgradeId, upgradeLevel) 
					: 0;
			}
						
			return null;
		}
	}
}
