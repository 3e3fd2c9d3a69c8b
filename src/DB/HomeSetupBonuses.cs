/*
 * HomeSetupBonuses plays two roles: it is a table row parsed from tab-separated text
 * (FillTranslator maps the header, ParseData reads a row, FormatData and GetColumnNames write it
 * back), and a runtime evaluator for one room. Init must run first: it copies the row for its
 * bonus id from DataManager and loads that bonus's level rows. GetModificationValue then picks a
 * measure by bonusID, such as a count of items or an occupied percentage, and GetModifValue maps
 * it onto the level ranges. When asked to, GetModifValue stores the outcome in isActive,
 * currentModifier and lastValue. IsItemAffectedByBonus reads those stored values, so its answers
 * depend on the last updating evaluation.
 */
using System;
using System.Data.Common; //DbDataReader
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;

namespace DB
{
    [Serializable]
    public class HomeSetupBonuses : DAOData
	{
		/// <summary>
		/// Serialized backing fields mirror the table columns; only ParseData and the copy
		/// constructor set them, and the lower-case properties expose them read-only.
		/// </summary>
		[SerializeField]
		private SetupBonusID _id; 
		
		[SerializeField]
		private bool _is_bonus_in_percentage; 
		
		[SerializeField]
		private string _bonus_name_key; 
		
		[SerializeField]
		private bool _shown_in_ui; 
		

		[SerializeField]
        private bool _positive_bonus;

		[SerializeField]
		private string _bonus_advice;


		/// <summary>
		/// Set by GetModifValue when saving: true when the last evaluated measure fell inside any
		/// level range.
		/// </summary>
		private bool isActive;
		/// <summary>
		/// Last non-zero bonus_value saved; a zero result leaves the earlier value in place.
		/// </summary>
		public float currentModifier;
		/// <summary>
		/// Last measure saved, used by the disorder check to test what one more misplaced item
		/// would do.
		/// </summary>
		private float lastValue;

		/// <summary>
		/// Runtime copies filled by Init from the table row of the same bonus id.
		/// </summary>
		public SetupBonusID bonusID;
		private Room room;

		public bool isBonusInPercentage;
		public string bonusNameKey;
		public bool hasToShowInUI;
		public string adviceKey;
		public bool isPositiveBonus; 

		private HomeSetupBonuses modificationData;
		
		public SetupBonusID id { get{ return _id;} }
		public bool is_bonus_in_percentage { get{ return _is_bonus_in_percentage;} }
		public string bonus_name_key { get{ return _bonus_name_key;} }
		public bool shown_in_ui { get{ return _shown_in_ui;} }
		public bool positive_bonus { get{ return _positive_bonus;} }
		public string bonus_advice { get{ return _bonus_advice;} }
		
		
		public HomeSetupBonuses()
		{
		}
		
		/// <summary>
		/// Copies only the six column fields; the runtime state and level lists of the new object
		/// start empty.
		/// </summary>
		public HomeSetupBonuses(HomeSetupBonuses  o)
		{
			_id = o.id; 
			_is_bonus_in_percentage = o.is_bonus_in_percentage; 
			_bonus_name_key = o.bonus_name_key; 
			_shown_in_ui = o.shown_in_ui; 
            _positive_bonus = o.positive_bonus;
			_bonus_advice = o.bonus_advice;
		}


		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			// Parsing fails with a logged warning when the row has fewer tab-separated cells than
			// the header had columns.
			string[] data = tsv.Split('\t');
			if(data.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data HomeSetupBonuses " + data.Length + " " + numberOfFields + "</color>");
				return false;
			}
			// Slot i follows the fixed column order id, is_bonus_in_percentage, bonus_name_key,
			// shown_in_ui, positive_bonus, bonus_advice; a slot holding -1 leaves that field at
			// its default.
			int i=0;
			if(traductor[i] >= 0)
			{
				_id = this.parseenum<SetupBonusID>(data[traductor[i]]); 
			}
			i++;
			if(traductor[i] >= 0)
			{
				_is_bonus_in_percentage = parsebool(data[traductor[i]]); 
			}
			i++;
			if(traductor[i] >= 0)
			{
				_bonus_name_key = parsestring(data[traductor[i]]); 
			}
			i++;
			if(traductor[i] >= 0)
			{
				_shown_in_ui = parsebool(data[traductor[i]]); 
			}
			i++;
			if(traductor[i] >= 0)
			{
                _positive_bonus = parsebool(data[traductor[i]]);
			}
			i++;
			if(traductor[i] >= 0)
			{
				_bonus_advice = parsestring(data[traductor[i]]); 
			}
			i++;
			return true;
		}
		
