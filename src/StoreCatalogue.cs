/*
 * Builds a store's catalogue for a game date from filter assets, and prices and stocks each item.
 * GetAvailableItems walks every catalogue entry and filter. It keeps items whose data exists and
 * whose sex flags match, and asks GetItemStock and GetItemPrice for each one. Discounts come from
 * a System.Random seeded with the week of the year, so the same week repeats the same draws while
 * the filters return items in the same order. Purchases saved through SetPurchasedItem are what
 * GetItemStock counts when it shrinks Limited and Unique stock.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using static DataBaseHelper;


[CreateAssetMenu(menuName = "Store/Catalogue")]

public class StoreCatalogue : ScriptableObject
{
    [Serializable]
    public class CatalogueItemData
    {
        public YoutuberID StoreManager;
        public List<FilterData> Filters;

        [Serializable]
        public class FilterData
        {
            public ValidItemsFilter Filter;
            public EStoreItemStock Stock;
            public int DailyStock;
            public EStoreItemSupply Supply;
            /// <summary>
            /// Inclusive percent range: GetItemPrice draws an integer from x to y and scales it by
            /// 0.01, so (10, 20) yields 0.10 to 0.20. System.Random throws if x exceeds y + 1.
            /// </summary>
            public Vector2Int RandomDiscount;
            public SocialRelationLevel Relationship;
            public Vector2Int RelationDiscount;
            public bool EditorIsNoValidFilter() => Filter == null || !Filter.hasItems;
            /// <summary>
            /// Supply is a flag set, so one filter can enable both discounts, and GetItemPrice then
            /// compounds them.
            /// </summary>
            public bool HasRandomSupply() => Supply.HasFlag(EStoreItemSupply.Random);
            public bool HasRelationShipSupply() => Supply.HasFlag(EStoreItemSupply.RelationShip);

        }
        public bool HasNoStoreManager() => StoreManager == YoutuberID.None || StoreManager == YoutuberID.you;
    }

    public Sprite managerIcon;
    public YoutuberID manager;
    public Sprite titleIcon;
    public Sprite amazonSquareIcon;
    public Color backgroundColor;
    public Sprite productIcon;
    public Sprite backgroundImage;
    public LocaleKey title;
    public LocaleKey subtitle;
    [SerializeField]
    private CatalogueItemData[] _catalogues = new CatalogueItemData[] { };

    /// <summary>
    /// Returns a new list on each access, so adding or removing entries leaves the serialized array
    /// unchanged, though the entries themselves are shared.
    /// </summary>
    public List<CatalogueItemData> CatalogueItems => new List<CatalogueItemData>(_catalogues);

 
    /// <summary>
    /// GetAvailableItems clears, refills and returns this same instance, so a list kept from an
    /// earlier call changes on the next call.
    /// </summary>
    private readonly List<CatalogueItem> availableItems = new List<CatalogueItem>();


    public List<CatalogueItem> GetAvailableItems(ESex sex, GameDateTime gdt)
    {
        availableItems.Clear();
        // GetItemPrice consumes draws per item in loop order, so an item's discount also depends
        // on how many items were priced before it that week.
        System.Random rand = new System.Random(gdt.WeekOfYear);

        foreach (var catalogue in _catalogues)
        {
            foreach (var catItemdata in catalogue.Filters)
            {
                foreach (var itemID in catItemdata.Filter.GetListValid(gdt))
                {
                    DB.ItemData itemData = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(itemID.ToString());
                    if (itemData != null && HasItemSex(itemData, sex))
                    {
                        int stock = GetItemStock(catItemdata, itemID);
                        // Item1 is the discounted price and Item2 the combined discount fraction;
                        // they reach CatalogueItem in that order.
                        var stockw = GetItemPrice(catalogue, catItemdata, rand, itemData);
                        float randomDiscount = stockw.Item1;
                        float relationDiscount = stockw.Item2;

                        availableItems.Add(new CatalogueItem(new List<ItemID>() { itemID }, stock, randomDiscount, relationDiscount));

                    }
                }
            }
        }
        return availableItems;
    }

    public bool IsItemInCatalogue(ItemID item, ESex sex)
    {
        // Uses the current game time rather than a passed date and ignores stock, so a sold-out
        // item still counts.
        GameDateTime gdt = ManagerSingleton<TimeManager>.Instance.Time;
        DB.ItemData itemData = ManagerSingleton<DataManager>.Instance.db.ItemData.GetByID(item.ToString());
        foreach (var catalogue in _catalogues)
        {
            foreach (var catItemdata in catalogue.Filters)
            {
                if (catItemdata.Filter.GetListValid(gdt).Contains(item) && itemData != null && HasItemSex(itemData, sex))
                {
                    return true;
                }

            }
        }
        return false;
    }
    /// <summary>
    /// Uses the player's youtuber sex and flattens each CatalogueItem's Items, dropping any that
    /// DB.Inventory.LoadItemData cannot load. It refills the catalogue's shared availableItems
    /// buffer along the way.
    /// </summary>
    public static List<DB.ItemData> LoadItemDatasOfCtalogue(StoreCatalogue catalogue, GameDateTime gdt)
    {
        var availableCatalogueItems = catalogue.GetAvailableItems(ManagerSingleton<DataManager>.Instance.youtuber.sex, gdt);

        List<DB.ItemData> r = new List<DB.ItemData>();
        foreach (var availableCatalogueItem in availableCatalogueItems)
        {
            foreach (var item in availableCatalogueItem.Items)
            {
                DB.ItemData itemData = DB.Inventory.LoadItemData(item);
                if (itemData != null)
                {
                    r.Add(itemData);
                }
            }

        }
        return r;
    }

    private bool HasItemSex(DB.ItemData data, ESex sex)
    {
        var itemSex = (ESex)data.sex;
        return itemSex.HasFlag(sex);
    }

    /// <summary>
    /// Saves the purchased items and updates the catalog.
    /// </summary>
    /// <param name="item">The purchased item</param>
    /// <param name="amount">The amount of the items</param>
    public void SetPurchasedItem(Item item, int amount)
    {
        if (item == null || amount <= 0)
        {
            Debug.LogWarning(new ArgumentException("ItemID = \"" + (item?.id?.ToString() ?? "null") + "\" :: Amount = " + amount).Message);
            return;
        }

        //Muestra en la tienda/catalogo los items comprados y su cantidad
        ManagerSingleton<DataManager>.Instance.db.PurchasedItems.Save(new DB.PurchasedItems
        {
            item_id = item.id.ToString(),
            amount = amount,
            purchase_date = ManagerSingleton<TimeManager>.Instance.Time.Value
        }, true);
    }

    /// <summary>
    /// Draws a start day, a random percentage and a relation percentage on every call whatever the
    /// Supply flags, so each item consumes the same number of draws. A random draw of 20 and a
    /// relation draw of 10 give a multiplier of 0.8 * 0.9 = 0.72, so a price of 100 returns (72,
    /// 0.28).
    /// </summary>
    private (float, float) GetItemPrice(CatalogueItemData catalogue, CatalogueItemData.FilterData catItemdata, System.Random rand, DB.ItemData itemData)
    {
        int daysCount = Enum.GetNames(typeof(EDayOfWeek)).Length;
        int startingDay = rand.Next(0, daysCount);

        float random = rand.Next(catItemdata.RandomDiscount.x, catItemdata.RandomDiscount.y + 1) * 0.01f;
        float relation = rand.Next(catItemdata.RelationDiscount.x, catItemdata.RelationDiscount.y + 1) * 0.01f;

        float rnd = 0.0f;
        if (catItemdata.Supply.HasFlag(EStoreItemSupply.Random))
        {
            rnd = random;
        }

        float rel = 0.0f;
        if (catItemdata.Supply.HasFlag(EStoreItemSupply.RelationShip))
        {
            foreach (var youtuber in ManagerSingleton<DataManager>.Instance.db.Youtuber.FillData(x => x.relation_level.HasFlag(catItemdata.Relationship)))
            {
                if (youtuber.id == catalogue.StoreManager)
                {
                    rel = relation;
                    break;
                }
            }
        }
        // Discounts compound rather than add, so two 50% discounts leave 25% of the price, not
        // zero.
        float totalDiscount = (1.0f - rnd) * (1.0f - rel);

        return (itemData.price * totalDiscount, 1.0f - totalDiscount);
    }

    private int GetItemStock(CatalogueItemData.FilterData filterData, ItemID id)
    {
        switch (filterData.Stock)
        {
            case EStoreItemStock.Limitless:
                return -1;

            case EStoreItemStock.Limited:
                int purchasedItems = GetPurchasedItemsInSameDate(id);
                // Today's purchases are subtracted and the result is floored at zero. DailyStock 5
                // with 3 bought leaves 2; with 7 bought it leaves 0.
                int stock = Mathf.Clamp(filterData.DailyStock - purchasedItems, 0, int.MaxValue);
                return stock;

            case EStoreItemStock.Unique:
                // A purchase record from any date sells out a Unique item for good.
                var purchasedItemsOfUniqueitem = ManagerSingleton<DataManager>.Instance.db.PurchasedItems.FillByItem_Id(id.ToString());
                if (purchasedItemsOfUniqueitem.Count > 0)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }

            default:
                throw new NotImplementedException("EStoreItemStock \"" + filterData.Stock.ToString() + "\"");
        }
    }
    private int GetPurchasedItemsInSameDate(ItemID id)
    {
        int cantidad = 0;
        //Saca las veces que ha sido comprado este mismo producto en el mismo día
        var currentDay = Mathf.CeilToInt(ManagerSingleton<TimeManager>.Instance.Time.Value);

        foreach (var item in ManagerSingleton<DataManager>.Instance.db.PurchasedItems.FillData(x => x.item_id.CompareTo(id.ToString()) == 0 
                                                                                                        && Mathf.CeilToInt(x.purchase_date) == currentDay))
        {
            cantidad += item.amount;
        }

        return cantidad;
    }
}
