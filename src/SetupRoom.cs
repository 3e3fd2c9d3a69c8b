/*
 * Computes a home-setup score for one room and picks advice and penalty keys from that room's
 * bonuses. Init narrows a shared inventory list to this room's entries and builds one bonus object
 * per bonus table row; AddItem and RemoveItem keep that list current. Scoring sums each item's
 * home points, plus its workbench parts' points when enabled, adds the flat bonuses, then applies
 * the percentage bonuses one after another to the running total. Init must set the manager before
 * any scoring, because every scoring path reads its debug flag.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;

public class SetupRoom
{
    /// <summary>
    /// May contain null slots; the scoring loops skip them and AddItem and RemoveItem purge them.
    /// </summary>
    private List<Inventory> roomItems = new List<Inventory>();
    public List<HomeSetupBonuses> roomBonuses = new List<HomeSetupBonuses>();
    /// <summary>
    /// Set only by GetRoomScore; GetRoomScoreWithoutItem uses a local and leaves this untouched.
    /// </summary>
    public int roomScore;
    public Room room;
    [HideInInspector]
    public HomeSetupManager manager;

    /// <summary>
    /// Resets each bonus's modifier levels before dropping it, then releases the manager, so Init
    /// must run again before any scoring call.
    /// </summary>
    public void ClearRoomItems()
    {
        for (int i = 0; i < roomItems.Count; i++)
        {
            roomItems[i] = null;
        }
        roomItems.Clear();
        for (int i = 0; i < roomBonuses.Count; i++)
        {
            roomBonuses[i].ClearModifLevels();
            roomBonuses[i] = null;
        }
        roomBonuses.Clear();
        manager = null;
    }

    public void Init(Room _room, List<Inventory> items, HomeSetupManager _manager)
    {
        manager = _manager;
        this.room = _room;
        // FindAll returns a new list, so later adds and removals change only this room's copy.
        this.roomItems = items.FindAll(x => x.current_room == room);
        // Bonuses are appended, not replaced; each table row yields a fresh object bound to this
        // room by id, and only ClearRoomItems empties the list between Init calls.
        List<HomeSetupBonuses> savedBonuses = ManagerSingleton<DataManager>.get.db.HomeSetupBonuses.Fill();
        for (int i = 0; i < savedBonuses.Count; i++)
        {
            HomeSetupBonuses bonus = new HomeSetupBonuses();
            bonus.Init(savedBonuses[i].id, room);
            this.roomBonuses.Add(bonus);
        }
    }

    /// <summary>
    /// Flat bonuses are added to the raw item sum before the percentages compound on it. Example:
    /// items worth 100 and 80 plus a workbench part worth 20 give 200; a flat +10 makes 210; +10%
    /// adds 21 for 231; a following -5% adds (int)-11.55 = -11, giving 220. Passes true as
    /// UpdateBonusValues, unlike GetRoomScoreWithoutItem.
    /// </summary>
    public int GetRoomScore()
    {
        roomScore = 0;
        List<ItemData> allItemsdata = new List<ItemData>();
        string debugText = string.Empty;
        for (int i = 0; i < roomItems.Count; i++)
        {
            if (roomItems[i] != null)
            {
                ItemData currentItem = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(roomItems[i].id_item);
                if (currentItem != null)
                {
                    int workbenchPointst = GetworkbenchPartsHomePoints(roomItems[i], currentItem);
                    roomScore += workbenchPointst;
                    if (manager.debugLogs)
                    {
                        debugText += "<color=green>Item " + LocaleManager.getLiteral(currentItem.NameLocale) + " points  = " + (workbenchPointst + currentItem.home_points).ToString() + "</color> \n";
                    }

                    roomScore += currentItem.home_points;
                    allItemsdata.Add(currentItem);
                }
            }
        }

        if (manager.debugLogs && !string.IsNullOrEmpty(debugText))
        {
            Debug.Log(debugText);
        }
        roomScore += GetNonPercentageBonusesValue(allItemsdata, true, null);
        roomScore = CalculatePercentageBonusesValue(roomScore, allItemsdata, true);
        return roomScore;
    }

    /// <summary>
    /// Returns 0 when WorkbenchPartsCountForHP is off, when the item is not a Workbench, or when no
    /// HouseEditor instance exists; parts without an ItemData row add nothing.
    /// </summary>
    int GetworkbenchPartsHomePoints(Inventory inv, ItemData item)
    {
        int homePoints = 0;
        if (!manager.WorkbenchPartsCountForHP)
        {
            return homePoints;
        }
        if (item.type == InventoryItemType.Workbench)
        {
            string debugText = string.Empty;
            debugText += "<color=green>Item " + LocaleManager.getLiteral(item.NameLocale) + " Workbench Parts </color> \n";
            if (HouseEditor.Instance != null)
            {
                List<Inventory> parts = HouseEditor.Instance.GetWorkbenchParts(inv);
                for (int i = 0; i < parts.Count; i++)
                {
                    ItemData partData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(parts[i].id_item);
                    if (partData != null)
                    {
                        homePoints += partData.home_points;
                        if (manager.debugLogs)
                        {
                            debugText += "<color=green>WB Part " + LocaleManager.getLiteral(partData.NameLocale) + " points  = " + partData.home_points.ToString() + "</color> \n";
                        }
                    }
                }
            }

            if (manager.debugLogs && !string.IsNullOrEmpty(debugText))
            {
                Debug.Log(debugText);
            }
        }

        return homePoints;
    }

    /// <summary>
    /// Scores the room as if one instance were gone: only the first non-null entry whose id_item
    /// equals id.ToString() is skipped, so duplicates still count. The skipped instance goes to the
    /// flat bonuses as currItem, while the percentage bonuses get null.
    /// </summary>
    public int GetRoomScoreWithoutItem(ItemID id)
    {
        bool foundItem = false;
        int _roomScore = 0;
        List<ItemData> allItemsdata = new List<ItemData>();
        Inventory foundItemInstance = null;

        string debugText = string.Empty;
        for (int i = 0; i < roomItems.Count; i++)
        {
            if (roomItems[i] != null)
            {
                if (!foundItem && roomItems[i].id_item == id.ToString())
                {
                    foundItemInstance = roomItems[i];
                    foundItem = true;
                    continue;
                }

                ItemData currentItem = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(roomItems[i].id_item);
                if (currentItem != null)
                {
                    int workbenchPoints = GetworkbenchPartsHomePoints(roomItems[i], currentItem);
                    _roomScore += workbenchPoints;

                    if (manager.debugLogs)
                    {
                        debugText += "<color=green>Item " + LocaleManager.getLiteral(currentItem.NameLocale) + " points  = " + workbenchPoints.ToString() + currentItem.home_points + "</color> \n";
                    }

                    _roomScore += currentItem.home_points;
                    allItemsdata.Add(currentItem);
                }
            }
        }

        if (manager.debugLogs)
        {
            Debug.Log(debugText);
        }


        _roomScore += GetNonPercentageBonusesValue(allItemsdata, false, foundItemInstance);
        _roomScore = CalculatePercentageBonusesValue(_roomScore, allItemsdata, false);
        return _roomScore;
    }

    /// <summary>
    /// Each flat bonus value is truncated to int before it is added; both the ItemData list and the
    /// raw room inventory are passed in.
    /// </summary>
    private int GetNonPercentageBonusesValue(List<ItemData> _roomItems, bool UpdateBonusValues, Inventory currItem)
    {
        int result = 0;
        string debugText = string.Empty;
        debugText += "<color=green>Room " + this.room.ToString() + " Solid Bonuses </color> \n";
        for (int i = 0; i < roomBonuses.Count; i++)
        {
            if (!roomBonuses[i].isBonusInPercentage)
            {
                int bonusPoints = (int)roomBonuses[i].GetModificationValue(_roomItems, UpdateBonusValues, this.roomItems, currItem);
                result += bonusPoints;

                if (manager.debugLogs)
                {
                    debugText += "<color=green>Bonus " + LocaleManager.getLiteral(roomBonuses[i].bonusNameKey) + " points  = " + bonusPoints.ToString() + "</color> \n";
                }
            }
        }

        if (manager.debugLogs)
        {
            Debug.Log(debugText);
        }
        return result;
    }

    private int CalculatePercentageBonusesValue(int currentHomePoints, List<ItemData> _roomItems, bool UpdateBonusValues)
    {
        int finalResult = currentHomePoints;
        string debugText = string.Empty;
        debugText += "<color=green>Room " + this.room.ToString() + " Percentage Bonuses </color> \n";
        for (int i = 0; i < roomBonuses.Count; i++)
        {
            if (roomBonuses[i].isBonusInPercentage)
            {
                float bonusValue = (int)roomBonuses[i].GetModificationValue(_roomItems, UpdateBonusValues, this.roomItems, null);
                // The total compounds in list order and each step truncates toward zero: 105 with
                // +10% adds (int)10.5 = 10. The modifier is itself cast to int first, so 2.7 acts
                // as 2.
                finalResult += (int)(finalResult * (bonusValue / 100));

                if (manager.debugLogs)
                {
                    debugText += "<color=green>Bonus " + LocaleManager.getLiteral(roomBonuses[i].bonusNameKey) + " points  = " + bonusValue.ToString() + "%</color> \n";
                }
            }
        }

        if (manager.debugLogs)
        {
            Debug.Log(debugText);
        }
        return finalResult;
    }

    /// <summary>
    /// List.Remove matches by reference and drops only the first occurrence.
    /// </summary>
    public void RemoveItem(Inventory item)
    {
        this.roomItems.Remove(item);
    }

    public Inventory GetItem(string itemID)
    {
        for (int i = 0; i < this.roomItems.Count; i++)
        {
            if (this.roomItems[i].id_item == itemID)
            {
                return this.roomItems[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Each pass finds the first null slot, or failing that the last entry with this id; removing a
    /// null repeats the scan, and removing a match ends it. Example: [A, null, B, A] loses the
    /// null, then the final A, leaving [A, B].
    /// </summary>
    public void RemoveItem(string itemID)
    {
        int indx = -1;
        bool repeat = true;
        while (repeat)
        {
            indx = -1;
            repeat = false;
            for (int i = 0; i < this.roomItems.Count; i++)
            {
                if (this.roomItems[i] == null)
                {
                    indx = i;
                    break;
                }

                if (this.roomItems[i].id_item == itemID)
                {
                    indx = i;
                }
            }
            if (indx != -1)
            {
                repeat = this.roomItems[indx] == null;
                this.roomItems.RemoveAt(indx);
            }
        }
    }

    /// <summary>
    /// Purges every null slot, one per pass, then appends without checking for duplicates.
    /// </summary>
    public void AddItem(Inventory item)
    {
        int indx = -1;
        bool repeat = true;
        while (repeat)
        {
            indx = -1;
            repeat = false;
            for (int i = 0; i < this.roomItems.Count; i++)
            {
                if (this.roomItems[i] == null)
                {
                    indx = i;
                    break;
                }
            }
            if (indx != -1)
            {
                this.roomItems.RemoveAt(indx);
                repeat = true;
            }
        }
        this.roomItems.Add(item);
    }

    /// <summary>
    /// Returns false when the item is absent from the room or has no ItemData row. The list passed
    /// on includes the item's own data; with duplicate entries the last instance is used, and with
    /// duplicate bonusIDs the last bonus's answer stands.
    /// </summary>
    public bool itemAffectsBonus(ItemID id, SetupBonusID bonusID)
    {
        List<ItemData> allItemsdata = new List<ItemData>();
        Inventory foundItemInstance = null;

        for (int i = 0; i < roomItems.Count; i++)
        {
            if (roomItems[i] != null)
            {
                if (roomItems[i].id_item == id.ToString())
                {
                    foundItemInstance = roomItems[i];
                }

                ItemData currentItem = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(roomItems[i].id_item);
                if (currentItem != null)
                {
                    allItemsdata.Add(currentItem);
                }
            }
        }

        if (foundItemInstance == null)
        {
            return false;
        }

        ItemData paramItemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(id.ToString());

        if (paramItemData == null)
        {
            return false;
        }

        bool affects = false;

        for (int i = 0; i < roomBonuses.Count; i++)
        {
            if (roomBonuses[i].bonusID == bonusID)
            {
                affects = roomBonuses[i].IsItemAffectedByBonus(paramItemData, allItemsdata, foundItemInstance);
            }
        }

        return affects;
    }

    /// <summary>
    /// Keys of positive bonuses the room is not earning, in list order.
    /// </summary>
    public List<string> GetPositiveAdvices()
    {
        List<string> result = new List<string>();

        for (int i = 0; i < roomBonuses.Count; i++)
        {
            if (roomBonuses[i].isPositiveBonus)
            {
                if (!roomBonuses[i].isBonusActive())
                {
                    result.Add(roomBonuses[i].adviceKey);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Tracks the largest absolute currentModifier separately for percentage and flat penalties.
    /// Any percentage penalty wins over a flat one regardless of size; ties keep the earlier bonus,
    /// a zero modifier is never picked, and an empty string means none is active.
    /// </summary>
    public string GetWorstActivePenalty()
    {
        string worstPenalty = string.Empty;
        string worstPenaltyPersentage = string.Empty;
        int biggestPenalty = 0;
        int biggestPenaltyPersentage = 0;
        for (int i = 0; i < roomBonuses.Count; i++)
        {
            if (!roomBonuses[i].isPositiveBonus)
            {
                if (roomBonuses[i].isBonusActive())
                {
                    if (roomBonuses[i].isBonusInPercentage)
                    {
                        // Abs lets a modifier of -15 rank as 15.
                        int penalty = (int)Mathf.Abs(roomBonuses[i].currentModifier);
                        if (penalty > biggestPenaltyPersentage)
                        {
                            biggestPenaltyPersentage = penalty;
                            worstPenaltyPersentage = roomBonuses[i].adviceKey;
                        }
                    }
                    else
                    {

                        int penalty = (int)Mathf.Abs(roomBonuses[i].currentModifier);
                        if (penalty > biggestPenalty)
                        {
                            biggestPenalty = penalty;
                            worstPenalty = roomBonuses[i].adviceKey;
                        }
                    }
                }
            }
        }
        if (worstPenaltyPersentage != string.Empty)
        {
            return worstPenaltyPersentage;
        }

        return worstPenalty;
    }
}
