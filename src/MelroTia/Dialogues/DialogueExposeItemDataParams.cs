/*
 * Splits an ItemData taken from the item input into separate output ports. These are its id,
 * localized name, type, brand, price, its set trends, and the first of its trends that is a
 * video-game trend. A null item yields null on every output port. Input ports, unmatched fields,
 * and a trendGame request with no video-game trend get the port object back.
 */
using DB;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Operators/ExposeItemDataParams")]
	public class DialogueExposeItemDataParams : DialogueOperator
	{
		public ItemData item;

		public ItemID id;

		public InventoryItemType type;
		
		public string itemName;
		
		public BrandID brand;

		public List<TrendName> trends;

		public TrendName trendGame;

		public int price;
		
		public override object GetValue(NodePort port)
		{			
			if (port != null && port.IsOutput)
			{
				ItemData itemValue = GetInputValue<ItemData>(nameof(item), item);
				if (itemValue == null)
				{
					return null;
				}

				if (port.fieldName == nameof(id))
				{
					return new ItemID(itemValue.id);
				}
				else if (port.fieldName == nameof(itemName))
				{
					// The name comes from a new ItemID built from the item's id, so it goes
					// through that ID's Locale lookup.
					return new ItemID(itemValue.id).Locale;
				}
				else if (port.fieldName == nameof(type))
				{
					return itemValue.type;
				}
				else if (port.fieldName == nameof(brand))
				{
					return itemValue.brand;
				}
				else if (port.fieldName == nameof(trends))
				{
					// Slots equal to None are skipped, so the list holds zero to three entries in
					// slot order. For example, trend_0 = None with the other two set gives a
					// two-entry list.
					List<TrendName> result = new List<TrendName>();
					if (itemValue.trend_0 != TrendName.None)
					{
						result.Add(itemValue.trend_0);
					}
					if (itemValue.trend_1 != TrendName.None)
					{
						result.Add(itemValue.trend_1);
					}
					if (itemValue.trend_2 != TrendName.None)
					{
						result.Add(itemValue.trend_2);
					}

					return result;
				}
				else if (port.fieldName == nameof(price))
				{
					return itemValue.price;
				}
				else if (port.fieldName == nameof(trendGame))
				{
					// Slots are checked in order 0, 1, 2, and the first whose TrendData has sub
					// type VideoGame or RetroVideoGame is returned. If none match, control falls
					// through to the final return of the port.
					TrendDataDAO db = ManagerSingleton<DataManager>.get.db.TrendData;
					TrendData trendData = db.GetByTrend(itemValue.trend_0);
					if (trendData != null)
					{
						if (trendData.sub_type == TrendSubType.VideoGame || trendData.sub_type == TrendSubType.RetroVideoGame)
						{
							return trendData.trend;
						}
					}

					trendData = db.GetByTrend(itemValue.trend_1);
					if (trendData != null)
					{
						if (trendData.sub_type == TrendSubType.VideoGame || trendData.sub_type == TrendSubType.RetroVideoGame)
						{
							return trendData.trend;
						}
					}

					trendData = db.GetByTrend(itemValue.trend_2);
					if (trendData != null)
					{
						if (trendData.sub_type == TrendSubType.VideoGame || trendData.sub_type == TrendSubType.RetroVideoGame)
						{
							return trendData.trend;
						}
					}
				}
			}
			
			return port;
		}
	}
}
