/*
 * Splits an item into separate output ports: id, localized name, type, brand, trend list, price
 * and the first video-game trend. An Item input wins, and only when it is null does the node fall
 * back to an ItemID, whose data is read from the item database. Both branches answer the same port
 * names but read from different sources. A failed lookup, an input port or an unknown port name
 * yields null.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Expose/Item params")]
public class ExposeItemParamsNode : OperatorNode
{
    
    public Item item;
    public ItemID itemID;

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
            // GetInputValue returns the connected value or, when nothing is connected, the
            // inspector field.
            Item itemInput = GetInputValue<Item>("item", item);

            if (itemInput == null)
            {
                ItemID itemIDInput = GetInputValue<ItemID>("itemID", itemID);

                // A missing data manager or item id stops here with null, before any database
                // lookup.
                if (ManagerSingleton<DataManager>.Get == null)
                    return null;
                
                if (itemIDInput == null)
                    return null;

                // The item table is looked up by the id's string form.
                DB.ItemData itemData = ManagerSingleton<DataManager>.Get.db.ItemData.GetByID(itemIDInput.ToString());

                if (itemData == null)
                    return null;

                if (port.fieldName == "id")
                {
                    return itemIDInput;
                }else if (port.fieldName == "itemName")
                {
                    return itemIDInput.Locale;
                }else if (port.fieldName == "type")
                {
                    return itemData.type;
                }else if (port.fieldName == "brand")
                {
                    return itemData.brand;
                }else if (port.fieldName == "trends")
                {
                    // Unused trend slots hold TrendName.None and are skipped, so an item with
                    // trends in slots 0 and 2 yields a two-element list.
                    List<TrendName> listData = new List<TrendName>();

                    if (itemData.trend_0 != TrendName.None)
                        listData.Add(itemData.trend_0);

                    if (itemData.trend_1 != TrendName.None)
                        listData.Add(itemData.trend_1);

                    if (itemData.trend_2 != TrendName.None)
                        listData.Add(itemData.trend_2);

                    return listData;
                }else if (port.fieldName == "price")
                {
                    return itemData.price;
                }else if (port.fieldName == "trendGame")
                {
                    // Slots are checked in order 0, 1, 2, and the first whose trend data has a
                    // VideoGame or RetroVideoGame sub-type wins; if none matches, control falls
                    // through to the final null.
                    DB.TrendDataDAO trendDao = ManagerSingleton<DataManager>.Get.db.TrendData;
                    DB.TrendData trendData = trendDao.GetByTrend(itemData.trend_0);

                    if (trendData != null)
                    {
                        if (trendData.sub_type == TrendSubType.VideoGame || trendData.sub_type == TrendSubType.RetroVideoGame)
                            return trendData.trend;
                    }

                    trendData = trendDao.GetByTrend(itemData.trend_1);
                    if (trendData != null)
                    {
                        if (trendData.sub_type == TrendSubType.VideoGame || trendData.sub_type == TrendSubType.RetroVideoGame)
                            return trendData.trend;
                    }

                    trendData = trendDao.GetByTrend(itemData.trend_2);
                    if (trendData != null)
                    {
                        if (trendData.sub_type == TrendSubType.VideoGame || trendData.sub_type == TrendSubType.RetroVideoGame)
                            return trendData.trend;
                    }
                }
            }
            else
            {
                
                // This branch reads straight from the Item object, with no database lookup except
                // for trendGame.
                if (port.fieldName == "id")
                {
                    return itemInput.id;
                }
                else if (port.fieldName == "itemName")
                {
                    return itemInput.id.Locale;
                }
                else if (port.fieldName == "type")
                {
                    return itemInput.itemType;
                }
                else if (port.fieldName == "brand")
                {
                    return itemInput.brand;
                }
                else if (port.fieldName == "trends")
                {
                    // Returns the item's Trends value, whereas the database branch builds a new
                    // list from the three slots.
                    return itemInput.Trends;
                }
                else if (port.fieldName == "price")
                {
                    return itemInput.price;
                }
                else if (port.fieldName == "trendGame")
                {
                    // Uses the same video-game rule as the database branch, but over however many
                    // trends the item holds, in their order; a null Trends gives null.
                    DB.TrendDataDAO trendDao = ManagerSingleton<DataManager>.Get.db.TrendData;

                    if (itemInput.Trends != null)
                    {
                        foreach (var trend in itemInput.Trends)
                        {
                            DB.TrendData trendData = trendDao.GetByTrend(trend);

                            if (trendData != null)
                            {
                                if (trendData.sub_type == TrendSubType.VideoGame || trendData.sub_type == TrendSubType.RetroVideoGame)
                                    return trendData.trend;
                            }
                        }
                    }
                }
            }
        }

        // Reached for input ports, unknown port names, or when no trend matches.
        return null;
    }


}
