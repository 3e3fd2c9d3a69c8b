/*
 * Dialogue node that fills an inventory selection with event trends and items. Each list and
 * single value comes from a connected input port or, failing that, from the field. The single
 * values are appended to copies of the lists, so the serialized lists are never altered. The
 * selection is reset and trends are added. Each item is then loaded asynchronously and added as a
 * one-unit entry, optionally followed by the items it requires.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
	[CreateNodeMenu("Dialogues/Actions/Trends/Add Trends SelectionData")]
	public class DialogueActionAddTrendsSelectData : DialogueAction
	{
		public List<TrendName> trends;

		public TrendName trend;

		public ItemID itemTrends;

		public List<ItemID> itemsTrends;

		public UIInventorySelectionData selectionData;

		public bool addRequiredItems;

		public override void Execute()
		{
			List<TrendName> trendList = GetInputValue("trends", trends);
			TrendName trendValue = GetInputValue("trend", trend);
			List<ItemID> itemList = GetInputValue("itemsTrends", itemsTrends);
			ItemID itemValue = GetInputValue("itemTrends", itemTrends);
			UIInventorySelectionData data = GetInputValue("selectionData", selectionData);
			if (trendList == null)
			{
				trendList = new List<TrendName>();
			}
			else
			{
				// Copy so that appending the single value does not change the field's list or the
				// upstream node's list.
				trendList = new List<TrendName>(trendList);
			}
			if (itemList == null)
			{
				itemList = new List<ItemID>();
			}
			else
			{
				itemList = new List<ItemID>(itemList);
			}
			// A zero trend counts as unset and is skipped.
			if (trendValue != 0)
			{
				trendList.Add(trendValue);
			}
			if (itemValue != null && itemValue.ToString() != null && itemValue.ToString() != "")
			{
				itemList.Add(itemValue);
			}
			// Without a selection target nothing is changed.
			if (!(data != null))
			{
				return;
			}
			data.ResetSelectedAndEvents();
			foreach (TrendName item in trendList)
			{
				data.AddEventTrend(item);
			}
			if (!(data != null) || itemList.Count <= 0)
			{
				return;
			}
			foreach (ItemID it in itemList)
			{
				// Temporary one-unit entry with id 0, keyed only by the item's string id.
				DB.Inventory inv = new DB.Inventory
				{
					id = 0,
					id_item = it.ToString(),
					amount = 1
				};
				// The entry is added only once its item has loaded, so additions can arrive after
				// Execute returns.
				inv.LoadItem(delegate(Item itemLoaded)
				{
					data.AddEventItem(inv);
					if (addRequiredItems)
					{
						AddRequiredItems(itemLoaded, data);
					}
				});
			}
		}

		/// <summary>
		/// Adds a one-unit entry for each item listed in the loaded item's requirements component;
		/// does nothing when the component or its list is missing.
		/// </summary>
		private void AddRequiredItems(Item itemLoaded, UIInventorySelectionData data)
		{
			ItemRequeriments requirements = itemLoaded.GetComponent<ItemRequeriments>();
			if (requirements && requirements.requiredItems != null)
			{
				foreach (ItemID it in requirements.requiredItems)
				{
					DB.Inventory invReq = new DB.Inventory
					{
						id = 0,
						id_item = it.ToString(),
						amount = 1
					};
					invReq.LoadItem(delegate(Item itemReq)
					{
						data.AddEventItem(invReq);
					});
				}
			}
		}

		public override bool IsAvailable()
		{
			return true;
		}
	}
}
