/*
 * Computes a home points score from the furniture in the home inventory space. Init gathers
 * top-level home items, records the smallest and largest nonzero home_points among furniture item
 * data, assigns each item a room through the house editor, builds one SetupRoom per unlocked room,
 * and sums the room scores times ten. The raw sum is kept in realCurrentHomePoints and written to
 * the save game, while currentHomePoints holds a copy clamped by the house level limit and
 * maxHomePoints. Item additions and moves update the matching SetupRoom and recompute both totals.
 * Rank helpers compare points against the goal_home_points of SetupScore rows.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;
using MelroTia.Manager;

[System.Serializable]
public class HomeSetupManager
{
    /// <summary>
    /// When true, a Workbench scores the sum of its parts' home_points, storage-space parts
    /// excluded, instead of its own item data value.
    /// </summary>
    public bool WorkbenchPartsCountForHP = true;
    /// <summary>
    /// Cap applied by LimitHomePoints on top of the per-level limit from SetupScore.
    /// </summary>
    [SerializeField]
    public int maxHomePoints = 999999;
    /// <summary>
    /// Starts at int.MaxValue so the first qualifying item replaces it; stays int.MaxValue if no
    /// item qualifies, and the max stays 0.
    /// </summary>
    public int minHomePointsItemValue = int.MaxValue;
    public int maxHomePointsItemValue;
    public List<ItemCollection> disabledCollections = new List<ItemCollection>();

    //Private
    private DB.SaveGame savegame;
    /// <summary>
    /// Top-level items of the home space; the same list is passed to every SetupRoom.Init.
    /// </summary>
    private List<DB.Inventory> homeItems = new List<DB.Inventory>();
    private List<SetupRoom> setupRooms = new List<SetupRoom>();
    /// <summary>
    /// currentHomePoints is the clamped total; realCurrentHomePoints below is the raw sum.
    /// </summary>
    private int currentHomePoints;
    private int realCurrentHomePoints;

    [HideInInspector] public bool isInitialized = false;
    [SerializeField] public bool debugLogs;

    /// <summary>
    /// Only swaps the save reference; nothing is recalculated.
    /// </summary>
    public void SetSaveGame(DB.SaveGame _savegame)
    {
        savegame = _savegame;
    }

    public void Init(DB.SaveGame _savegame)
    {
        // Clears rooms and items first, so calling Init again does not add a second set of rooms.
        ResetSystem();

        savegame = _savegame;
        homeItems = DataManager.get.inventory.GetInventory(InventorySpace.HomeSpace);
        // Only items with parent_id 0 are kept; nested items are not scored directly.
        homeItems = homeItems.FindAll(x => x.parent_id == 0);

        GetMinAndMaxHomePointsValues();
        // Rooms are assigned to items before CreateBonusesAndPenalties builds the SetupRooms from
        // homeItems.
        CalculateItemsRoom();
        CreateBonusesAndPenalties();
        ResetHomePoints();
        CalculateHomePoints();

        isInitialized = true;
        // The raw, unclamped total is what gets saved.
        savegame.current_home_points = realCurrentHomePoints;
    }

    /// <summary>
    /// Skips items with sub_type None, the three storage-space types and zero home_points when
    /// tracking min and max.
    /// </summary>
    void GetMinAndMaxHomePointsValues()
    {
        //Method to set the minimun and maxium homepoint values that an item can have.
        List<DB.ItemData> allItemData = DataManager.get.db.ItemData.Fill();
        for(int i = 0; i < allItemData.Count; ++i)
        {
            int current_homepoints = allItemData[i].home_points;
            if (allItemData[i].sub_type != FurnitureItemType.None 
                && allItemData[i].type != InventoryItemType.StorageSpaceComputer
                && allItemData[i].type != InventoryItemType.StorageSpaceConsoles
                && allItemData[i].type != InventoryItemType.StorageSpaceGames
                && current_homepoints != 0)
            {
                if (minHomePointsItemValue > current_homepoints)
                {
                    minHomePointsItemValue = current_homepoints;
                }
                if (maxHomePointsItemValue < current_homepoints)
                {
                    maxHomePointsItemValue = current_homepoints;
                }
            }
        }
    }

    public void ResetSystem()
    {
        for (int i = 0; i < setupRooms.Count; i++)
        {
            setupRooms[i].ClearRoomItems();
            setupRooms[i] = null;
        }
        for (int j = 0; j < homeItems.Count; j++)
        {
            homeItems[j] = null;
        }

        setupRooms.Clear();
        homeItems.Clear();
    }

    public int GetSetupPoints()
    {
        return currentHomePoints;
    }


    /// <summary>
    /// A raw total of zero falls back to the saved value when checksavegameValue is true.
    /// </summary>
    public int GetUnclampedHomePoints(bool checksavegameValue = true)
    {
        if (realCurrentHomePoints == 0 && checksavegameValue == true)
        {
            return savegame.current_home_points;
        }
        return realCurrentHomePoints;
    }

    public void CalculateItemsRoom()
    {
        // Without a HouseEditor instance, items keep whatever current_room they already had.
        if (HouseEditor.Instance != null)
        {
            for (int i = 0; i < homeItems.Count; i++)
            {
                homeItems[i].current_room = HouseEditor.Instance.GetCurrentRoom(homeItems[i].x, homeItems[i].y);
            }
        }
    }

    public void DailyHomePointsRecalculation()
    {
        ResetHomePoints();
        CalculateHomePoints();
    }

    void ResetHomePoints()
    {
        currentHomePoints = 0;
        realCurrentHomePoints = 0;
    }

    void CalculateHomePoints()
    {
        // The local shadows the field. Example: room scores 3 and 5 give 80 raw; with a level
        // limit of 50, currentHomePoints becomes 50 while realCurrentHomePoints stays 80.
        int currentHomePoints = 0;
        for (int i = 0; i < setupRooms.Count; i++)
        {
            int score = setupRooms[i].GetRoomScore();
            currentHomePoints += 10 * score;

            Debug.Log("<color=green>Home Points in " + setupRooms[i].room.ToString() + " = " + score.ToString() + "</color>");
        }

        this.currentHomePoints = currentHomePoints;
        realCurrentHomePoints = this.currentHomePoints;

        Debug.Log("<color=green>Total Home Points = " + realCurrentHomePoints.ToString() + "</color>");
        this.currentHomePoints = LimitHomePoints(this.currentHomePoints);
    }

    /// <summary>
    /// Clamps to the range from 0 to the smaller of the level limit and maxHomePoints. Example:
    /// level limit 1200 with maxHomePoints 999999 gives 1200; a raw -10 becomes 0; a level with no
    /// rows has limit 0, so the result is 0.
    /// </summary>
    int LimitHomePoints(int _currentHomePoints)
    {

        int maxHome = GetHomePointsLimit();

        if (maxHome > maxHomePoints)
        {
            maxHome = maxHomePoints;
        }

        _currentHomePoints = Mathf.Clamp(_currentHomePoints, 0, maxHome);
        return _currentHomePoints;
    }

    int GetHomePointsLimit()
    {
        // HouseD has no level limit, so only maxHomePoints caps the total.
        if (savegame.house_level == HouseLevel.HouseD) return int.MaxValue;

        // Rows are filtered by FilterLevel, checked again in the loop, and the largest
        // goal_home_points for the current level is the limit.
        List<DB.SetupScore> scores = DataManager.get.db.SetupScore.FillData(FilterLevel, null, -1, false);

        int points_limit = 0;
        for (int i = 0; i < scores.Count; i++)
        {
            if (savegame.house_level == scores[i].house_level)
            {
                if (scores[i].goal_home_points > points_limit)
                    points_limit = scores[i].goal_home_points;
            }
        }
        return points_limit;

        bool FilterLevel(DB.SetupScore x) => x.house_level == savegame.house_level;
    }

    /// <summary>
    /// Largest rank_limit among rows for the current house level; 0 when there are none.
    /// </summary>
    public int GetRankLimit()
    {
        List<DB.SetupScore> scores = DataManager.get.db.SetupScore.FillByHouse_Level(savegame.house_level);

        int homeLimit = 0;
        for (int i = 0; i < scores.Count; i++)
        {
            if (scores[i].rank_limit > homeLimit)
                homeLimit = scores[i].rank_limit;
        }
        return homeLimit;
    }

    /// <summary>
    /// Returns the first row, in the order Fill returns them, whose goal exceeds the points; 0 if
    /// none. Example: goals 100, 300, 600 and 250 points give 300.
    /// </summary>
    public int GetNextRankPoints(int currentPoints)
    {
        List<DB.SetupScore> currentScores = DataManager.get.db.SetupScore.Fill();

        for (int i = 0; i < currentScores.Count; i++)
        {
            if (currentPoints < currentScores[i].goal_home_points)
                return currentScores[i].goal_home_points;
        }
        return 0;
    }

    /// <summary>
    /// Keeps the last row whose goal the points reach. Example: goals 100, 300, 600 and 250 points
    /// give 100; below every goal gives 0.
    /// </summary>
    public int GetCurrentRankGoalPoints(int currentPoints)
    {
        List<DB.SetupScore> currentScores = DataManager.get.db.SetupScore.Fill();
        int point = 0;

        for (int i = 0; i < currentScores.Count; i++)
        {
            if (currentPoints >= currentScores[i].goal_home_points)
                point = currentScores[i].goal_home_points;
        }
        return point;
    }

    /// <summary>
    /// Stars of the last row whose goal is reached. Example: goals 100, 300, 600 with stars 1, 2, 3
    /// and 320 points give 2.
    /// </summary>
    public int GetCurrentRank(int homePoints)
    {
        List<DB.SetupScore> scores = DataManager.get.db.SetupScore.Fill();

        int rank = 0; //0 Would mean that you dont have a rank
        for (int i = 0; i < scores.Count; i++)
        {
            if (homePoints >= scores[i].goal_home_points)
                rank = scores[i].stars;
        }

        return rank;
    }

    /// <summary>
    /// Highest stars value over all rows, whatever the points.
    /// </summary>
    public int GetMaxRank()
    {
        List<DB.SetupScore> scores = DataManager.get.db.SetupScore.Fill();

        int rank = 0; //0 Would mean that you dont have a rank
        for (int i = 0; i < scores.Count; i++)
        {
            if (rank < scores[i].stars)
                rank = scores[i].stars;
        }
        return rank;
    }


    /// <summary>
    /// Removes the item by id_item from the room it is in, sets its room to Room.A, then
    /// recomputes.
    /// </summary>
    public void SendHouseItemToStorage(DB.Inventory inv)
    {
        for (int i = 0; i < setupRooms.Count; i++)
        {
            if (setupRooms[i].room == inv.current_room)
            {
                setupRooms[i].RemoveItem(inv.id_item);
                inv.current_room = Room.A;
            }
        }
        ResetHomePoints();
        CalculateHomePoints();
    }

    /// <summary>
    /// A null item skips the list updates, but points are still recomputed.
    /// </summary>
    public void AddItemToHomeSpace(DB.Inventory inv)
    {
        if (inv != null)
        {
            homeItems.Add(inv);

            if (HouseEditor.Instance != null)
            {
                // Placed in the editor's current room when an editor exists, otherwise in Room.A.
                inv.current_room = HouseEditor.Instance.currentRoom;
            }
            else
            {
                inv.current_room = Room.A;
            }

            for (int i = 0; i < setupRooms.Count; i++)
            {
                if (setupRooms[i].room == inv.current_room)
                    setupRooms[i].AddItem(inv);
            }
        }
        ResetHomePoints();
        CalculateHomePoints();
    }

    /// <summary>
    /// Scores the item's room without the given id and every other room as usual, without touching
    /// either stored total. Example: scores 4 without the item and 6 elsewhere give 100, then
    /// clamped unless limitHomePoints is false.
    /// </summary>
    public int CalculateScoreWithoutItem(ItemID id, Room itemRoom, bool limitHomePoints = true)
    {
        int currentHomePoints = 0;

        for (int i = 0; i < setupRooms.Count; i++)
        {
            if (setupRooms[i].room == itemRoom)
            {
                int score = setupRooms[i].GetRoomScoreWithoutItem(id);
                currentHomePoints += 10 * score;                
                Debug.Log("<color=green>Home Points without item in " + setupRooms[i].room.ToString() + " = " + score.ToString() + "</color>");
            }
            else
            {
                int score = setupRooms[i].GetRoomScore();
                currentHomePoints += 10 * score;
                Debug.Log("<color=green>Home Points in " + setupRooms[i].room.ToString() + " = " + score.ToString() + "</color>");
            }
        }

        Debug.Log("<color=green>Total Home Points Without Item= " + currentHomePoints.ToString() + "</color>");
        if (limitHomePoints)
            currentHomePoints = LimitHomePoints(currentHomePoints);

        return currentHomePoints;
    }

    /// <summary>
    /// Removes the item from its old room's list and adds it to the new one; ResetHomePoints is not
    /// needed because CalculateHomePoints assigns both totals.
    /// </summary>
    public void UpdateItemRoom(DB.Inventory inv, Room newRoom)
    {
        for (int i = 0; i < setupRooms.Count; i++)
        {
            if (setupRooms[i].room == inv.current_room)
            {
                setupRooms[i].RemoveItem(inv);
            }
        }

        inv.current_room = newRoom;

        for (int i = 0; i < setupRooms.Count; i++)
        {
            if (setupRooms[i].room == inv.current_room)
            {
                setupRooms[i].AddItem(inv);
            }
        }
        CalculateHomePoints();
    }

    public void ChangeItemRoom(ItemID id, Room lastRoom, Room newRoom)
    {
        DB.Inventory inv = null;

        for (int i = 0; i < setupRooms.Count; i++)
        {
            if (setupRooms[i].room == lastRoom)
            {
                // The item is found by the id string in lastRoom and taken out before the room
                // field changes.
                inv = setupRooms[i].GetItem(id.ToString());
                setupRooms[i].RemoveItem(id.ToString());
            }
        }

        if (inv != null)
        {
            inv.current_room = newRoom;
        }

        for (int i = 0; i < setupRooms.Count; i++)
        {
            if (setupRooms[i].room == newRoom)
            {
                setupRooms[i].AddItem(inv);
            }
        }
        CalculateHomePoints();
    }

    /// <summary>
    /// Rank from the clamped points plus the value of an owned Homely badge, clamped to 0 through 6
    /// and applied as the Home trend, starting now, with duration -1. Example: rank 4 plus badge 3
    /// gives 7, clamped to 6.
    /// </summary>
    public void UpdateTrendHome()
    {
        int currentRank = DataManager.get.homeSetupManager.GetCurrentRank(DataManager.get.homeSetupManager.GetSetupPoints());
        CurrentBadges badge = DataManager.get.tubiTicketsManager.GetOwnedBadge(BadgeType.Homely);
        if (badge != null)
        {
            currentRank += badge.value;
        }

        currentRank = Mathf.Clamp(currentRank, 0, 6);

        TrendQuality trend = new TrendQuality();
        trend.trend = TrendName.Home;
        trend.qualityLevel = currentRank;
        trend.startTime = TrendQuality.StartQualityChange.Now;
        trend.duration = -1;
        trend.post = null;
        trend.ApplyQuality();
    }

    public int GetItemHomePoints(Item item)
    {
        // Looked up for every item, but for a Workbench with WorkbenchPartsCountForHP on, only the
        // parts' values count.
        DB.ItemData itemData = DataManager.get.db.ItemData.GetByID(item.id.ToString());
        if (WorkbenchPartsCountForHP == false)
        {
            return itemData.home_points;
        }
        else
        {
            int points = 0;
            if (item.itemType == InventoryItemType.Workbench)
            {
                DB.Inventory _partInventory = DataManager.get.inventory.GetItem(item.id);
                // A workbench with no inventory entry scores 0.
                if (_partInventory != null)
                {
                    List<DB.Inventory> _partInventories = HouseEditor.Instance.GetWorkbenchParts(_partInventory);
                    for (int i = 0; i < _partInventories.Count; i++)
                    {
                        if(_partInventories[i].type != InventoryItemType.StorageSpaceComputer
                        && _partInventories[i].type != InventoryItemType.StorageSpaceConsoles
                        && _partInventories[i].type != InventoryItemType.StorageSpaceGames)
                        {
                            DB.ItemData _itemData = DataManager.get.db.ItemData.GetByID(_partInventories[i].id_item);
                            if(_itemData != null)
                            {
                                points += _itemData.home_points;
                            }
                        }
                    }
                }
            }
            else
            {
                points = itemData.home_points;
            }
            return points;
        }
    }

    /// <summary>
    /// True for None and for any collection listed in disabledCollections.
    /// </summary>
    public bool IsCollectionNone(ItemCollection col)
    {
        return col == ItemCollection.None || disabledCollections.Contains(col);
    }

    /// <summary>
    /// Counts the HouseLevel values at or below the saved level, then builds that many SetupRooms
    /// from the first Room values in enum order. Example: a save at the third level value gets
    /// rooms for the first three Room values.
    /// </summary>
    void CreateBonusesAndPenalties()
    {
        int currentLevel = 0;
        foreach(HouseLevel level in System.Enum.GetValues(typeof(HouseLevel)))
        {
            if (savegame.house_level >= level)
            {
                currentLevel++;
            }
        }
        int currentRoom = 0;
        foreach(Room room in System.Enum.GetValues(typeof(Room)))
        {
            if(currentRoom < currentLevel)
            {
                SetupRoom setupRoom = new SetupRoom();
                setupRoom.Init(room, homeItems, this);
                this.setupRooms.Add(setupRoom);
                currentRoom++;
            }
        }
    }

    /// <summary>
    /// Returns null when the room was not built for the current level.
    /// </summary>
    public SetupRoom GetSetupRoom(Room room)
    {
        for (int i = 0; i < setupRooms.Count; i++)
        {
            if (setupRooms[i].room == room)
                return setupRooms[i];
        }
        return null;
    }

    /// <summary>
    /// Returns a new empty list for a room that was not built.
    /// </summary>
    public List<DB.HomeSetupBonuses> GetRoomBonuses(Room room)
    {
        for (int i = 0; i < setupRooms.Count; i++)
        {
            if(setupRooms[i].room == room)
            return setupRooms[i].roomBonuses;
        }
        return new List<HomeSetupBonuses>();
    }
}
