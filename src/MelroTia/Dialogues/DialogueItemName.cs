/*
 * Resolves the ItemID on the Item input, or the field value, to its ItemData and returns its
 * localized name for every port. An empty string is returned when the DataManager, the ID or the
 * record is missing.
 */
using DB;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Getters/Item Name")]
	public class DialogueItemName : DialogueNode
	{	
		public ItemID Item;
		
		[SerializeField]
		private string _name;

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
						return itemData.NameLocale;
					}
				}
			}
			return string.Empty;
		}
	}
}
