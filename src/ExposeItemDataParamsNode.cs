/*
 * Breaks an item data record into separate output ports. GetValue takes the item from the
 * connected input, or from the item field when nothing is connected, and returns the member that
 * matches the requested port name. Derived outputs build an ItemID from the record's id, gather
 * the record's trends, or look up trend data through the DataManager. Input ports, a null item and
 * unmatched ports all yield null.
 */
using UnityEngine;
using XNode;
using MelroTia;
using System.Collections.Generic;

[XNode.Node.CreateNodeMenu("Operators/Expose/Item Data params")]
public class ExposeItemDataParamsNode : OperatorNode
{
    public DB.ItemData item;

    /// <summary>
    /// These fields only declare output ports: GetValue never reads their values, only their names
    /// through nameof.
    /// </summary>
    public ItemID id;
    public InventoryItemType type;
    public string itemName;
    public BrandID brand;
    public List<TrendName> trends;
    public TrendName trendGame;
    public int price;
    public UnlockType unlockType;

    // Return the correct value of an output port when requested
    public override object GetValue(NodePort port)
    {
        if (port != null && port.IsOutput)
        {
            var InputItem = this.GetInputValue<DB.ItemData>("item", this.item);

            if (InputItem == null)
                return null;


            if (port.fieldName == nameof(this.id))
            {
                // A new ItemID is built from the record's id on every request.
                return new ItemID(InputItem.id);
            }
            if (port.fieldName == nameof(this.itemName))
            {
                // itemName is the Locale value of an ItemID built from the record's id.
                return new ItemID(InputItem.id).Locale;
            }
            if (port.fieldName == nameof(this.type))
            {
                return InputItem.type;
            }
            if (port.fieldName == nameof(this.brand))
            {
                return InputItem.brand;
            }
            if (port.fieldName == nameof(this.trends))
            {
				// Keeps the three trend slots in order and drops None, so trend_0 = A, trend_1 =
				// None, trend_2 = B gives [A, B], and three None slots give an empty list.
				List<TrendName> trendsTmp = new List<TrendName>();
                if(InputItem.trend_0 != TrendName.None)
                {
					trendsTmp.Add(InputItem.trend_0);
				}
				if (InputItem.trend_1 != TrendName.None)
				{
					trendsTmp.Add(InputItem.trend_1);
				}
				if (InputItem.trend_2 != TrendName.None)
				{
					trendsTmp.Add(InputItem.trend_2);
				}

				return trendsTmp;
            }
            if(port.fieldName == nameof(this.price))
            {
                return InputItem.price;
            }
            if (port.fieldName == nameof(this.unlockType))
            {
                return InputItem.unlock;
            }

            if(port.fieldName == nameof(this.trendGame))
            {
                // Checks trend_0, then trend_1, then trend_2, and returns the trend of the first
                // one whose trend data has sub_type VideoGame or RetroVideoGame. If none matches,
                // control falls through to the final null.
                var trendDao = ManagerSingleton<DataManager>.get.db.TrendData;
                var tData = trendDao.GetByTrend(InputItem.trend_0);
                if (tData != null)
                {
                    if(tData.sub_type == TrendSubType.VideoGame || tData.sub_type == TrendSubType.RetroVideoGame)
                    {
                        return tData.trend;
                    }
                }
                tData = trendDao.GetByTrend(InputItem.trend_1);
                if (tData != null)
                {
                    if (tData.sub_type == TrendSubType.VideoGame || tData.sub_type == TrendSubType.RetroVideoGame)
                    {
                        return tData.trend;
                    }
                }
                tData = trendDao.GetByTrend(InputItem.trend_2);
                if (tData != null)
                {
                    if (tData.sub_type == TrendSubType.VideoGame || tData.sub_type == TrendSubType.RetroVideoGame)
                    {
                        return tData.trend;
                    }
                }
            }
        }


        return null;
    }
}
