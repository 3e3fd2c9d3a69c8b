/*
 * Generates a daily rotating stock for a store and persists it in the StoreItems table, keyed by
 * this asset's name and the day. When GetAvailableItems sees a day different from the cached one,
 * SetAvailableItems shuffles the filter's valid items. InitializeStoreData then replaces all of
 * this store's rows with fresh unbought ones. GetAvailableItems reloads that day's rows, keeps the
 * items matching the requested sex and can reorder them by trend popularity. It then rebuilds
 * boughtItem to line up with displayedItems, which PurchaseItem uses to mark a purchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[CreateAssetMenu(menuName = "Store/Settings")]
public class StoreSettings : ScriptableObject
{
    [SerializeField]
    private ValidItemsFilter validItemsFilter; //Filtra que items pueden aparecer en la tienda

    /// <summary>
    /// Not serialized and starting at -1, so the first GetAvailableItems call regenerates the stock
    /// even if rows for today were already saved.
    /// </summary>
    [NonSerialized]
    private int day = -1;

    [NonSerialized, HideInInspector]
    public bool[] boughtItem = new bool[] { };

    [SerializeField]
    private bool SyncWithTrends;

    [SerializeField]
    private int NumSkipFirst;

    [NonSerialized]
    private List<ItemID> displayedItems = new List<ItemID>();

    public void SetAvailableItems(GameDateTime time)
    {
        List<ItemID> items = validItemsFilter.GetListValid(time);

        items.Shuffle();

        // The day is the truncated time value, so 3.7 counts as day 3.
        day = (int)time.Value;

        InitializeStoreData(items, day);
    }
    public List<ItemID> GetAvailableItems(GameDateTime time, ESex sex)
    {
        int currentDay = (int)time.Value;
        if (currentDay != day)
        {
            SetAvailableItems(time);
        }

        List<(ItemID, bool)> items = UpdateBoughtItems(day);

        List<ItemID> storeItems = new List<ItemID>();
        foreach (var item in items)
        {
            if (HasItemSex(item.Item1, sex))
            {
                storeItems.Add(item.Item1);
            }
        }
        if (SyncWithTrends)
        {
            //Sort by popularity
            List<DB.ItemData> itemDatas = storeItems.ConvertAll(id => ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(id.ToString()));
            itemDatas.RemoveAll(id => id == null);
            // Sorts by descending popularity, and AlphabeticSort then orders runs of equal
            // popularity by NameLocale. The shuffle below discards both orderings when the top
            // item has zero popularity.
            itemDatas.Sort((a, b) => b.GetPopularity(currentDay).CompareTo(a.GetPopularity(currentDay)));

            itemDatas = AlphabeticSort(itemDatas, currentDay);

            //Randomize if all have no popularity
            if (itemDatas.Count > 0 && itemDatas[0].GetPopularity(currentDay) == 0)
            {
                itemDatas.Shuffle();
            }

            //Remove First X items
            if (NumSkipFirst > 0)
            {
                // Clamped to the count, so skipping 3 of 2 items leaves an empty list.
                itemDatas.RemoveRange(0, Mathf.Min(NumSkipFirst, itemDatas.Count));
            }

            storeItems = itemDatas.ConvertAll(data => data.ItemID);
        }


        var storeItemRows = ManagerSingleton<DataManager>.Instance.db.StoreItems.FillData(x => x.store_name.CompareTo(name) == 0 && x.day == day);

        // Rebuilds items in storeItems order, taking each item's bought flag from its row, so
        // boughtItem[i] refers to storeItems[i]. An item with no row for the day is left out.
        items.Clear();
        for (int i = 0; i < storeItems.Count; i++)
        {
            for (int j = 0; j < storeItemRows.Count; j++)
            {
                if (storeItems[i] == new ItemID(storeItemRows[j].item_id))
                {
                    items.Add((storeItems[i], storeItemRows[j].bought));
                    break;
                }
            }

        }

        boughtItem = new bool[items.Count];
        for (int i = 0; i < boughtItem.Length; i++)
        {
            boughtItem[i] = items[i].Item2;
        }

        displayedItems = storeItems;
        return storeItems;
    }

    /// <summary>
    /// Sorts the array using the name of the items as the sorting key
    /// </summary>
    /// <param name="itemList"> the list in which items will be sorted </param>
    /// <param name="currentDay"> current time in the game </param>
    /// <returns> the same list but sorted </returns>
    private List<DB.ItemData> AlphabeticSort(List<DB.ItemData> itemList, int currentDay)
    {
        //Very simple bubble sort algorithm
        for (int i = 0; i < itemList.Count - 1; i++)
        {
            // Only adjacent items of equal popularity are swapped. On a list already sorted by
            // popularity, this orders each tie group by name without moving items between groups.
            for (int j = 0; j < itemList.Count - 1; j++)
            {
                if (itemList[j].GetPopularity(currentDay) == itemList[j + 1].GetPopularity(currentDay) &&
                    itemList[j].NameLocale.CompareTo(itemList[j + 1].NameLocale) > 0)
                {
                    DB.ItemData swap = itemList[j + 1];
                    itemList[j + 1] = itemList[j];
                    itemList[j] = swap;
                }
            }
        }

        return itemList;
    }

    /// <summary>
    /// A missing item is logged with this store's name and excluded. An item is kept when its sex
    /// flags include the requested one.
    /// </summary>
    private bool HasItemSex(ItemID itemID, ESex sex)
    {
        DB.ItemData itemData = DB.Inventory.LoadItemData(itemID);
        if (itemData != null)
        {
            var itemSex = (ESex)itemData.sex;
            if (itemSex.HasFlag(sex))
            {
                return true;
            }
        }
        else
        {
            Debug.LogError("Wrong Item '" + itemID.ToString() + "' in StoreSettings <color=yellow>'" + this.name + "'</color>");
        }

        return false;
    }

    public void Reset()
    {
        // Setting day back to -1 makes the next GetAvailableItems call regenerate the stock. Row
        // deletion is skipped if the manager, database or table is missing.
        day = -1;
        boughtItem = new bool[] { };

        if (ManagerSingleton<DataManager>.Instance != null
            && ManagerSingleton<DataManager>.Instance.db != null
            && ManagerSingleton<DataManager>.Instance.db.StoreItems != null)
        {
            ManagerSingleton<DataManager>.Instance.db.StoreItems.DeleteData(x => x.store_name != null && x.store_name.CompareTo(name) == 0);
        }
    }

    public void PurchaseItem(ItemID itemId)
    {
        if (itemId == null)
        {
            return;
        }

        // Matches this store's rows for any day. Each matching row is flagged bought and gets its
        // own one-unit PurchasedItems record stamped with the current time.
        foreach (var item in ManagerSingleton<DataManager>.Instance.db.StoreItems.FillByStore_Name(name))
        {
            if (item.item_id.CompareTo(itemId.ToString()) == 0)
            {
                item.bought = true;
                ManagerSingleton<DataManager>.Instance.db.PurchasedItems.Save(new DB.PurchasedItems
                {
                    item_id = itemId.ToString(),
                    amount = 1,
                    purchase_date = ManagerSingleton<TimeManager>.Instance.Time.Value
                }, true);
            }
        }

        for (int i = 0; i < boughtItem.Length && i < displayedItems.Count; i++)
        {
            if (displayedItems[i] == itemId)
            {
                boughtItem[i] = true;
            }
        }
    }

    private List<(ItemID, bool)> UpdateBoughtItems(int day)
    {
        List<(ItemID, bool)> items = GetStoreData(day);
        boughtItem = new bool[items.Count];
        for (int i = 0; i < boughtItem.Length; i++)
        {
            boughtItem[i] = items[i].Item2;
        }

        return items;
    }

    private void InitializeStoreData(List<ItemID> items, int day)
    {
        // Returns early when the asset has been destroyed, using Unity's overloaded null check.
        if (!this || this == null)
        {
            return;
        }

        // Deletes this store's rows for every day, so only the newly generated day's rows remain.
        ManagerSingleton<DataManager>.Instance.db.StoreItems.DeleteData(x => x.store_name.CompareTo(name) == 0);
        foreach (var item in items)
        {
            ManagerSingleton<DataManager>.Instance.db.StoreItems.Save(new DB.StoreItems()
            {
                bought = false,
                day = day,
                item_id = item.ToString(),
                store_name = name
            }, true);
        }
        boughtItem = new bool[items.Count];

        for (int i = 0; i < boughtItem.Length; i++)
        {
            boughtItem[i] = false;
        }
    }

    private List<(ItemID, bool)> GetStoreData(int day)
    {
        if (this == null)
        {
            Debug.LogException(new Exception("StoreSettings is null"));
            return new List<(ItemID, bool)>();
        }

        var items = ManagerSingleton<DataManager>.Instance.db.StoreItems.FillData(x => x.store_name.CompareTo(this.name) == 0 && x.day == day);
        List<(ItemID, bool)> itemtuples = new List<(ItemID, bool)>();

        foreach (var item in items)
        {
            itemtuples.Add((new ItemID(item.item_id), item.bought));
        }
        return itemtuples;
    }
}
