/*
 * Keeps ItemDiscounts rows in memory keyed by id, loads them from tab-separated lines, and answers
 * price questions from them. Loading runs FillTranslator on the header, then AddParseData for each
 * line. Save and Delete change the dictionary and drop the cached dataList, which Fill rebuilds on
 * demand for the predicate queries. Each price lookup first deletes rows whose end_date is before
 * the floored current time from TimeManager. It then takes the largest matching discount as a
 * percentage and applies a badge discount as a fraction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB {
	public class ItemDiscountsDAO: DAOTable<ItemDiscounts> {
		private DAO db;
		/// <summary>
		/// Primary store keyed by id; saving a row whose id is already present replaces the earlier
		/// row.
		/// </summary>
		private Dictionary<int,ItemDiscounts> data;
		public ItemDiscountsDAO(DAO _db) {
			db = _db;
			data = new Dictionary<int,ItemDiscounts>();
			dataList = null;
			Init();
		}
		protected override void Init()
		{
			tableName = "ItemDiscounts";
			isReadOnly = false;
		}
		public override int FillTranslator(string campos, int[] translator)
		{
			var o = new ItemDiscounts();
			return o.FillTranslator(campos, translator);
		}
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			var o = new ItemDiscounts();
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			// Rows are keyed by their parsed id, so a repeated id in the input keeps the later
			// line. The highest id seen raises au, so later saves number past it.
			data[o.id] = o;
			if(o.id > au) {
				au = o.id;
			}
		}

		public override List<ItemDiscounts> GetListData()
		{
			return data.Values.ToList();
		}
		public override string GetColumnNamesFormat()
		{
			return new ItemDiscounts().GetColumnNames();
		}
		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}
		public override void FinishLoad ()
		{
		}
		private void AutoIncrement(ItemDiscounts o) {
			au = o.AutoIncrement(au);
		}
		/// <summary>
		/// With autoinc, a row without an id gets one; with autoinc false, an id of 0 is stored
		/// under key 0. dataList is cleared so the next Fill sees the change.
		/// </summary>
		public virtual void Save(ItemDiscounts o, bool autoinc = true) {
			if(isReadOnly) {
				throw new System.ArgumentException ("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			if(autoinc) {
				AutoIncrement(o);
			}
			data[o.id] = o;
			dataList = null;
		}
		public virtual bool Delete(ItemDiscounts o) {
			if(isReadOnly) {
				throw new System.ArgumentException ("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			// Returns false and changes nothing when no row has that id.
			if(data.ContainsKey(o.id)) {
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}
		//byPK
		public ItemDiscounts GetByID(int _pk)
		{
			ItemDiscounts o = null;
			data.TryGetValue(_pk, out o);
			return o;
		}
		
		/// <summary>
		/// Rebuilds the cached list from the dictionary only after it was cleared. Callers
		/// receiving this list share it with later queries until the next Save, Delete or Clean.
		/// </summary>
		public List<ItemDiscounts> Fill() {
			if(dataList == null) {
				dataList = data.Values.ToList();
			}
			return dataList;
		}
		public List<int> GetIdsList(Predicate<ItemDiscounts> pred) {
			var ids = new List<int>();
			Fill();
			List<ItemDiscounts> fData = null;
			if(pred == null) {
				fData = dataList;
			} else {
				fData = dataList.FindAll(pred);
			}
			foreach (ItemDiscounts o in fData) {
				ids.Add(o.id);
			}
			return ids;
		}
		public ItemDiscounts GetData(Predicate<ItemDiscounts> pred, Comparison<ItemDiscounts> comp = null, bool isShuffle = false) {
			var l = FillData(pred, comp, 1, isShuffle);
			if(l.Count > 0) {
				return l[0];
			}
			return null;
		}
		public List<ItemDiscounts> FillData(Predicate<ItemDiscounts> pred, Comparison<ItemDiscounts> comp = null, int limit = -1, bool isShuffle = false)
		{
			var l = new List<ItemDiscounts>();
			if(pred != null) {
			Fill();
				// Fast path: a single unsorted, unshuffled result needs only the first match, so
				// Find stops early instead of collecting every match.
				if(limit == 1 && !isShuffle && comp == null) {
					ItemDiscounts o = dataList.Find(pred);
					if(o != null) {
						l.Add(o);
					}
				} else {
					l.AddRange(dataList.FindAll(pred));
				}
			} else {
				l.AddRange(Fill());
			}
			// Shuffling takes precedence: when isShuffle is set, comp is ignored.
			if(isShuffle) {
				l.Shuffle();
			} else if(comp != null) {
				l.Sort(comp);
			}
			// A limit of 0 or below means no limit; for example, limit 3 on 5 matches removes the
			// last 2 after sorting or shuffling.
			if(limit > 0 && limit < l.Count) {
				l.RemoveRange(limit, l.Count - limit);
			}
			return l;
		}
		/// <summary>
		/// Matching rows are changed in place through the delegate and are not saved again; a null
		/// delegate does nothing.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<ItemDiscounts> pred) {
			Fill();
			List<ItemDiscounts> fData = null;
			if(pred == null) {
				fData = dataList;
			} else {
				fData = dataList.FindAll(pred);
			}
			if(_updateFunc != null) {
				foreach(ItemDiscounts o in fData) {
					_updateFunc(o);
				}
			}
		}
		public void DeleteData(Predicate<ItemDiscounts> pred) {
			Fill();
			List<ItemDiscounts> fData = null;
			if(pred == null) {
				fData = dataList;
			} else {
				fData = dataList.FindAll(pred);
			}
			// Delete clears dataList, but fData still refers to the list taken before the loop, so
			// every matched row is visited.
			foreach(ItemDiscounts o in fData) {
				Delete (o);
			}
		}
		public delegate void UpdateFunction(ItemDiscounts obj);
		/// <summary>
		/// Scans the whole dictionary and returns the first match met, or null. Comparisons are
		/// exact, including the float comparison in GetByDiscount.
		/// </summary>
		public ItemDiscounts GetByItem_Id(string _item_id)
		{
			foreach (var it in data) {
				if(it.Value.item_id == _item_id) {
					return it.Value;
				}
			}
			return null;
		}
		public ItemDiscounts GetByItem_Type(InventoryItemType _item_type)
		{
			foreach (var it in data) {
				if(it.Value.item_type == _item_type) {
					return it.Value;
				}
			}
			return null;
		}
		public ItemDiscounts GetByDiscount(float _discount)
		{
			foreach (var it in data) {
				if(it.Value.discount == _discount) {
					return it.Value;
				}
			}
			return null;
		}
		public ItemDiscounts GetByEnd_Date(int _end_date)
		{
			foreach (var it in data) {
				if(it.Value.end_date == _end_date) {
					return it.Value;
				}
			}
			return null;
		}
		//last
		public ItemDiscounts GetLastByItem_Id(string _item_id)
		{
			// Keeps overwriting o, so the result is the last match in enumeration order, or null
			// when none match.
			ItemDiscounts o = null;
			foreach (var it in data) {
				if(it.Value.item_id == _item_id) {
					o = it.Value;
				}
			}
			return o;
		}
		public ItemDiscounts GetLastByItem_Type(InventoryItemType _item_type)
		{
			ItemDiscounts o = null;
			foreach (var it in data) {
				if(it.Value.item_type == _item_type) {
					o = it.Value;
				}
			}
			return o;
		}
		public ItemDiscounts GetLastByDiscount(float _discount)
		{
			ItemDiscounts o = null;
			foreach (var it in data) {
				if(it.Value.discount == _discount) {
					o = it.Value;
				}
			}
			return o;
		}
		public ItemDiscounts GetLastByEnd_Date(int _end_date)
		{
			ItemDiscounts o = null;
			foreach (var it in data) {
				if(it.Value.end_date == _end_date) {
					o = it.Value;
				}
			}
			return o;
		}
		//by Fill
		public List<ItemDiscounts> FillByItem_Id(string _item_id)
		{
			// Collects every match into a new list, which is empty rather than null when nothing
			// matches.
			List<ItemDiscounts> l = new List<ItemDiscounts>();
			foreach (var it in data) {
				if(it.Value.item_id == _item_id) {
					l.Add(it.Value);
				}
			}
			return l;
		}
		public List<ItemDiscounts> FillByItem_Type(InventoryItemType _item_type)
		{
			List<ItemDiscounts> l = new List<ItemDiscounts>();
			foreach (var it in data) {
				if(it.Value.item_type == _item_type) {
					l.Add(it.Value);
				}
			}
			return l;
		}
		public List<ItemDiscounts> FillByDiscount(float _discount)
		{
			List<ItemDiscounts> l = new List<ItemDiscounts>();
			foreach (var it in data) {
				if(it.Value.discount == _discount) {
					l.Add(it.Value);
				}
			}
			return l;
		}
		public List<ItemDiscounts> FillByEnd_Date(int _end_date)
		{
			List<ItemDiscounts> l = new List<ItemDiscounts>();
			foreach (var it in data) {
				if(it.Value.end_date == _end_date) {
					l.Add(it.Value);
				}
			}
			return l;
		}

        /// <summary>
        /// Only item_id is set, so item_type stays at the enum's default value. Save assigns a
        /// fresh id because the new row's id is 0.
        /// </summary>
        public void CreateSpecificItemDiscount(ItemID itemId, float discount, int expireDate)
        {
            var p = new ItemDiscounts
                {
                    item_id = itemId.LocaleKey, 
                    discount = discount,
                    end_date = expireDate
                };
            
            Save(p);
        }

        /// <summary>
        /// item_id stays null here, so this row matches lookups only through item_type.
        /// </summary>
        public void CreateItemTypeDiscount(InventoryItemType type, float discount, int expireDate)
        {
            var p = new ItemDiscounts
                {
                    item_type = type,
                    discount = discount,
                    end_date = expireDate
                };
            
            Save(p);
        }
        
        public void DeleteExpiredDiscounts()
        {
            // The cutoff is the current time floored to an int, so a row whose end_date equals
            // that whole number survives this pass.
            DeleteData(x => x.end_date < Mathf.FloorToInt(ManagerSingleton<TimeManager>.get.Time.Value));
        }
        /// <summary>
        /// Example: a price of 250 with a 15 percent row takes off floor(37.5) = 37, giving 213. A
        /// badge discount of 0.1 then returns 213 * 0.9 = 191.7. Only the percentage part is
        /// rounded, and it is rounded down.
        /// </summary>
        public float CalculateItemDiscount(float itemPrice, Item item)
        {
	        var price = itemPrice - Mathf.FloorToInt(itemPrice * (GetItemDiscount(item) * .01f));

	        var badgeDiscount = ManagerSingleton<DataManager>.get.db.Badges.GetBadgeDiscount(item.badgeBonus);
	        return price * (1 - badgeDiscount);
        }

		public float CalculateItemDiscount(float itemPrice, string itemId, InventoryItemType type, BadgeType badgeType)
		{
			var price = itemPrice - Mathf.FloorToInt(itemPrice * (GetItemDiscount(itemId, type) * .01f));
			var badgeDiscount = ManagerSingleton<DataManager>.get.db.Badges.GetBadgeDiscount(badgeType);
			return price * (1 - badgeDiscount);
		}
		
		private float GetItemDiscount(string itemId, InventoryItemType type)
		{
			DeleteExpiredDiscounts();
			// A row counts if it names this item type or this item's locale key. The string id is
			// wrapped in ItemID so it is compared in the same key form that
			// CreateSpecificItemDiscount stores.
			var discountList = FillData(x => x.item_type == type || x.item_id == new ItemID(itemId).LocaleKey);
			return GetBiggestDiscount(discountList);
		}

        private float GetItemDiscount(Item item)
        {
	        DeleteExpiredDiscounts();
            var discountList = FillData(x => x.item_type == item.itemType || x.item_id == item.id.LocaleKey);
            return GetBiggestDiscount(discountList);
        }
        
        public float GetItemTypeDiscount(InventoryItemType type)
        {
	        DeleteExpiredDiscounts();
            var discountList = FillData(x => x.item_type == type);
            return GetBiggestDiscount(discountList);
        }

        /// <summary>
        /// Starts from 0, so an empty list yields 0 and rows with a zero or negative discount never
        /// win. Discounts are not added together; only the largest applies.
        /// </summary>
        private float GetBiggestDiscount(List<ItemDiscounts> discountList)
        {
            float biggestDiscount = 0;
            for (int i = 0; i < discountList.Count; i++)
            {
                if (discountList[i].discount > biggestDiscount)
                {
                    biggestDiscount = discountList[i].discount;
                }
            }
            return biggestDiscount;
        }
		
	}
}
