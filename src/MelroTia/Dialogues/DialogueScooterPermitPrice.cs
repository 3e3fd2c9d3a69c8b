/*
 * Returns the price of the item loaded through Inventory under the fixed ID item_scooter_permit,
 * for every port. 0 is returned when no DataManager exists or no item data comes back.
 */
using DB;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Getters/Scooter Permit Price")]
	public class DialogueScooterPermitPrice : DialogueNode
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
				var result = DB.Inventory.LoadItemData(new ItemID("item_scooter_permit"));
				if (result != null)
				{
					return result.price;
				}
			}
			return 0;
		}
	}
}
