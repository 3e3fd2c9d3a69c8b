/*
 * Answers only the _fame port, with the fame the network data requires for the next room. It
 * returns 0 when no DataManager exists and null for other ports. The port must not be null.
 */
using DB;
using System;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Getters/Network/Required next room fame")]
	public class DialogueRequiredNetworkRoomFame : DialogueNode
	{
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
				return ManagerSingleton<DataManager>.get != null ? ManagerSingleton<DataManager>.get.network.RequiredNetworkRoomFame() : 0;
			}
						
			return null;
		}
	}
}
