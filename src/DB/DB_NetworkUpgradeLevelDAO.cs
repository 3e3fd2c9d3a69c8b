/*
 * Keeps the network upgrade level table in memory, keyed by id, and answers lookups over it.
 * FillTranslator maps the header line to field positions, then AddParseData turns each row into a
 * NetworkUpgradeLevel in the data dictionary while au tracks the highest id seen. Fill copies the
 * dictionary values into the cached dataList on demand; the predicate queries search that list,
 * and Save, Delete and Clean reset it to null so it is rebuilt. The field lookups scan the
 * dictionary directly: GetBy returns the first match, GetLastBy the last and FillBy all of them.
 * Init marks the table read-only, so Save and Delete throw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using DB;

namespace DB {
    public partial class NetworkUpgradeLevelDAO : DAOTable<NetworkUpgradeLevel>
    {
        private DAO db;
		/// <summary>
		/// Rows keyed by id; a later row whose id is already present replaces the earlier one.
		/// </summary>
		private Dictionary<int, NetworkUpgradeLevel> data;

        public NetworkUpgradeLevelDAO(DAO _db) {
            this.db = _db;

            this.data = new Dictionary<int, NetworkUpgradeLevel>();
            // Cache built on demand by Fill; null means it must be rebuilt from data before use.
            this.dataList = null;
            // Init runs last and makes the table read-only, so from here on Save, Delete, and
            // DeleteData with any match throw.
            Init();
        }

        protected override void Init() {
            tableName = "NetworkUpgradeLevel";
            isReadOnly = true;
        }

        /// <summary>
        /// Hands the header mapping to a blank NetworkUpgradeLevel, so the column layout is defined
        /// by the row type.
        /// </summary>
        override public int FillTranslator(string campos, int[] translator) {
            return new NetworkUpgradeLevel().FillTranslator(campos, translator);
        }

        override public void AddParseData(string lineData, int[] translator, int numberOfFields) {
            NetworkUpgradeLevel lineParse = new NetworkUpgradeLevel();
            if (!lineParse.ParseData(lineData, translator, numberOfFields)) return;
            // Duplicate ids overwrite the earlier row; au only grows, e.g. rows with ids 3, 9, 5
            // leave it at 9 if it started lower.
            data[lineParse.id] = lineParse;
            if (lineParse.id > au) au = lineParse.id;
        }

        /// <summary>
        /// Builds a fresh list on every call, unlike Fill, which hands back the shared cached list.
        /// </summary>
        override public List<NetworkUpgradeLevel> GetListData() {
            return data.Values.ToList();
        }

        override public string GetColumnNamesFormat() {
            return new NetworkUpgradeLevel().GetColumnNames();
        }

        /// <summary>
        /// Both are cleared together so a following Fill cannot return rows from before the clean.
        /// </summary>
        override public void Clean() {
            data.Clear();
            dataList = null;
        }

        override public void FinishLoad() {
			
        }

		/// <summary>
		/// The row decides its own id from au and returns the new counter value, which replaces au.
		/// </summary>
		private void AutoIncrement(NetworkUpgradeLevel o) {
			au=o.AutoIncrement(au);
		}

        /// <summary>
        /// With autoinc false the row is stored under whatever id it already has.
        /// </summary>
        virtual public void Save (NetworkUpgradeLevel o, bool autoinc=true) {
            if (isReadOnly)
                throw new System.ArgumentException ("no puedes cambiar el valor de una tabla estatica", "estatica");

			if (autoinc)
				AutoIncrement(o);
			
			// Clearing the cache makes the next Fill include the saved row.
			data[o.id]=o;
			this.dataList = null;
        }
			
		virtual public bool Delete (NetworkUpgradeLevel o) {
            if (isReadOnly)
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if (data.ContainsKey(o.id)) {
				data.Remove(o.id);
				this.dataList = null;
				return true;
			} else
				return false;
		}

		/// <summary>
		/// Returns null when no row has that id, since TryGetValue leaves result at its default.
		/// </summary>
		public NetworkUpgradeLevel GetByID (int _pk) {
			NetworkUpgradeLevel result = null;
			data.TryGetValue (_pk, out result);
			return result;
		}

		/// <summary>
		/// Returns the shared cached list, not a copy: changes made to it show in later queries
		/// until Save, Delete or Clean resets it.
		/// </summary>
		public List<NetworkUpgradeLevel> Fill() {
            if (dataList == null) {
                dataList = data.Values.ToList();
            }

            return dataList;
        }

        /// <summary>
        /// A null predicate returns every id, in the order of the cached list.
        /// </summary>
        public List<int> GetIdsList(System.Predicate<NetworkUpgradeLevel> pred) {
            List<int> result = new List<int>();

            Fill();
			List<NetworkUpgradeLevel> list = null;

			if (pred == null)
				list = dataList;
			else
				list = dataList.FindAll (pred);

            foreach (var item in list) {
                result.Add(item.id);
            }

            return result;
        }

        /// <summary>
        /// Returns element 0 of FillData, or null when nothing matches; with a comparer it is the
        /// first row under that ordering.
        /// </summary>
        public NetworkUpgradeLevel GetData(System.Predicate<NetworkUpgradeLevel> pred, System.Comparison<NetworkUpgradeLevel> comp = null, bool isShuffle = false) {
            var list = FillData(pred, comp, 1, isShuffle);
            if (list.Count > 0)
                return list[0];

            return null;
        }
        /// <summary>
        /// With limit 1, no comparer and no shuffle, List.Find stops at the first match; otherwise
        /// all matches are gathered, then shuffled or sorted (shuffle wins when both are given),
        /// then cut to the limit.
        /// </summary>
        public List<NetworkUpgradeLevel> FillData(System.Predicate<NetworkUpgradeLevel> pred, System.Comparison<NetworkUpgradeLevel> comp = null, int limit = -1, bool isShuffle = false) {
            List<NetworkUpgradeLevel> result = new List<NetworkUpgradeLevel>();
			if (pred != null) {
				Fill();
                if (limit == 1 && !isShuffle && comp == null) {
                    var item = dataList.Find(pred);
                    if (item != null)
                        result.Add(item);
                } else {
                    result.AddRange(dataList.FindAll(pred));;
                }
            } else {
                result.AddRange(Fill());
            }

            if (isShuffle) {
                result.Shuffle();
            }

            else if (comp != null) {
                result.Sort(comp);
            }

            // Only limits above 0 truncate: 10 matches with limit 3 remove 7 items from index 3
            // and keep 3; -1 and 0 keep everything.
            if (limit > 0 && limit < result.Count) {
                result.RemoveRange(limit, result.Count - limit);
            }

            return result;
        }

        /// <summary>
        /// Applies the delegate to the stored objects themselves, so its changes show in data and
        /// in every later lookup; a null delegate does nothing.
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, System.Predicate<NetworkUpgradeLevel> pred) {
            Fill();

            List<NetworkUpgradeLevel> list = null;

            if (pred == null)
                list = dataList;
            else
                list = dataList.FindAll(pred);

            if (_updateFunc != null) {
                foreach (var item in list) {
                    _updateFunc(item);
                }
            }
        }

        /// <summary>
        /// list holds its own reference, so Delete nulling dataList does not disturb the loop;
        /// while the table is read-only the first match makes Delete throw and no row is removed.
        /// </summary>
        public void DeleteData(System.Predicate<NetworkUpgradeLevel> pred) {
            Fill();

            List<NetworkUpgradeLevel> list = null;

            if (pred == null)
                list = dataList;
            else
                list = dataList.FindAll(pred);

            foreach (var item in list) {
                Delete(item);
            }
        }

        /// <summary>
        /// Scans the dictionary, so the first match follows its enumeration order, not the lowest
        /// id; null when none match.
        /// </summary>
        public NetworkUpgradeLevel GetByUpgrade_Id(NetworkUpgradeId _upgrade_id) {
            foreach (var item in data)
            {
                if (item.Value.upgrade_id == _upgrade_id)
                    return item.Value;
            }

            return null;
        }

        public NetworkUpgradeLevel GetByLevel_Id(int _level_id) {
            foreach (var item in data)
            {
                if (item.Value.level_id == _level_id)
                    return item.Value;
            }

            return null;
        }

        public NetworkUpgradeLevel GetByRoom_Level(int _room_level) {
            foreach (var item in data)
            {
                if (item.Value.room_level == _room_level)
                    return item.Value;
            }

            return null;
        }

        public NetworkUpgradeLevel GetByFame_Level(int _fame_level) {
            foreach (var item in data)
            {
                if (item.Value.fame_level == _fame_level)
                    return item.Value;
            }

            return null;
        }

        /// <summary>
        /// Matches by exact float equality.
        /// </summary>
        public NetworkUpgradeLevel GetByCurrency(float _currency) {
            foreach (var item in data)
            {
                if (item.Value.currency == _currency)
                    return item.Value;
            }

            return null;
        }

        public NetworkUpgradeLevel GetByBuilding_Time_In_Days(float _building_time_in_days) {
            foreach (var item in data)
            {
                if (item.Value.building_time_in_days == _building_time_in_days)
                    return item.Value;
            }

            return null;
        }

        /// <summary>
        /// String == compares contents; a null argument matches rows whose location is null.
        /// </summary>
        public NetworkUpgradeLevel GetByLocation(string _location) {
            foreach (var item in data)
            {
                if (item.Value.location == _location)
                    return item.Value;
            }

            return null;
        }

        /// <summary>
        /// Keeps overwriting value, so the last match in enumeration order wins; null when none
        /// match.
        /// </summary>
        public NetworkUpgradeLevel GetLastByUpgrade_Id(NetworkUpgradeId _upgrade_id) {
            NetworkUpgradeLevel value = null;
            foreach (var item in data)
            {
                if (item.Value.upgrade_id == _upgrade_id)
                    value = item.Value;
            }

            return value;
        }

        public NetworkUpgradeLevel GetLastByLevel_Id(int _level_id) {
            NetworkUpgradeLevel value = null;
            foreach (var item in data)
            {
                if (item.Value.level_id == _level_id)
                    value = item.Value;
            }

            return value;
        }

        public NetworkUpgradeLevel GetLastByRoom_Level(int _room_level) {
            NetworkUpgradeLevel value = null;
            foreach (var item in data)
            {
                if (item.Value.room_level == _room_level)
                    value = item.Value;
            }

            return value;
        }

        public NetworkUpgradeLevel GetLastByFame_Level(int _fame_level) {
            NetworkUpgradeLevel value = null;
            foreach (var item in data)
            {
                if (item.Value.fame_level == _fame_level)
                    value = item.Value;
            }

            return value;
        }

        /// <summary>
        /// Matches by exact float equality, as in GetByCurrency.
        /// </summary>
        public NetworkUpgradeLevel GetLastByCurrency(float _currency) {
            NetworkUpgradeLevel value = null;
            foreach (var item in data)
            {
                if (item.Value.currency == _currency)
                    value = item.Value;
            }

            return value;
        }

        public NetworkUpgradeLevel GetLastByBuilding_Time_In_Days(float _building_time_in_days) {
            NetworkUpgradeLevel value = null;
            foreach (var item in data)
            {
                if (item.Value.building_time_in_days == _building_time_in_days)
                    value = item.Value;
            }

            return value;
        }

        public NetworkUpgradeLevel GetLastByLocation(string _location) {
            NetworkUpgradeLevel value = null;
            foreach (var item in data)
            {
                if (item.Value.location == _location)
                    value = item.Value;
            }

            return value;
        }

        /// <summary>
        /// Returns an empty list, never null, when nothing matches.
        /// </summary>
        public List<NetworkUpgradeLevel> FillByUpgrade_Id(NetworkUpgradeId _upgrade_id) {
            List<NetworkUpgradeLevel> result = new List<NetworkUpgradeLevel>();
            foreach (var item in data)
            {
                if (item.Value.upgrade_id == _upgrade_id)
                    result.Add(item.Value);
            }

            return result;
        }

        public List<NetworkUpgradeLevel> FillByLevel_Id(int _level_id) {
            List<NetworkUpgradeLevel> result = new List<NetworkUpgradeLevel>();
            foreach (var item in data)
            {
                if (item.Value.level_id == _level_id)
                    result.Add(item.Value);
            }

            return result;
        }

        public List<NetworkUpgradeLevel> FillByRoom_Level(int _room_level) {
            List<NetworkUpgradeLevel> result = new List<NetworkUpgradeLevel>();
            foreach (var item in data)
            {
                if (item.Value.room_level == _room_level)
                    result.Add(item.Value);
            }

            return result;
        }

        public List<NetworkUpgradeLevel> FillByFame_Level(int _fame_level) {
            List<NetworkUpgradeLevel> result = new List<NetworkUpgradeLevel>();
            foreach (var item in data)
            {
                if (item.Value.fame_level == _fame_level)
                    result.Add(item.Value);
            }

            return result;
        }

        public List<NetworkUpgradeLevel> FillByCurrency(float _currency) {
            List<NetworkUpgradeLevel> result = new List<NetworkUpgradeLevel>();
            foreach (var item in data)
            {
                if (item.Value.currency == _currency)
                    result.Add(item.Value);
            }

            return result;
        }

        public List<NetworkUpgradeLevel> FillByBuilding_Time_In_Days(float _building_time_in_days) {
            List<NetworkUpgradeLevel> result = new List<NetworkUpgradeLevel>();
            foreach (var item in data)
            {
                if (item.Value.building_time_in_days == _building_time_in_days)
                    result.Add(item.Value);
            }

            return result;
        }

        public List<NetworkUpgradeLevel> FillByLocation(string _location) {
            List<NetworkUpgradeLevel> result = new List<NetworkUpgradeLevel>();
            foreach (var item in data)
            {
                if (item.Value.location == _location)
                    result.Add(item.Value);
            }

            return result;
        }
	}
}

namespace DB {
    public partial class NetworkUpgradeLevelDAO : DAOTable<NetworkUpgradeLevel> {
        /// <summary>
        /// Callback type taken by UpdateData, called once for each selected row.
        /// </summary>
        public delegate void UpdateFunction(NetworkUpgradeLevel obj);
    }
}
