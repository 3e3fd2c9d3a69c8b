/*
 * Resolves the ItemID on the Item input, or the field value, to its ItemData and returns its price
 * for every port. 0 is returned when the DataManager, the ID or the record is missing.
 */
using DB;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Getters/Item Price")]
	public class DialogueItemPrice : DialogueNode
	{	
		public ItemID Item;
		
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
				ItemID item = GetInputValue<ItemID>("Item", Item);
				if (item != null)
				{
					// The record is fetched by the ID's string form.
					DB.ItemData itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(item.ToString());
					if (itemData != null)
					{
						return itemData.price;
					}
				}
			}
			return 0;
		}
	}
}
