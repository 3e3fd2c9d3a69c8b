/*
 * Keeps in-memory tables for network rooms and upgrades, and reads and writes their rows as
 * tab-separated lines. Loading passes the header line through FillTranslator, which maps column
 * names to positions, and then passes each data line through AddParseData, which calls the row's
 * ParseData and stores the row by its id. Each DAO caches a list view in the inherited dataList.
 * Fill builds that list lazily, and Save, Delete and Clean reset it to null.
 * NetworkRoomUnlockedDAO compares each unlock's start and finish building times with the
 * TimeManager clock to tell whether the highest room is pending, under construction or complete,
 * and UpgradeNetwork adds the unlock for the next room level.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using UnityEngine;
using System.Text;

namespace DB
{
    /// <summary>
    /// Table of NetworkRoomUnlocked rows keyed by int id, writable at run time, with time-based
    /// queries on the building state of the highest unlocked room.
    /// </summary>
    public class NetworkRoomUnlockedDAO : DAOTable<NetworkRoomUnlocked>
    {
        private DAO db;
        /// <summary>
        /// Primary store keyed by id; a later row with the same id replaces the earlier one.
        /// </summary>
        private Dictionary<int, NetworkRoomUnlocked> data;
        public NetworkRoomUnlockedDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, NetworkRoomUnlocked>();
            dataList = null;
            // Init runs last, after the dictionary and cache are set, and gives the table its name
            // and writable flag.
            Init();
        }

        protected override void Init()
        {
            tableName = "NetworkRoomUnlocked";
            // False here, so Save and Delete are allowed on this table.
            isReadOnly = false;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            // The column layout is defined on the row type, so a throwaway row builds the
            // translator.
            return new NetworkRoomUnlocked().FillTranslator(campos, translator);
        }

        /// <summary>
        /// A row whose ParseData fails is dropped without error. A stored row also raises au to the
        /// largest id seen, so ids loaded as 3, 7, 5 leave au at 7 for later auto-increment.
        /// </summary>
        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            NetworkRoomUnlocked o = new NetworkRoomUnlocked();
            if (!o.ParseData(lineData, translator, numberOfFields)) return;
            data[o.id] = o;
            if (o.id > au)
                au = o.id;
        }

        public override List<NetworkRoomUnlocked> GetListData()
        {
            // Builds a new list on each call, so callers such as GetMaxNetworkRoomUnlocked can
            // remove items from it without touching the table.
            return data.Values.ToList();
        }

        public override string GetColumnNamesFormat()
        {
            return new NetworkRoomUnlocked().GetColumnNames();
        }

        public override void Clean()
        {
            // Both the store and the cached list are emptied, so the next Fill starts from
            // nothing.
            data.Clear();
            dataList = null;
        }

        public override void FinishLoad()
        {

        }

        private void AutoIncrement(NetworkRoomUnlocked o)
        {
            // The row receives the current counter and returns the new one, which becomes au.
            au = o.AutoIncrement(au);
        }

        /// <summary>
        /// Throws ArgumentException on a read-only table. With autoinc the row first goes through
        /// AutoIncrement, then replaces any stored row with the same id, and the cache is reset so
        /// the next Fill includes it.
        /// </summary>
        public virtual void Save(NetworkRoomUnlocked o, bool autoinc = true)
        {
            if (isReadOnly)
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (autoinc)
                AutoIncrement(o);
            data[o.id] = o;
            dataList = null;
        }

        /// <summary>
        /// Matches by id only, so any object with the same id removes the stored row. Returns false
        /// when no row has that id.
        /// </summary>
        public virtual bool Delete(NetworkRoomUnlocked o)
        {
            if (isReadOnly)
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList = null;
                return true;
            }
            return false;
        }

        public NetworkRoomUnlocked GetByID(int _pk)
        {
            // Stays null when the id is absent, so callers get null rather than an exception.
            NetworkRoomUnlocked value = null;
            data.TryGetValue(_pk, out value);
            return value;
        }

        //  FILTER SECTION

        public List<NetworkRoomUnlocked> Fill()
        {
            // The cache is rebuilt only when null. Callers receive the cached list itself, so
            // changing it changes what later filters see until the next Save, Delete or Clean.
            if (dataList == null)
                dataList = data.Values.ToList();
            return dataList;
        }

        public List<int> GetIdsList(Predicate<NetworkRoomUnlocked> pred)
        {
            List<int> ids = new List<int>();
            Fill();
            List<NetworkRoomUnlocked> toAdd = null;
            // A null predicate returns the ids of every row.
            if (pred == null)
                toAdd = dataList;
            else
                toAdd = dataList.FindAll(pred);
            foreach (NetworkRoomUnlocked o in toAdd)
            {
                ids.Add(o.id);
            }
            return ids;
        }

        public NetworkRoomUnlocked GetData(Predicate<NetworkRoomUnlocked> pred, Comparison<NetworkRoomUnlocked> comp = null, bool isShuffle = false)
        {
            // Asks FillData for at most one row: with comp it is the smallest row under comp, with
            // isShuffle a random match, otherwise the first match.
            List<NetworkRoomUnlocked> list = FillData(pred, comp, 1, isShuffle);
            if (list.Count > 0)
                return list[0];
            return null;
        }

        public List<NetworkRoomUnlocked> FillData(Predicate<NetworkRoomUnlocked> pred, Comparison<NetworkRoomUnlocked> comp = null, int limit = -1, bool isShuffle = false)
        {
            List<NetworkRoomUnlocked> list = new List<NetworkRoomUnlocked>();
            // With no predicate the cache is copied into a new list, so the sort or shuffle below
            // never reorders the cached list.
            if (pred != null)
            {
                Fill();
                // Fast path: when only one unsorted, unshuffled row is wanted, Find stops at the
                // first match instead of collecting all of them.
                if (limit == 1 && isShuffle == false && comp == null)
                {
                    NetworkRoomUnlocked value = dataList.Find(pred);
                    if (value != null)
                        list.Add(value);
                }
                else
                    list.AddRange(dataList.FindAll(pred));
            }
            else
                list.AddRange(Fill());
            // Shuffle wins over sorting: when isShuffle is true, comp is ignored.
            if (isShuffle)
                Extensions.Shuffle(list);
            else if (comp != null)
                list.Sort(comp);
            // Trims to limit after ordering, e.g. limit 3 with 5 matches removes 2 from index 3; a
            // limit of 0 or below keeps everything.
            if (limit > 0 && limit < list.Count)
                list.RemoveRange(limit, list.Count - limit);
            return list;
        }

        public delegate void UpdateFunction(NetworkRoomUnlocked obj);
        /// <summary>
        /// Runs the callback on each matching stored row in place, so there is nothing to reset in
        /// the cache. A null callback does nothing.
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<NetworkRoomUnlocked> pred)
        {
            Fill();
            List<NetworkRoomUnlocked> list = null;
            if (pred == null)
                list = dataList;
            else
                list = dataList.FindAll(pred);
            if (_updateFunc != null)
                foreach (NetworkRoomUnlocked obj in list)
                    _updateFunc(obj);
        }

        /// <summary>
        /// The loop walks a list taken before any removal. Delete changes the dictionary and nulls
        /// dataList but not that list, so the iteration is undisturbed. A null predicate deletes
        /// every row.
        /// </summary>
        public void DeleteData(Predicate<NetworkRoomUnlocked> pred)
        {
            Fill();
            List<NetworkRoomUnlocked> list = null;
            if (pred == null)
                list = dataList;
            else
                list = dataList.FindAll(pred);
            foreach (NetworkRoomUnlocked obj in list)
                Delete(obj);
        }

        /// <summary>
        /// Returns the first match in the dictionary's enumeration order, or null when none
        /// matches.
        /// </summary>
        public NetworkRoomUnlocked GetByRoom_Level(int _room_level)
        {
            foreach (KeyValuePair<int, NetworkRoomUnlocked> pair in data)
            {
                if (pair.Value.room_level == _room_level)
                    return pair.Value;
            }
            return null;
        }
        /// <summary>
        /// Matches by exact float equality with the stored time.
        /// </summary>
        public NetworkRoomUnlocked GetByStart_Building_Time(float _start_building_time)
        {
            foreach (KeyValuePair<int, NetworkRoomUnlocked> pair in data)
            {
                if (pair.Value.start_building_time == _start_building_time)
                    return pair.Value;
            }
            return null;
        }
        public NetworkRoomUnlocked GetByFinish_Building_Time(float _finish_building_time)
        {
            foreach (KeyValuePair<int, NetworkRoomUnlocked> pair in data)
            {
                if (pair.Value.finish_building_time == _finish_building_time)
                    return pair.Value;
            }
            return null;
        }

        /// <summary>
        /// Keeps overwriting on each match, so it returns the last match in enumeration order, or
        /// null.
        /// </summary>
        public NetworkRoomUnlocked GetLastByRoom_Level(int _room_level)
        {
            NetworkRoomUnlocked retValue = null;
            foreach (KeyValuePair<int, NetworkRoomUnlocked> pair in data)
            {
                if (pair.Value.room_level == _room_level)
                    retValue = pair.Value;
            }
            return retValue;
        }
        public NetworkRoomUnlocked GetLastByStart_Building_Time(float _start_building_time)
        {
            NetworkRoomUnlocked retValue = null;
            foreach (KeyValuePair<int, NetworkRoomUnlocked> pair in data)
            {
                if (pair.Value.start_building_time == _start_building_time)
                    retValue = pair.Value;
            }
            return retValue;
        }
        public NetworkRoomUnlocked GetLastByFinish_Building_Time(float _finish_building_time)
        {
            NetworkRoomUnlocked retValue = null;
            foreach (KeyValuePair<int, NetworkRoomUnlocked> pair in data)
            {
                if (pair.Value.finish_building_time == _finish_building_time)
                    retValue = pair.Value;
            }
            return retValue;
        }

        /// <summary>
        /// Collects every matching row; the list is empty, never null, when nothing matches.
        /// </summary>
        public List<NetworkRoomUnlocked> FillByRoom_Level(int _room_level)
        {
            var retValue = new List<NetworkRoomUnlocked>();
            foreach (KeyValuePair<int, NetworkRoomUnlocked> pair in data)
            {
                if (pair.Value.room_level == _room_level)
                    retValue.Add(pair.Value);
            }
            return retValue;
        }
        public List<NetworkRoomUnlocked> FillByStart_Building_Time(float _start_building_time)
        {
            var retValue = new List<NetworkRoomUnlocked>();
            foreach (KeyValuePair<int, NetworkRoomUnlocked> pair in data)
            {
                if (pair.Value.start_building_time == _start_building_time)
                    retValue.Add(pair.Value);
            }
            return retValue;
        }
        public List<NetworkRoomUnlocked> FillByFinish_Building_Time(float _finish_building_time)
        {
            var retValue = new List<NetworkRoomUnlocked>();
            foreach (KeyValuePair<int, NetworkRoomUnlocked> pair in data)
            {
                if (pair.Value.finish_building_time == _finish_building_time)
                    retValue.Add(pair.Value);
            }
            return retValue;
        }

        /// <summary>
        /// Room level of the NetworkRoom found by GetMaxNetworkRoom.
        /// </summary>
        public int NetworkRoomLevel => GetMaxNetworkRoom().room_level;

        /// <summary>
        /// Uses the highest completed unlock, or level 1 when none is completed. With levels 1 and
        /// 2 complete and 3 still building, it returns the NetworkRoom row for level 2.
        /// </summary>
        public NetworkRoom GetMaxNetworkRoom()
        {
            var max = GetMaxNetworkRoomUnlocked(true);
            return ManagerSingleton<DataManager>.get.db.NetworkRoom.
                GetByRoom_Level(max?.room_level ?? 1);
        }

        public NetworkRoomUnlocked GetMaxNetworkRoomUnlocked(bool onlyCompleted = false)
        {
            // Reads the DataManager's shared NetworkRoomUnlocked table rather than this instance,
            // and works on the copy GetListData returns.
            List<NetworkRoomUnlocked> bdUnlocks = ManagerSingleton<DataManager>.get.db.NetworkRoomUnlocked.GetListData();
            if (onlyCompleted)
            {
                // Drops unlocks whose finish time is still ahead of the clock.
                bdUnlocks.RemoveAll(x => IsBuildingCompleted(x) == false);
            }
            if (bdUnlocks.Count <= 0) return null;
            // Highest room_level wins. OrderByDescending keeps input order among equal levels, so
            // ties resolve to the earlier row in the list.
            return bdUnlocks.OrderByDescending(x => x.room_level).ToList()[0];
        }

        public float GetNextRoomCurrency()
        {
            var max = GetMaxNetworkRoomUnlocked(true);

            // The next level is one above the highest completed unlock, or 2 when none is
            // completed. Highest 3 gives level 4.
            int nextRoom = (max == null) ? 2 : max.room_level + 1;
            var retValue = ManagerSingleton<DataManager>.get.db.NetworkRoom.GetByRoom_Level(nextRoom);
            // 0 when the NetworkRoom table has no row for that level, e.g. past the last room.
            if (retValue == null) return 0;

            return retValue.currency;
        }

        public int GetNextRoomFame()
        {
            var max = GetMaxNetworkRoomUnlocked(true);

            int nextRoom = (max == null) ? 2 : max.room_level + 1;
            var retValue = ManagerSingleton<DataManager>.get.db.NetworkRoom.GetByRoom_Level(nextRoom);
            // Same lookup as GetNextRoomCurrency, returning the fame level required instead.
            if (retValue == null) return 0;

            return retValue.fame_level;
        }

        public bool IsGoingToBeBuilt()
        {
            // Checks the highest unlock whether or not it is completed, so a room still pending or
            // building counts.
            var room = GetMaxNetworkRoomUnlocked(false);
            return IsGoingToBeBuilt(room);
        }

        public bool IsGoingToBeBuilt(NetworkRoomUnlocked room)
        {
            // With no unlock there is nothing pending.
            if (room == null) return false;

            float now = ManagerSingleton<TimeManager>.get.Time.Value;
            // True before the start time: start 11 and now 10.5 give true.
            return now < room.start_building_time;
        }

        public bool IsBuilding()
        {
            var room = GetMaxNetworkRoomUnlocked(false);
            return IsBuilding(room);
        }

        public bool IsBuilding(NetworkRoomUnlocked room)
        {
            if (room == null) return false;

            float now = ManagerSingleton<TimeManager>.get.Time.Value;
            // Half-open interval: with start 11 and finish 12, now 11 is building but now 12 is
            // not.
            return (room.start_building_time <= now && now < room.finish_building_time);
        }

        public bool IsBuildingCompleted()
        {
            var room = GetMaxNetworkRoomUnlocked(false);
            return IsBuildingCompleted(room);
        }

        public bool IsBuildingCompleted(NetworkRoomUnlocked room)
        {
            // No unlock counts as completed, so with an empty table the no-argument form returns
            // true.
            if (room == null) return true;

            float now = ManagerSingleton<TimeManager>.get.Time.Value;
            return room.finish_building_time <= now;
        }

        public bool UpgradeNetwork()
        {
            // Based on completed rooms only, through GetMaxNetworkRoom.
            var max = GetMaxNetworkRoom();

            int nextRoom;
            if (max == null)
            {
                // Reached only when GetMaxNetworkRoom found no NetworkRoom row. Level 2 is then
                // chosen without the existence check the other branch makes.
                nextRoom = 2;
            }
            else
            {
                // Returns false with no changes when the NetworkRoom table has no row for the next
                // level.
                if (ManagerSingleton<DataManager>.get.db.NetworkRoom.GetByRoom_Level(max.room_level + 1) == null)
                {
                    // No more upgrades for network
                    return false;
                }
                nextRoom = max.room_level + 1;
            }

            float now = ManagerSingleton<TimeManager>.get.Time.Value;
            // Start is floor(now + 1), which is always later than now, and finish is exactly one
            // clock unit after start. Now 10.4 gives start 11 and finish 12, so the new unlock
            // begins in the going-to-be-built state.
            var newUnlock = new NetworkRoomUnlocked()
            {
                room_level = nextRoom,
                start_building_time = Mathf.FloorToInt(now + 1),
                finish_building_time = Mathf.FloorToInt(now + 2)
            };

            // Saved through the shared DataManager table with autoinc on, so the row's
            // AutoIncrement gets the counter.
            ManagerSingleton<DataManager>.get.db.NetworkRoomUnlocked.Save(newUnlock);
            // Sets the variable network_under_construction to 1 after the new unlock is saved.
            ManagerSingleton<DataManager>.get.db.Variable.SetVariable("network_under_construction", 1);

            return true;
        }

    }


    /// <summary>
    /// Row describing one network upgrade: fields are serialized privately and exposed through
    /// read-only properties, and the copy constructor duplicates all three.
    /// </summary>
    [System.Serializable]
    public class NetworkUpgrade : DAOData
    {
        [SerializeField] private NetworkUpgradeId _id; public NetworkUpgradeId id { get { return _id; } }
        [SerializeField] private string _locale; public string locale { get { return _locale; } }
        [SerializeField] private int _max_level; public int max_level { get { return _max_level; } }
        public NetworkUpgrade() { }
        public NetworkUpgrade(NetworkUpgrade o)
        {
            _id = o.id;
            _locale = o.locale;
            _max_level = o.max_level;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            // Splits on tabs. With fewer columns than numberOfFields it logs a yellow message and
            // returns false, and the DAO then discards the row.
            string[] tsvData = tsv.Split('\t');
            if (tsvData.Length < numberOfFields)
            {
                Debug.Log(string.Format("<color=yellow>{0}</color>", "Wrong parse data NetworkUpgrade " + tsvData.Length + " " + numberOfFields));
                return false;
            }
            int t = 0;
            // traductor holds, in the order id, locale, max_level, the column index of each field;
            // a negative entry means the column is absent and the field keeps its default. This
            // order must match FillTranslator.
            if (traductor[t] >= 0)
            {
                _id = parseenum<NetworkUpgradeId>(tsvData[traductor[t]]);
            }
            t++;
            if (traductor[t] >= 0)
            {
                _locale = parsestring(tsvData[traductor[t]]);
            }
            t++;
            if (traductor[t] >= 0)
            {
                _max_level = parseint(tsvData[traductor[t]]);
            }
            t++;
            return true;
        }

        public int AutoIncrement(int au)
        {
            // Ids are enum values from the data, so the counter passes through unchanged.
            return au;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            // Every slot is reset to -1 first, so fields missing from the header stay absent.
            // Header "locale\tid\tmax_level" gives translator [1, 0, 2] and returns 3.
            List<string> listaCampos = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; i++)
            {
                translator[i] = -1;
            }
            int t = 0;
            translator[t] = listaCampos.IndexOf("id");
            t++;
            translator[t] = listaCampos.IndexOf("locale");
            t++;
            translator[t] = listaCampos.IndexOf("max_level");
            t++;
            return listaCampos.Count;
        }

        /// <summary>
        /// Writes fields in the same order as GetColumnNames, each followed by a tab, including the
        /// last. A newline in locale becomes a backslash and n, and a null locale becomes an empty
        /// field.
        /// </summary>
        public override string FormatData()
        {
            var sb = new StringBuilder();
            sb.Append(_id);
            sb.Append('\t');
            if (_locale != null) sb.Append(_locale.Replace("\n", "\\n"));
            sb.Append('\t');
            sb.Append(_max_level);
            sb.Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            // Header line with the same column order and trailing tab as FormatData.
            var sb = new StringBuilder();

            sb.Append("id");
            sb.Append('\t');
            sb.Append("locale");
            sb.Append('\t');
            sb.Append("max_level");
            sb.Append('\t');
            return sb.ToString();
        }

    }



    /// <summary>
    /// Table of NetworkUpgrade definitions keyed by NetworkUpgradeId; rows enter only through
    /// AddParseData.
    /// </summary>
    public class NetworkUpgradeDAO : DAOTable<NetworkUpgrade>
    {
        private DAO db;
        private Dictionary<NetworkUpgradeId, NetworkUpgrade> data;
        public NetworkUpgradeDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<NetworkUpgradeId, NetworkUpgrade>();
            dataList = null;
            Init();
        }

        protected override void Init()
        {
            tableName = "NetworkUpgrade";
            // True, so Save and Delete, and DeleteData whenever something matches, throw
            // ArgumentException.
            isReadOnly = true;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            return new NetworkUpgrade().FillTranslator(campos, translator);
        }

        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            NetworkUpgrade o = new NetworkUpgrade();
            if (!o.ParseData(lineData, translator, numberOfFields)) return;
            // A duplicate id replaces the earlier row. No counter is tracked because the keys are
            // enum values.
            data[o.id] = o;
        }

        public override List<NetworkUpgrade> GetListData()
        {
            return data.Values.ToList();
        }

        public override string GetColumnNamesFormat()
        {
            return new NetworkUpgrade().GetColumnNames();
        }

        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }

        public override void FinishLoad()
        {

        }

        /// <summary>
        /// Empty because enum keys need no counter.
        /// </summary>
        private void AutoIncrement(NetworkUpgrade o)
        {

        }

        public virtual void Save(NetworkUpgrade o, bool autoinc = true)
        {
            if (isReadOnly)
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (autoinc)
                AutoIncrement(o);
            data[o.id] = o;
            dataList = null;
        }

        public virtual bool Delete(NetworkUpgrade o)
        {
            if (isReadOnly)
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList = null;
                return true;
            }
            return false;
        }

        public NetworkUpgrade GetByID(NetworkUpgradeId _pk)
        {
            NetworkUpgrade value = null;
            data.TryGetValue(_pk, out value);
            return value;
        }

        //  FILTER SECTION

        public List<NetworkUpgrade> Fill()
        {
            // Same lazy cache as in NetworkRoomUnlockedDAO: rebuilt only while dataList is null.
            if (dataList == null)
                dataList = data.Values.ToList();
            return dataList;
        }

        public List<NetworkUpgradeId> GetIdsList(Predicate<NetworkUpgrade> pred)
        {
            List<NetworkUpgradeId> ids = new List<NetworkUpgradeId>();
            Fill();
            List<NetworkUpgrade> toAdd = null;
            if (pred == null)
                toAdd = dataList;
            else
                toAdd = dataList.FindAll(pred);
            foreach (NetworkUpgrade o in toAdd)
            {
                ids.Add(o.id);
            }
            return ids;
        }

        public NetworkUpgrade GetData(Predicate<NetworkUpgrade> pred, Comparison<NetworkUpgrade> comp = null, bool isShuffle = false)
        {
            // One row via FillData: the smallest under comp, a random match with isShuffle,
            // otherwise the first match.
            List<NetworkUpgrade> list = FillData(pred, comp, 1, isShuffle);
            if (list.Count > 0)
                return list[0];
            return null;
        }

        public List<NetworkUpgrade> FillData(Predicate<NetworkUpgrade> pred, Comparison<NetworkUpgrade> comp = null, int limit = -1, bool isShuffle = false)
        {
            List<NetworkUpgrade> list = new List<NetworkUpgrade>();
            if (pred != null)
            {
                Fill();
                // Single-match fast path, as in NetworkRoomUnlockedDAO.FillData.
                if (limit == 1 && isShuffle == false && comp == null)
                {
                    NetworkUpgrade value = dataList.Find(pred);
                    if (value != null)
                        list.Add(value);
                }
                else
                    list.AddRange(dataList.FindAll(pred));
            }
            else
                list.AddRange(Fill());
            // Shuffle overrides comp, and limit is applied after ordering.
            if (isShuffle)
                Extensions.Shuffle(list);
            else if (comp != null)
                list.Sort(comp);
            if (limit > 0 && limit < list.Count)
                list.RemoveRange(limit, list.Count - limit);
            return list;
        }

        public delegate void UpdateFunction(NetworkUpgrade obj);
        public void UpdateData(UpdateFunction _updateFunc, Predicate<NetworkUpgrade> pred)
        {
            Fill();
            List<NetworkUpgrade> list = null;
            if (pred == null)
                list = dataList;
            else
                list = dataList.FindAll(pred);
            // Callbacks receive the stored rows themselves; a null callback does nothing.
            if (_updateFunc != null)
                foreach (NetworkUpgrade obj in list)
                    _updateFunc(obj);
        }

        /// <summary>
        /// On this read-only table the first matching row makes Delete throw; with no match nothing
        /// happens.
        /// </summary>
        public void DeleteData(Predicate<NetworkUpgrade> pred)
        {
            Fill();
            List<NetworkUpgrade> list = null;
            if (pred == null)
                list = dataList;
            else
                list = dataList.FindAll(pred);
            foreach (NetworkUpgrade obj in list)
                Delete(obj);
        }

        /// <summary>
        /// First row whose locale equals the argument under string ==, in dictionary enumeration
        /// order, or null.
        /// </summary>
        public NetworkUpgrade GetByLocale(string _locale)
        {
            foreach (KeyValuePair<NetworkUpgradeId, NetworkUpgrade> pair in data)
            {
                if (pair.Value.locale == _locale)
                    return pair.Value;
            }
            return null;
        }
        /// <summary>
        /// First row with that max_level, or null.
        /// </summary>
        public NetworkUpgrade GetByMax_Level(int _max_level)
        {
            foreach (KeyValuePair<NetworkUpgradeId, NetworkUpgrade> pair in data)
            {
                if (pair.Value.max_level == _max_level)
                    return pair.Value;
            }
            return null;
        }

        /// <summary>
        /// Last match in enumeration order, or null.
        /// </summary>
        public NetworkUpgrade GetLastByLocale(string _locale)
        {
            NetworkUpgrade retValue = null;
            foreach (KeyValuePair<NetworkUpgradeId, NetworkUpgrade> pair in data)
            {
                if (pair.Value.locale == _locale)
                    retValue = pair.Value;
            }
            return retValue;
        }
        public NetworkUpgrade GetLastByMax_Level(int _max_level)
        {
            NetworkUpgrade retValue = null;
            foreach (KeyValuePair<NetworkUpgradeId, NetworkUpgrade> pair in data)
            {
                if (pair.Value.max_level == _max_level)
                    retValue = pair.Value;
            }
            return retValue;
        }

        /// <summary>
        /// Every row with that locale; empty when none match.
        /// </summary>
        public List<NetworkUpgrade> FillByLocale(string _locale)
        {
            var retValue = new List<NetworkUpgrade>();
            foreach (KeyValuePair<NetworkUpgradeId, NetworkUpgrade> pair in data)
            {
                if (pair.Value.locale == _locale)
                    retValue.Add(pair.Value);
            }
            return retValue;
        }
        public List<NetworkUpgrade> FillByMax_Level(int _max_level)
        {
            var retValue = new List<NetworkUpgrade>();
            foreach (KeyValuePair<NetworkUpgradeId, NetworkUpgrade> pair in data)
            {
                if (pair.Value.max_level == _max_level)
                    retValue.Add(pair.Value);
            }
            return retValue;
        }

    }


    /// <summary>
    /// Row for one level of an upgrade. It links an upgrade_id and level_id to its room and fame
    /// requirements, currency, building time in days and location.
    /// </summary>
    [System.Serializable]
    public class NetworkUpgradeLevel : DAOData
    {
        [SerializeField] private int _id; public int id { get { return _id; } }
        [SerializeField] private NetworkUpgradeId _upgrade_id; public NetworkUpgradeId upgrade_id { get { return _upgrade_id; } }
        [SerializeField] private int _level_id; public int level_id { get { return _level_id; } }
        [SerializeField] private int _room_level; public int room_level { get { return _room_level; } }
        [SerializeField] private int _fame_level; public int fame_level { get { return _fame_level; } }
        [SerializeField] private float _currency; public float currency { get { return _currency; } }
        [SerializeField] private float _building_time_in_days; public float building_time_in_days { get { return _building_time_in_days; } }
        [SerializeField] private string _location; public string location { get { return _location; } }
        public NetworkUpgradeLevel() { }
        public NetworkUpgradeLevel(NetworkUpgradeLevel o)
        {
            _id = o.id;
            _upgrade_id = o.upgrade_id;
            _level_id = o.level_id;
            _room_level = o.room_level;
            _fame_level = o.fame_level;
            _currency = o.currency;
            _building_time_in_days = o.building_time_in_days;
            _location = o.location;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            // Same column-count check and logging as NetworkUpgrade.ParseData.
            string[] tsvData = tsv.Split('\t');
            if (tsvData.Length < numberOfFields)
            {
                Debug.Log(string.Format("<color=yellow>{0}</color>", "Wrong parse data NetworkUpgradeLevel " + tsvData.Length + " " + numberOfFields));
                return false;
            }
            int t = 0;
            // Eight translator slots in the order id, upgrade_id, level_id, room_level,
            // fame_level, currency, building_time_in_days, location; a negative slot leaves the
            // field at its default.
            if (traductor[t] >= 0)
            {
                _id = parseint(tsvData[traductor[t]]);
            }
            t++;
            if (traductor[t] >= 0)
            {
                _upgrade_id = parseenum<NetworkUpgradeId>(tsvData[traductor[t]]);
            }
            t++;
            if (traductor[t] >= 0)
            {
                _level_id = parseint(tsvData[traductor[t]]);
            }
            t++;
            if (traductor[t] >= 0)
            {
                _room_level = parseint(tsvData[traductor[t]]);
            }
            t++;
            if (traductor[t] >= 0)
            {
                _fame_level = parseint(tsvData[traductor[t]]);
            }
            t++;
            if (traductor[t] >= 0)
            {
                _currency = parsefloat(tsvData[traductor[t]]);
            }
            t++;
            if (traductor[t] >= 0)
            {
                _building_time_in_days = parsefloat(tsvData[traductor[t]]);
            }
            t++;
            if (traductor[t] >= 0)
            {
                _location = parsestring(tsvData[traductor[t]]);
            }
            t++;
            return true;
        }

        public int AutoIncrement(int au)
        {
            // An id of 0 takes the next counter value: au 5 gives id 6 and returns 6.
            if (_id == 0)
            {
                _id = ++au;
            }
            else if (_id >= au)
            {
                au = _id + 1;
            }
            return au;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            // Resets all slots to -1, then records each known column's header position. translator
            // needs at least eight slots, and the return value is the header's column count.
            List<string> listaCampos = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; i++)
            {
                translator[i] = -1;
            }
            int t = 0;
            translator[t] = listaCampos.IndexOf("id");
            t++;
            translator[t] = listaCampos.IndexOf("upgrade_id");
            t++;
            translator[t] = listaCampos.IndexOf("level_id");
            t++;
            translator[t] = listaCampos.IndexOf("room_level");
            t++;
            translator[t] = listaCampos.IndexOf("fame_level");
            t++;
            translator[t] = listaCampos.IndexOf("currency");
            t++;
            translator[t] = listaCampos.IndexOf("building_time_in_days");
            t++;
            translator[t] = listaCampos.IndexOf("location");
            t++;
            return listaCampos.Count;
        }

        public override string FormatData()
        {
            // Writes the same eight columns with a tab after each. The floats go through
            // StringBuilder.Append, which formats with the current culture.
            var sb = new StringBuilder();
            sb.Append(_id);
            sb.Append('\t');
            sb.Append(_upgrade_id);
            sb.Append('\t');
            sb.Append(_level_id);
            sb.Append('\t');
            sb.Append(_room_level);
            sb.Append('\t');
            sb.Append(_fame_level);
            sb.Append('\t');
            sb.Append(_currency);
            sb.Append('\t');
            sb.Append(_building_time_in_days);
            sb.Append('\t');
            if (_location != null) sb.Append(_location.Replace("\n", "\\n"));
            sb.Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            // Header in the same order as FillTranslator and FormatData, ending with a tab.
            var sb = new StringBuilder();

            sb.Append("id");
            sb.Append('\t');
            sb.Append("upgrade_id");
            sb.Append('\t');
            sb.Append("level_id");
            sb.Append('\t');
            sb.Append("room_level");
            sb.Append('\t');
            sb.Append("fame_level");
            sb.Append('\t');
            sb.Append("currency");
            sb.Append('\t');
            sb.Append("building_time_in_days");
            sb.Append('\t');
            sb.Append("location");
            sb.Append('\t');
            return sb.ToString();
        }

    }


}
