/*
 * Finds items of the chosen type whose release date lies in a window around the current game day
 * and returns the first match. Null is returned when none match, and for input ports.
 */
using DB;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Getters/Release item")]
	public class DialogueReleaseItemType : DialogueNode
	{
		public ItemData itemData;

		public InventoryItemType itemType;

		[Header("(0, 0) Release today")]
		[Header("(1, -1) next, (-1, 1) prev day")]
		[Header("(1, 1) prev, today and next")]
		public int prevDaysValidToRelease;
		public int nextDaysValidToRelease;

		public override bool IsAvailable()
		{
			return true;
		}

		public override object GetValue(NodePort port)
		{			
			if (port.IsOutput)
			{
				// The game time is floored to a whole day, so a time of 12.7 counts as day 12.
				float day = Mathf.Floor(ManagerSingleton<TimeManager>.get.Time.Value);

				var itemList = ManagerSingleton<DataManager>.get.db.ItemData
					.FillData(item =>
					{
						// With prev 1, next 1 and release day 10, days 9 through 11 match.
						return item.type == itemType 
							&& (item.ReleaseDate.Value - prevDaysValidToRelease) <= day 
							&& (item.ReleaseDate.Value + nextDaysValidToRelease) >= day;
					});
				
				if (itemList.Count > 0)
				{
					return itemList[0];
				}

			}
			
			return null;
		}
	}
}
