/*
 * Answers only the _money port, with the currency the network data requires for the next room. It
 * returns 0 when no DataManager exists and null for other ports. The port must not be null.
 */
using DB;
using System;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Getters/Network/Required next room currency")]
	public class DialogueRequiredNetworkRoomMoney : DialogueNode
	{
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
				return ManagerSingleton<DataManager>.get != null ? ManagerSingleton<DataManager>.get.network.RequiredNetworkRoomMoney() : 0;
			}
						
			return null;
		}
	}
}