		public int AutoIncrement(int au)
		{
			// Returns the value it is given unchanged.
			return au;
		}
		
     	
     	public override int FillTranslator(string campos, int[] translator)
     	{
     		// Every slot is first set to -1; IndexOf also yields -1 for a missing name. For a
     		// header "id\tshown_in_ui" the slots become 0,-1,-1,1,-1,-1 and the method returns 2.
     		// The translator array needs at least six slots.
     		List<string> fields = new List<string>(campos.Trim().Split('\t'));
     		for(int j=0;j<translator.Length; j++)
     		{
     			translator[j]=-1;
     		}
     		
     		int i=0;
			translator[i] = fields.IndexOf("id"); i++;
			translator[i] = fields.IndexOf("is_bonus_in_percentage"); i++;
			translator[i] = fields.IndexOf("bonus_name_key"); i++;
			translator[i] = fields.IndexOf("shown_in_ui"); i++;
			translator[i] = fields.IndexOf("positive_bonus"); i++;
			translator[i] = fields.IndexOf("bonus_advice"); i++;
			return fields.Count;
     	}
     	
		public  override string FormatData()
		{
			// Fields are written in column order, each followed by a tab, the last one included.
			// Null strings are written empty and newlines are escaped as a literal \n, so every
			// record stays on one line.
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);
			sb.Append('\t');
			sb.Append(_is_bonus_in_percentage);
			sb.Append('\t');
			if(_bonus_name_key!=null)
				sb.Append(_bonus_name_key.Replace("\n","\\n"));
			sb.Append('\t');
			sb.Append(_shown_in_ui);
			sb.Append('\t');
            sb.Append(_positive_bonus);
            sb.Append('\t');
            if (_bonus_advice != null)
				sb.Append(_bonus_advice.Replace("\n","\\n"));
			sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			// Uses the same order and trailing tab as FormatData, so the header and data rows line
			// up.
			StringBuilder sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("is_bonus_in_percentage");
			sb.Append('\t');
			sb.Append("bonus_name_key");
			sb.Append('\t');
			sb.Append("shown_in_ui");
			sb.Append('\t');
            sb.Append("positive_bonus");
            sb.Append('\t');
            sb.Append("bonus_advice");
			sb.Append('\t');
			return sb.ToString();
		}


		/////////////// CUSTOM CODE ////////////////

		private List<HomeSetupGameBalance> modifLevels = new List<HomeSetupGameBalance>();
		/// <summary>
		/// Item types named in the first level row's target; the disorder penalty counts only items
		/// of these types.
		/// </summary>
		private List<InventoryItemType> validItemsType = new List<InventoryItemType>();

		public bool isBonusActive()
        {
			return isActive;
        }

		public void ClearModifLevels()
        {
			// Clears validItemsType too, since Init adds to that list rather than replacing it.
			for (int i = 0; i < modifLevels.Count; i++)
            {
				modifLevels[i] = null;
            }
			modifLevels.Clear();
			validItemsType.Clear();
        }

		public void Init(SetupBonusID _bonusID, Room _room)
		{
			
			room = _room;
			bonusID = _bonusID;
			// Init expects a row for bonusID in the HomeSetupBonuses table and at least one level
			// row, because modifLevels[0] is read below.
			modificationData = ManagerSingleton<DataManager>.get.db.HomeSetupBonuses.GetByID(bonusID);
			isBonusInPercentage = modificationData.is_bonus_in_percentage;
			bonusNameKey = modificationData.bonus_name_key;
			modifLevels = ManagerSingleton<DataManager>.get.db.HomeSetupGameBalance.FillByBonus_Id(bonusID);
			hasToShowInUI = modificationData.shown_in_ui;
			adviceKey = modificationData.bonus_advice;
			isPositiveBonus = modificationData.positive_bonus;

            // target is a comma-separated list of enum names; each name that Enum.TryParse accepts
            // is added, and names it rejects are skipped.
            if (modifLevels[0] != null && !String.IsNullOrEmpty(modifLevels[0].target))
            {
                string[] _itemsTypes = modifLevels[0].target.Split(',');
                foreach (string itemType in _itemsTypes)
                {
                    InventoryItemType _type = InventoryItemType.None;
                    if (System.Enum.TryParse(itemType, out _type))
                    {
                        validItemsType.Add(_type);
                    }
                }
            }
		}

		public Room GetRoom()
		{
			return room;
		}



		public float GetModificationValue(List<ItemData> items, bool UpdateBonusValues, List<Inventory> invList = null, Inventory currItem = null)
		{
			// invList is read only by the Disorder and Spacing branches, and currItem only by
			// Disorder; SetupBonusID.None and unknown ids yield 0.
			switch (bonusID)
			{
				case SetupBonusID.None:
					return 0;
				case SetupBonusID.Collection:
					return GetSameCollectionBonusValue(items, UpdateBonusValues);
				case SetupBonusID.DecoratedWalls:
					return GetDecoratedWallsBonusValue(items, UpdateBonusValues);
				case SetupBonusID.Disorder:
					return GetObjectsOnTheFloorPenaltyValue(items, UpdateBonusValues, invList, currItem);
				case SetupBonusID.Spacing:
					return GetSpacingPentaltyValue(items, UpdateBonusValues, invList);
				case SetupBonusID.NoLight:
					return GetNoLightPenaltyValue(items, UpdateBonusValues);
				case SetupBonusID.DiffCollection:
					return GetDiffCollectionPenaltyValue(items, UpdateBonusValues);
                default:
					return 0;
			}
		}

        public bool IsItemAffectedByBonus(ItemData item, List<ItemData> items, Inventory inv)
        {
			// Bonuses whose row has shown_in_ui false never mark items; Spacing and NoLight never
			// mark items either.
			if (!hasToShowInUI)
				return false;

            switch (bonusID)
            {
                case SetupBonusID.None:
                    return false;
                case SetupBonusID.Collection:
                    return IsItemAffectedBySameCollectionBonus(item, items);
                case SetupBonusID.DecoratedWalls:
                    return isItemAffectedByDecoratedWallsBonus(item, items);
                case SetupBonusID.Disorder:
                    return IsItemAffectedByObjectsOnTheFloorPenalty(item, items, inv);
                case SetupBonusID.Spacing:
                    return false;
                case SetupBonusID.NoLight:
                    return false;
                case SetupBonusID.DiffCollection:
                    return IsItemAffectedByDiffcolectionPenalty(item, items);
                default:
                    return false;
            }
        }


		private float GetModifValue(float valueToEvaluate, bool saveValue)
		{
			bool hasFound = false;
			float value = 0;
				
			// Every level is checked, so when ranges overlap the last matching level in list order
			// wins.
			for (int i = 0; i < modifLevels.Count; ++i)
			{
				var mod = modifLevels[i];
				int min = mod.min_amount;
				int max = mod.max_amount;

				// A max_amount of -1 means no upper bound. With levels [0..2 gives 0] and [3..-1
				// gives 5], a measure of 4 yields 5. Bounds are inclusive integers, so 2.5 matches
				// neither [0..2] nor [3..5] and yields 0.
				max = max == -1 ? int.MaxValue : max;

				if (valueToEvaluate >= min && valueToEvaluate <= max)
				{
					value = mod.bonus_value;
					hasFound = true;
				}
			}

			if (saveValue)
			{
				isActive = hasFound;
				// A zero result keeps the previous non-zero modifier, which the "isActive &&
				// currentModifier != 0" checks below rely on.
				if (value != 0)
					currentModifier = value;

				lastValue = valueToEvaluate;
			}

			return value;
		}


		// Get Bonus collection
		private float GetSameCollectionBonusValue(List<ItemData> items, bool UpdateBonusValues)
		{
			// The measure is the largest number of distinct items in one collection, skipping
			// collections that IsCollectionNone reports. For example, 3 distinct items in one
			// collection and 2 in another give 3.
			List<ItemData> uniqueItems = GetUniqueItemsInList(items);
			int maxAmountOfItemsInOneCollection = 0;
			foreach (ItemCollection col in Enum.GetValues(typeof(ItemCollection)))
			{
				if (!ManagerSingleton<DataManager>.get.homeSetupManager.IsCollectionNone(col))
				{
					List<ItemData> itemsFiltered = uniqueItems.FindAll(x => x.collection == col);
					if (itemsFiltered.Count > maxAmountOfItemsInOneCollection)
					{
						maxAmountOfItemsInOneCollection = itemsFiltered.Count;
					}
				}
			}

			return GetModifValue(maxAmountOfItemsInOneCollection, UpdateBonusValues);
		}

		private bool IsItemAffectedBySameCollectionBonus(ItemData item, List<ItemData> items)
        {
			List<ItemData> uniqueItems = GetUniqueItemsInList(items);
			int maxAmountOfItemsInOneCollection = 0;
			// Because the comparison is strictly greater, a tie goes to the collection met first
			// in enum order.
			ItemCollection collectionsThatMakesBonus = ItemCollection.None;
			List<ItemCollection> collectionsAchievedBonus = new List<ItemCollection>();
			foreach (ItemCollection col in Enum.GetValues(typeof(ItemCollection)))
			{
				if (!ManagerSingleton<DataManager>.get.homeSetupManager.IsCollectionNone(col))
				{
					List<ItemData> itemsFiltered = uniqueItems.FindAll(x => x.collection == col);
					if (itemsFiltered.Count > maxAmountOfItemsInOneCollection)
					{
						maxAmountOfItemsInOneCollection = itemsFiltered.Count;
						collectionsThatMakesBonus = col;
					}

					if (itemsFiltered.Count >= ManagerSingleton<DataManager>.get.db.GameBalance.numberofItemsToGetCollectionBonus.value && !collectionsAchievedBonus.Contains(col))
                    {
						collectionsAchievedBonus.Add(col);
					}
				}

			}

			// The item counts when the largest collection reaches a level (or a non-zero bonus is
			// already stored) and the item belongs to that same collection.
			return (GetModifValue(maxAmountOfItemsInOneCollection, false) != 0 || (isActive && currentModifier != 0)) && !ManagerSingleton<DataManager>.get.homeSetupManager.IsCollectionNone(item.collection) && item.collection == collectionsThatMakesBonus;
        }



		// Get Bonus decorated walls
		private float GetDecoratedWallsBonusValue(List<ItemData> items, bool UpdateBonusValues)
		{
			// Counts every wall item in the list, duplicates included, unlike the collection
			// measures, which use unique items.
			int wallItemCounter = 0;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].is_wall_item)
				{
					wallItemCounter++;
				}
			}

			return GetModifValue(wallItemCounter, UpdateBonusValues);
		}

		private bool isItemAffectedByDecoratedWallsBonus(ItemData item, List<ItemData> items)
        {
			int wallItemCounter = 0;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].is_wall_item)
				{
					wallItemCounter++;
				}
			}

			// Only wall items are marked, and only while the count reaches a level or a non-zero
			// bonus is already stored.
			return ((GetModifValue(wallItemCounter, false) != 0 || (isActive && currentModifier != 0)) && item.is_wall_item);
        }


		// Get Penalty disorder
        private float GetObjectsOnTheFloorPenaltyValue(List<ItemData> itemDatas, bool UpdateBonusValues, List<Inventory> invList, Inventory currItem)
        {

            // Counts decorations of a type in validItemsType that have no table under them.
            // Entries sharing currItem's id_item are dropped first, so the count is taken without
            // the item being handled. invList must not be null.
            int objecstOntheFloor = 0;

			if (currItem != null)
            {
                invList = invList.FindAll(x => x.id_item != currItem.id_item);
            }

            for (int i = 0; i < invList.Count; i++)
            {
                if (invList[i] != null)
                {
                    // The inventory entry is matched to its item data by comparing the ItemID text
                    // with id_item.
                    ItemData itemData = itemDatas.Find(x => x.ItemID.ToString() == invList[i].id_item);
                    if (itemData != null && itemData.is_decoration && validItemsType.Contains(itemData.type) && !HouseEditor.Instance.isATableInPosition(invList[i].x, invList[i].y, itemData.width, itemData.height))
                    {
                        objecstOntheFloor++;
                    }
                }
            }

            return GetModifValue(objecstOntheFloor, UpdateBonusValues);
        }

        private bool IsItemAffectedByObjectsOnTheFloorPenalty(ItemData item, List<ItemData> items, Inventory inv)
        {

			bool isItemInCorrectPlace = false;

			// Only decorations of a type in validItemsType can be marked. Placement is judged at
			// the editor marker position, where the item is being put.
			if (item.is_decoration)
            {
				if (validItemsType.Contains(item.type))
                {
					isItemInCorrectPlace = HouseEditor.Instance.isATableInPosition(HouseEditor.Instance.MarkerPosition.x, HouseEditor.Instance.MarkerPosition.y, item.width, item.height);
				}
				else
                {
					return false;
				}
            }
			else
            {
				return false;
            } 
			
			// Check if the item previous to move it was already in correct place, or if not, check if it moves hte counter of this bonus
			if (!isItemInCorrectPlace)
            {
				// An item off a table is marked when one more misplaced item, lastValue + 1, would
				// land in a level with a non-zero value. For example, lastValue 1 and a non-zero
				// level [2..-1] give true.
				return !(GetModifValue(lastValue + 1f, false) == 0);
            }

			// Reached only when the item sits on a table, so this returns false.
			return !isItemInCorrectPlace;
        }





		// Get Penalty Spacing
		private float GetSpacingPentaltyValue(List<ItemData> items, bool UpdateBonusValues, List<Inventory> invList)
		{
			// The measure is the occupied share of the room as a percentage. Carpets, walls,
			// floors, wall items, items without an inventory entry and decorations standing on
			// tables are left out. For example, a 10x8 room holding 2x2 and 3x4 pieces gives 16 /
			// 80 = 0.2, and 20 is evaluated.
			RectInt roomSize = HouseEditor.Instance.GetRoomArea(room);
			float roomTotalArea = roomSize.width * roomSize.height;



			float occupiedArea = 0;
			for (int i = 0; i < items.Count; i++)
			{
				ItemData itemData = items[i];
				Inventory myInv = invList.Find(x => x.id_item == itemData.ItemID.ToString());
				if (myInv != null && itemData != null && itemData.sub_type != FurnitureItemType.Carpet && itemData.sub_type != FurnitureItemType.Wall
					&& itemData.sub_type != FurnitureItemType.Floor && !itemData.is_wall_item)
                {
					if (itemData.is_decoration)
                    {
						if (!HouseEditor.Instance.isATableInPosition(myInv.x, myInv.y, itemData.width, itemData.height))
						{
							occupiedArea += (itemData.width * itemData.height);
						}
					}
					else
                    {
						occupiedArea += (itemData.width * itemData.height);
					}
				}

			}

			// A room area of zero makes this float division infinite or NaN, which matches no
			// range, so the result is 0.
			float percentage = occupiedArea / roomTotalArea;

			Debug.Log("<color=green> Room " + room + " Percentage Ocuppied = " + percentage * 100f + "</color>");

			return GetModifValue(percentage * 100f, UpdateBonusValues);
		}

		// Get Penalty Nolight
		private float GetNoLightPenaltyValue(List<ItemData> items, bool UpdateBonusValues)
		{
			// Counts every Illumination item, duplicates included.
			int lightCounter = 0;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i].sub_type == FurnitureItemType.Illumination)
				{
					lightCounter++;
				}
			}

			return GetModifValue(lightCounter, UpdateBonusValues);
		}

		// Get Penalty Different collections
		private float GetDiffCollectionPenaltyValue(List<ItemData> items, bool UpdateBonusValues)
		{
			// The measure is how many collections hold at least 3 distinct items. Collections with
			// 3, 4 and 2 items give 2. The threshold of 3 is fixed here, not read from
			// GameBalance.
			int collectionistCollCounter = 0;

			List<ItemData> uniqueItems = GetUniqueItemsInList(items);
			Dictionary<ItemCollection, int> collectionsCounter = new Dictionary<ItemCollection, int>();

			for (int i = 0; i < uniqueItems.Count; i++)
			{
				ItemCollection itemColl = uniqueItems[i].collection;
				if (!ManagerSingleton<DataManager>.get.homeSetupManager.IsCollectionNone(itemColl))
				{
					if (!collectionsCounter.ContainsKey(itemColl))
					{
						collectionsCounter.Add(itemColl, 1);
					}
					else
					{
						collectionsCounter[itemColl] += 1;
					}
				}
			}

			foreach (KeyValuePair<ItemCollection, int> col in collectionsCounter)
			{
				if (col.Value >= 3)
				{
					collectionistCollCounter++;
				}
			}

			return GetModifValue(collectionistCollCounter, UpdateBonusValues);
		}

		private bool IsItemAffectedByDiffcolectionPenalty(ItemData item, List<ItemData> items)
        {
			// Repeats the count from GetDiffCollectionPenaltyValue, then marks the item only if
			// its own collection has at least 3 distinct items.
			int collectionistCollCounter = 0;

			List<ItemData> uniqueItems = GetUniqueItemsInList(items);
			Dictionary<ItemCollection, int> collectionsCounter = new Dictionary<ItemCollection, int>();

			for (int i = 0; i < uniqueItems.Count; i++)
			{
				ItemCollection itemColl = uniqueItems[i].collection;
				if (!ManagerSingleton<DataManager>.get.homeSetupManager.IsCollectionNone(itemColl))
				{
					if (!collectionsCounter.ContainsKey(itemColl))
					{
						collectionsCounter.Add(itemColl, 1);
					}
					else
					{
						collectionsCounter[itemColl] += 1;
					}
				}
			}

			foreach (KeyValuePair<ItemCollection, int> col in collectionsCounter)
			{
				if (col.Value >= 3)
				{
					collectionistCollCounter++;
				}
			}

			int itemCollectionCount;
			return (GetModifValue(collectionistCollCounter, false) != 0 || (isActive && currentModifier != 0)) && !ManagerSingleton<DataManager>.get.homeSetupManager.IsCollectionNone(item.collection) && collectionsCounter.TryGetValue(item.collection, out itemCollectionCount) && itemCollectionCount >= 3;
        }


		private List<ItemData> GetUniqueItemsInList(List<ItemData> items)
        {
			// Keeps the first item for each ItemID text and preserves the list order.
			List<ItemData> itemResult = new List<ItemData>();
			List<string> idsSaved = new List<string>();

			for (int i = 0; i < items.Count; i++)
            {
				if (!idsSaved.Contains(items[i].ItemID.ToString()))
                {
					itemResult.Add(items[i]);
					idsSaved.Add(items[i].ItemID.ToString());
				}
            }
			return itemResult;
        }

    }
}
