/*
 * Returns the house's PriceHomeLocation from the DataManager for every port, or 0 when no
 * DataManager exists. The serialized _price field is not read here.
 */
using DB;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Getters/HomeTown Price")]
	public class DialogueHomeTownPrice : DialogueNode
	{
		[SerializeField]
		private int _price;

		public override bool IsAvailable()
		{
			return true;
		}

		public override object GetValue(NodePort port)
		{			
			if (ManagerSingleton<DataManager>.get != null)
			{
				return ManagerSingleton<DataManager>.get.house.PriceHomeLocation;
			}

			return 0;
		}
	}
}
