/*
 * Asset that holds the inventory items and trends chosen for a screen, kept in two pools: items
 * the player selected and items added by events. Adding an item also adds its trends, loading the
 * item first when needed, and a trend is kept only once across both pools. The lists are not
 * serialized. They are cleared on each scene change once ResetSelectedAndEvents has registered the
 * asset as a listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DB;
using MelroTia.Manager;

[CreateAssetMenu(menuName = "UI/Data/Inventory Selection")]
public class UIInventorySelectionData : UIInventoryData, ISceneChangeListener
{
    /// <summary>
    /// NonSerialized keeps these runtime lists out of the saved asset.
    /// </summary>
    [HideInInspector] [System.NonSerialized]
    private List<DB.Inventory> selectedItems = new List<DB.Inventory>();
    [HideInInspector] [System.NonSerialized]
    private List<TrendName> selectedTrends = new List<TrendName>();

    [HideInInspector] [System.NonSerialized]
    private List<DB.Inventory> eventItems = new List<DB.Inventory>();
    [HideInInspector] [System.NonSerialized]
    private List<TrendName> eventTrends = new List<TrendName>();

    public InventoryItemType itemType;
    public bool multipleSelection;

    [GameStateName] public string gameStateReturn;

    public bool HasItems()
    {
        // The null checks cover lists left null; ResetSelected and ResetEvents recreate them.
        return (selectedItems != null && selectedItems.Count > 0) || (eventItems != null && eventItems.Count > 0);
    }


    private void OnDestroy()
    {
        if (SceneManager.get)
        {
            SceneManager.get.RemoveSceneChangeListener(this);
        }
    }

    public List<DB.Inventory> GetSelectedItems()
    {
        // Returns a new list with selected items first, then event items, so callers can change it
        // without touching the stored lists.
        var result = new List<DB.Inventory>(selectedItems);
        result.AddRange(eventItems);
        return result;
    }
    public List<TrendName> GetSelectedTrends()
    {
        var result = new List<TrendName>(selectedTrends);
        result.AddRange(eventTrends);
        return result;
    }

    public void OnSceneChange()
    {
        ResetSelected();
        ResetEvents();
    }

    public void ResetSelectedAndEvents()
    {
        // Registering here is what makes OnSceneChange clear both pools on later scene changes.
        SceneManager.get.AddSceneChangeListener(this);
        ResetSelected();
        ResetEvents();
    }

    private void ResetEvents()
    {
        if (eventItems == null)
        {
            eventItems = new List<DB.Inventory>();
        }
        else
        {
            eventItems.Clear();
        }

        if (eventTrends == null)
        {
            eventTrends = new List<TrendName>();
        }
        else
        {
            eventTrends.Clear();
        }
    }

    public void ResetSelected()
    {
        if (selectedItems == null)
        {
            selectedItems = new List<DB.Inventory>();
        }
        else
        {
            selectedItems.Clear();
        }

        if (selectedTrends == null)
        {
            selectedTrends = new List<TrendName>();
        }
        else
        {
            selectedTrends.Clear();
        }
    }

    public void AddSelectedItem(DB.Inventory inv)
    {

        // The item is stored at once even when its trends arrive later through the LoadItem
        // callback; items are not checked for duplicates.
        selectedItems.Add(inv);

        if (inv.item != null)
            AddSelectedItemTrends(inv.item);
        else
            inv.LoadItem(AddSelectedItemTrends);
    }

    public void AddSelectedTrend(TrendName trend)
    {
        // A trend is skipped if it is None or already in either pool, so whichever pool adds it
        // first keeps it. For example, a trend from an event item is not added again by a selected
        // item.
        if (trend != TrendName.None)
        {
            if (!selectedTrends.Contains(trend))
            {
                if (!eventTrends.Contains(trend))
                {
                    selectedTrends.Add(trend);
                }
            }
        }
    }

    public void AddEventItem(DB.Inventory inv)
    {
        eventItems.Add(inv);

        if (inv.item != null)
            AddEventItemTrends(inv.item);
        else
            inv.LoadItem(AddEventItemTrends);
    }

    public void AddEventTrend(TrendName trend)
    {
        // Same rule as AddSelectedTrend, but the trend goes into eventTrends.
        if (trend != TrendName.None)
        {
            if (!selectedTrends.Contains(trend))
            {
                if (!eventTrends.Contains(trend))
                {
                    eventTrends.Add(trend);
                }
            }
        }
    }

    public void SetItemsAsUsed()
    {
        if (selectedItems != null)
        {
            for (int i = 0; i < selectedItems.Count; i++)
            {
                // Null entries are skipped; each stored item has is_new cleared.
                if(selectedItems[i] != null)
                    selectedItems[i].is_new = false;
            }
        }
        if (eventItems != null)
        {
            for (int i = 0; i < eventItems.Count; ++i)
            {
                if (eventItems[i] != null)
                    eventItems[i].is_new = false;
            }
        }
    }

    protected override List<DB.Inventory> GetInventory(InventorySpace _space)
    {
        // Limits the inventory to the single configured itemType.
        return GetInventoryByType(_space, new InventoryItemType[] { itemType });
    }

    void AddSelectedItemTrends(Item item)
    {
        AddItemTrends(item, AddSelectedTrend);
    }

    void AddEventItemTrends(Item item)
    {
        AddItemTrends(item, AddEventTrend);
    }

    void AddItemTrends(Item item, UnityAction<TrendName> addTrend)
    {
        // This Unity object check makes a null or destroyed item add nothing.
        if (!item) return;

        foreach (var t in item.Trends)
            addTrend(t);

        // With requirements, the item's trends are offered a second time, and the duplicate rule
        // absorbs that. Then each required item's three trend slots are looked up in the database
        // by ID string.
        if (item.Requeriments != null)
        {
            foreach (var t in item.Trends)
                addTrend(t);

            // Check trends from requirements
            foreach (var requeriment in item.Requeriments.requiredItems)
            {
                var data = DataManager.get.db.ItemData.GetByID(requeriment.ToString());
                if (data != null)
                {
                    addTrend(data.trend_0);
                    addTrend(data.trend_1);
                    addTrend(data.trend_2);

                }
            }
        }
        else if (item.GetComponent<KeyItem>())
        {
            // Key items without requirements offer their trends a second time; the add methods
            // drop the duplicates.
            foreach (var trend in item.Trends)
                addTrend(trend);
        }

    }
}
