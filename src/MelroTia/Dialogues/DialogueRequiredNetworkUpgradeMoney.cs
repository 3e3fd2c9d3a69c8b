/*
 * Answers only the _money port, with the currency the network data requires for the upgrade chosen
 * in _upgradeId. It returns 0 without a DataManager and null for other ports. Unlike the fame
 * node, no level is passed here.
 */
using DB;
using System;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Getters/Network/Required next upgrade currency")]
	public class DialogueRequiredNetworkUpgradeMoney : DialogueNode
	{
		[SerializeField]
		private NetworkUpgradeId _upgradeId;

		[SerializeField]
		private float _money;

		public override bool IsAvailable()
		{
			return true;
		}

		public override object GetValue(NodePort port)
		{			
			if (port.fieldName.CompareTo(nameof(_money)) == 0)
			{
				return ManagerSingleton<DataManager>.get != null
					? ManagerSingleton<DataManager>.get.network.RequiredNetworkUpgradeMoney(_upgradeId)
					: 0;
			}
						
			return null;
		}
	}
}
