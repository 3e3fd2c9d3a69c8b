/*
 * Keeps the relationship records in memory, keyed by id, and serves them to the rest of the game.
 * Rows arrive one at a time through FillTranslator and AddParseData, which also push the shared id
 * counter au up to the highest id seen, so later auto-incremented saves get fresh ids. Save and
 * Delete edit the dictionary and drop the cached list dataList. Fill rebuilds that list lazily,
 * and every predicate-based query (FillData, GetData, GetIdsList, UpdateData, DeleteData) goes
 * through it. The GetBy, GetLastBy and FillBy helpers instead scan the dictionary directly and
 * return the stored objects themselves, so editing a result edits the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DB
{
    public partial class YoutuberDataDAO : DAOTable<YoutuberData>
    {
        /// <summary>
        /// The partial part of this class reads the Youtuber and SocialRelationLevels tables
        /// through this handle.
        /// </summary>
        private DAO db;
        /// <summary>
        /// Main store from id to record; a second row with an id already in use replaces the first
        /// instead of adding a duplicate.
        /// </summary>
        private Dictionary<int, YoutuberData> data;

        /// <summary>
        /// Callback that UpdateData runs on each selected record; it changes the stored object in
        /// place.
        /// </summary>
        public delegate void UpdateFunction(YoutuberData obj);

        public YoutuberDataDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, YoutuberData>();
            // The cached list starts empty and is built by the first Fill.
            dataList = null;
            Init();
        }

        protected override void Init()
        {
            tableName = "YoutuberData";
            isReadOnly = false;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            // A throwaway record does the header mapping, because the column layout is defined on
            // the record type.
            return new YoutuberData().FillTranslator(campos, translator);
        }

        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            var item = new YoutuberData();
            if (!item.ParseData(lineData, translator, numberOfFields)) return;
            // Indexing by id means that when loaded rows repeat an id, only the later row is kept.
            data[item.id] = item;
            // Keeps au at the highest loaded id: rows with ids 3, 7 and 5 leave au at 7 if it
            // started lower.
            if (item.id > au) au = item.id;
        }

        public override List<YoutuberData> GetListData()
        {
            // Builds a new list on every call, unlike Fill, so changing the returned list does not
            // touch the cache.
            return data.Values.ToList();
        }

        public override string GetColumnNamesFormat()
        {
            return new YoutuberData().GetColumnNames();
        }

        public override void Clean()
        {
            data.Clear();
            // The cache must be dropped along with the dictionary, or Fill would keep returning
            // the old records.
            dataList = null;
        }

        public override void FinishLoad()
        {
        }

        private void AutoIncrement(YoutuberData o)
        {
            // The record picks its own id from the counter and returns the new counter value,
            // which is stored back in au.
            au = o.AutoIncrement(au);
        }

        /// <summary>
        /// With autoinc false the record keeps its current id, so saving a record whose id is
        /// already taken overwrites the stored one.
        /// </summary>
        public virtual void Save(YoutuberData o, bool autoinc = true)
        {
            if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (autoinc) AutoIncrement(o);
            data[o.id] = o;
            // Dropping the cache makes the next Fill include this record.
            dataList = null;
        }

        public virtual bool Delete(YoutuberData o)
        {
            if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            // Only the id is compared, so a different object with a matching id still removes the
            // stored record.
            if (!data.ContainsKey(o.id)) return false;
            data.Remove(o.id);
            dataList = null;
            return true;
        }

        public YoutuberData GetByID(int _pk)
        {
            YoutuberData item;
            // TryGetValue leaves item null when the id is absent, so a missing id returns null
            // instead of throwing.
            data.TryGetValue(_pk, out item);
            return item;
        }

        public List<YoutuberData> Fill()
        {
            // Returns the cached list itself, so callers share one list until the next Save,
            // Delete or Clean forces a rebuild.
            if (dataList == null) dataList = data.Values.ToList();
            return dataList;
        }

        public List<int> GetIdsList(Predicate<YoutuberData> pred)
        {
            var ids = new List<int>();
            Fill();
            // A null predicate selects every record.
            var selected = pred == null ? dataList : dataList.FindAll(pred);
            foreach (var item in selected) ids.Add(item.id);
            return ids;
        }

        public YoutuberData GetData(Predicate<YoutuberData> pred, Comparison<YoutuberData> comp = null, bool isShuffle = false)
        {
            // Asks FillData for a single result; null means nothing matched.
            var list = FillData(pred, comp, 1, isShuffle);
            return list.Count > 0 ? list[0] : null;
        }

        public List<YoutuberData> FillData(Predicate<YoutuberData> pred, Comparison<YoutuberData> comp = null, int limit = -1, bool isShuffle = false)
        {
            var result = new List<YoutuberData>();
            if (pred != null)
            {
                Fill();
                // Fast path: when one result is wanted with no sort or shuffle, List.Find stops at
                // the first match instead of collecting them all.
                if (limit == 1 && !isShuffle && comp == null)
                {
                    var found = dataList.Find(pred);
                    if (found != null) result.Add(found);
                }
                else
                {
                    result.AddRange(dataList.FindAll(pred));
                }
            }
            else
            {
                // With no predicate the whole cached list is copied, so sorting or trimming result
                // never changes the cache.
                result.AddRange(Fill());
            }

            // Shuffle takes priority, so the comparison is ignored when isShuffle is true.
            if (isShuffle) Extensions.Shuffle(result);
            else if (comp != null) result.Sort(comp);

            // Trims to the first limit items after ordering: limit 3 on 10 results keeps the first
            // 3, and -1 or 0 keeps them all.
            if (limit > 0 && limit < result.Count) result.RemoveRange(limit, result.Count - limit);
            return result;
        }

        public void UpdateData(UpdateFunction _updateFunc, Predicate<YoutuberData> pred)
        {
            Fill();
            var selected = pred == null ? dataList : dataList.FindAll(pred);
            // This check comes after the selection, so a null callback returns without changing
            // anything.
            if (_updateFunc == null) return;
            foreach (var item in selected) _updateFunc(item);
        }

        public void DeleteData(Predicate<YoutuberData> pred)
        {
            Fill();
            var selected = pred == null ? dataList : dataList.FindAll(pred);
            // Delete sets dataList to null, but the loop holds its own reference to the list, so
            // deleting items does not disturb the iteration.
            foreach (var item in selected) Delete(item);
        }

        /// <summary>
        /// Returns the first match in dictionary enumeration order, or null when nothing matches.
        /// </summary>
        private YoutuberData FirstWhere(Func<YoutuberData, bool> match)
        {
            foreach (var item in data.Values)
                if (match(item)) return item;
            return null;
        }

        /// <summary>
        /// Keeps overwriting last with each match, so it always scans the whole table.
        /// </summary>
        private YoutuberData LastWhere(Func<YoutuberData, bool> match)
        {
            YoutuberData last = null;
            foreach (var item in data.Values)
                if (match(item)) last = item;
            return last;
        }

        /// <summary>
        /// Collects the matches into a new list, which is empty when nothing matches.
        /// </summary>
        private List<YoutuberData> AllWhere(Func<YoutuberData, bool> match)
        {
            var list = new List<YoutuberData>();
            foreach (var item in data.Values)
                if (match(item)) list.Add(item);
            return list;
        }

        /// <summary>
        /// Exact-value lookups that return the first record with that field value.
        /// </summary>
        public YoutuberData GetByYoutuber_Id(YoutuberID _youtuber_id) { return FirstWhere(x => x.youtuber_id == _youtuber_id); }
        public YoutuberData GetByName(string _name) { return FirstWhere(x => x.name == _name); }
        public YoutuberData GetBySex(ESex _sex) { return FirstWhere(x => x.sex == _sex); }
        public YoutuberData GetByBirthday_Day(int _birthday_day) { return FirstWhere(x => x.birthday_day == _birthday_day); }
        public YoutuberData GetByBirthday_Season(ESeasonOfYear _birthday_season) { return FirstWhere(x => x.birthday_season == _birthday_season); }
        public YoutuberData GetByMarital_Status(MaritalStatus _marital_status) { return FirstWhere(x => x.marital_status == _marital_status); }
        public YoutuberData GetByNext_Relation_Level(SocialRelationLevel _next_relation_level) { return FirstWhere(x => x.next_relation_level == _next_relation_level); }
        public YoutuberData GetByRelation_Level(SocialRelationLevel _relation_level) { return FirstWhere(x => x.relation_level == _relation_level); }
        public YoutuberData GetByRelation_Points(int _relation_points) { return FirstWhere(x => x.relation_points == _relation_points); }
        public YoutuberData GetByCollaborator(int _collaborator) { return FirstWhere(x => x.collaborator == _collaborator); }
        public YoutuberData GetByMood(Mood _mood) { return FirstWhere(x => x.mood == _mood); }
        /// <summary>
        /// The float is compared with ==, so only the exact stored value matches.
        /// </summary>
        public YoutuberData GetByMood_Last_Update(float _mood_last_update) { return FirstWhere(x => x.mood_last_update == _mood_last_update); }
        public YoutuberData GetByLiving_With_Player(bool _living_with_player) { return FirstWhere(x => x.living_with_player == _living_with_player); }

        /// <summary>
        /// The same searches, returning the last match.
        /// </summary>
        public YoutuberData GetLastByYoutuber_Id(YoutuberID _youtuber_id) { return LastWhere(x => x.youtuber_id == _youtuber_id); }
        public YoutuberData GetLastByName(string _name) { return LastWhere(x => x.name == _name); }
        public YoutuberData GetLastBySex(ESex _sex) { return LastWhere(x => x.sex == _sex); }
        public YoutuberData GetLastByBirthday_Day(int _birthday_day) { return LastWhere(x => x.birthday_day == _birthday_day); }
        public YoutuberData GetLastByBirthday_Season(ESeasonOfYear _birthday_season) { return LastWhere(x => x.birthday_season == _birthday_season); }
        public YoutuberData GetLastByMarital_Status(MaritalStatus _marital_status) { return LastWhere(x => x.marital_status == _marital_status); }
        public YoutuberData GetLastByNext_Relation_Level(SocialRelationLevel _next_relation_level) { return LastWhere(x => x.next_relation_level == _next_relation_level); }
        public YoutuberData GetLastByRelation_Level(SocialRelationLevel _relation_level) { return LastWhere(x => x.relation_level == _relation_level); }
        public YoutuberData GetLastByRelation_Points(int _relation_points) { return LastWhere(x => x.relation_points == _relation_points); }
        public YoutuberData GetLastByCollaborator(int _collaborator) { return LastWhere(x => x.collaborator == _collaborator); }
        public YoutuberData GetLastByMood(Mood _mood) { return LastWhere(x => x.mood == _mood); }
        public YoutuberData GetLastByMood_Last_Update(float _mood_last_update) { return LastWhere(x => x.mood_last_update == _mood_last_update); }
        public YoutuberData GetLastByLiving_With_Player(bool _living_with_player) { return LastWhere(x => x.living_with_player == _living_with_player); }

        /// <summary>
        /// The same searches, returning every match.
        /// </summary>
        public List<YoutuberData> FillByYoutuber_Id(YoutuberID _youtuber_id) { return AllWhere(x => x.youtuber_id == _youtuber_id); }
        public List<YoutuberData> FillByName(string _name) { return AllWhere(x => x.name == _name); }
        public List<YoutuberData> FillBySex(ESex _sex) { return AllWhere(x => x.sex == _sex); }
        public List<YoutuberData> FillByBirthday_Day(int _birthday_day) { return AllWhere(x => x.birthday_day == _birthday_day); }
        public List<YoutuberData> FillByBirthday_Season(ESeasonOfYear _birthday_season) { return AllWhere(x => x.birthday_season == _birthday_season); }
        public List<YoutuberData> FillByMarital_Status(MaritalStatus _marital_status) { return AllWhere(x => x.marital_status == _marital_status); }
        public List<YoutuberData> FillByNext_Relation_Level(SocialRelationLevel _next_relation_level) { return AllWhere(x => x.next_relation_level == _next_relation_level); }
        public List<YoutuberData> FillByRelation_Level(SocialRelationLevel _relation_level) { return AllWhere(x => x.relation_level == _relation_level); }
        public List<YoutuberData> FillByRelation_Points(int _relation_points) { return AllWhere(x => x.relation_points == _relation_points); }
        public List<YoutuberData> FillByCollaborator(int _collaborator) { return AllWhere(x => x.collaborator == _collaborator); }
        public List<YoutuberData> FillByMood(Mood _mood) { return AllWhere(x => x.mood == _mood); }
        public List<YoutuberData> FillByMood_Last_Update(float _mood_last_update) { return AllWhere(x => x.mood_last_update == _mood_last_update); }
        public List<YoutuberData> FillByLiving_With_Player(bool _living_with_player) { return AllWhere(x => x.living_with_player == _living_with_player); }
    }
}
