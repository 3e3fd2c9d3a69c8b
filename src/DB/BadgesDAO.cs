/*
 * Holds the Badges table in memory as a dictionary keyed by row id, filled one tab-separated line
 * at a time through FillTranslator and AddParseData. Fill builds a cached list of the rows that
 * GetIdsList, GetData, FillData, UpdateData and DeleteData all search; Save, Delete and Clean drop
 * that cache so the next Fill rebuilds it. The GetBy, GetLastBy and FillBy helpers scan the
 * dictionary directly instead. The badge rules at the end read the player's current tier for a
 * badge type from the CurrentBadges table, find the Badges row with the same type and tier, and
 * turn its value into a discount, multiplier or plain number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB
{
    public class BadgesDAO : DAOTable<Badges>
    {
        DAO db;
        /// <summary>
        /// Primary store, keyed by Badges.id; the cached dataList is only a snapshot of its values.
        /// </summary>
        private Dictionary<int, Badges> data;
        public BadgesDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, Badges>();
      dataList = null;
      Init();
        }
        
        /// <summary>
        /// Called from the constructor; marking the table read-only makes Save and Delete throw
        /// instead of changing rows.
        /// </summary>
        protected override void Init()
        {
            tableName = "Badges";
            isReadOnly = true;
        }
        
        /// <summary>
        /// Delegates header parsing to a blank Badges row, which maps each known column name to its
        /// position in the header line and returns the column count.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator)
        {
            return new Badges().FillTranslator(campos, translator);
        }
        
        /// <summary>
        /// Parses one data line with the translator built by FillTranslator and stores the row
        /// under its id.
        /// </summary>
        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            Badges o = new Badges();
            if (!o.ParseData(lineData, translator, numberOfFields)) return;
            // Indexer assignment, so a repeated id overwrites the earlier row rather than throwing
            // as Add would.
            data[o.id] = o;
            // au tracks the highest id loaded, e.g. ids 3, 7, 5 leave it at 7 if it started lower.
            if(o.id > au) { au = o.id; }
        }
        
        public override List<Badges> GetListData()
        {
            return data.Values.ToList();
        }

        public override string GetColumnNamesFormat()
        {
            return new Badges().GetColumnNames();
        }
        
        /// <summary>
        /// Empties the rows and the cached list together so Fill cannot return rows that are gone.
        /// </summary>
        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }

        public override void FinishLoad()
        {
        }
        
        void AutoIncrement(Badges o)
        {
            au = o.AutoIncrement(au);
        }
        
        /// <summary>
        /// With autoinc true the row passes through Badges.AutoIncrement, which can change au
        /// before the row is stored under its id; the cached list is dropped so Fill rebuilds it.
        /// </summary>
        public virtual void Save(Badges o, bool autoinc = true)
        {
            // The check comes first, so a read-only table is left untouched when it throws.
            if(isReadOnly) { throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica"); }
            if (autoinc)
            {
                AutoIncrement(o);
            }
            data[o.id] = o;
            dataList = null;
        }
        
        /// <summary>
        /// Returns false, without touching the cache, when no row has that id.
        /// </summary>
        public virtual bool Delete(Badges o)
        {
            if(isReadOnly) { throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica"); }
            if (data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Direct dictionary lookup; a missing id leaves o at null, so the result is null rather
        /// than an exception.
        /// </summary>
        public Badges GetByID(int _pk)
        {
            Badges o = null;
            data.TryGetValue(_pk, out o);
            return o;
        }

        /// <summary>
        /// Builds the list once and returns the same instance until Save, Delete or Clean sets
        /// dataList to null; callers that modify this list modify the cache.
        /// </summary>
        public List<Badges> Fill()
        {
            if (dataList == null)
            {
                dataList = data.Values.ToList();
            }
            return dataList;
        }

        /// <summary>
        /// A null predicate yields the ids of every row, in the cached list's order.
        /// </summary>
        public List<int> GetIdsList(Predicate<Badges> pred)
        {
            List<int> ids = new List<int>();
            Fill();
            List<Badges> l = null;
            if (pred == null)
            {
                l = dataList;
            }
            else
            {
                l = dataList.FindAll(pred);
            }
      
            foreach (Badges o in l)
            {
                ids.Add(o.id);	
            }
            
            return ids;
        }
         
        /// <summary>
        /// Passes limit 1, so without a comparer or shuffle FillData stops at the first match; with
        /// either, FillData sorts or shuffles the matches and keeps the first, e.g. the lowest row
        /// under an ascending comparer.
        /// </summary>
        public Badges GetData(Predicate<Badges> pred, Comparison<Badges> comp = null, bool isShuffle = false)
        {
            var l = FillData(pred, comp, limit: 1, isShuffle);
            if(l.Count > 0)
            {
               return l[0];
            }
            return null;
        }
        
        /// <summary>
        /// Always returns a new list, so sorting, shuffling or trimming it never reorders the
        /// cached dataList.
        /// </summary>
        public List<Badges> FillData(Predicate<Badges> pred, Comparison<Badges> comp = null , int limit = -1, bool isShuffle = false)
        {
            List<Badges> l = new List<Badges>();
            if (pred != null)
            {
                Fill();
                // Fast path: when only one row is wanted and its order does not matter, List.Find
                // stops at the first match instead of collecting all of them.
                if(limit == 1 && !isShuffle && comp == null)
                {
                    var o = dataList.Find(pred);
                    if (o != null) { l.Add(o); }
                }
                else
                {
                    l.AddRange(dataList.FindAll(pred));
                }
            }
            else
            {
                l.AddRange(Fill());
            }
            // Shuffle wins over comp: when isShuffle is true the comparer is ignored.
            if (isShuffle) { l.Shuffle(); }
            else if (comp != null)
            {
                l.Sort(comp);
            }
            // Trims to the first limit rows after ordering, e.g. 10 matches with limit 3 runs
            // RemoveRange(3, 7) and keeps 3; a limit of 0 or less, including the default -1, keeps
            // everything here.
            if(limit > 0 && limit < l.Count) {
                l.RemoveRange(limit, l.Count - limit);
            }
            return l;
        }
        
        public delegate void UpdateFunction(Badges obj);
        /// <summary>
        /// The delegate receives the stored row objects themselves, so any change it makes is
        /// visible through data and GetByID; a null delegate makes the call do nothing beyond
        /// building the cache.
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<Badges> pred)
        {
            Fill();
            List<Badges> l = null;
            if (pred == null)
            {
                l = dataList;
            }
            else
            {
                l = dataList.FindAll(pred);
            }
            if(_updateFunc != null)
            {
                foreach (Badges o in l)
                {
                    _updateFunc(o);
                }
            }
        }
        
        /// <summary>
        /// l holds the list reference taken before the loop, so Delete setting dataList to null
        /// does not disturb the iteration; each Delete still throws while the table is read-only.
        /// </summary>
        public void DeleteData(Predicate<Badges> pred)
        {
            Fill();
            List<Badges> l = null;
            if (pred == null)
            {
                l = dataList;
            }
            else
            {
                l = dataList.FindAll(pred);
            }
            foreach (Badges o in l)
            {
                this.Delete(o);
            }
        }
        
        
        /// <summary>
        /// Returns the first row whose badge_name matches in the dictionary's enumeration order, or
        /// null; the other GetBy helpers below work the same way for their field.
        /// </summary>
        public Badges GetByBadge_Name(string _badge_name)
        {
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.badge_name == _badge_name) { return o.Value; }
            }
            
            return null;
        }
        
        public Badges GetByTier(int _tier)
        {
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.tier == _tier) { return o.Value; }
            }
            
            return null;
        }
        
        public Badges GetByBadge_Type(BadgeType _badge_type)
        {
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.badge_type == _badge_type) { return o.Value; }
            }
            
            return null;
        }
        
        public Badges GetByDescription(string _description)
        {
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.description == _description) { return o.Value; }
            }
            
            return null;
        }
        
        public Badges GetByValue(int _value)
        {
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.value == _value) { return o.Value; }
            }
            
            return null;
        }
        
        public Badges GetByPrice(int _price)
        {
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.price == _price) { return o.Value; }
            }
            
            return null;
        }

        
        /// <summary>
        /// Scans every row and keeps the last match, so with duplicates it returns the opposite end
        /// from GetByBadge_Name; the other GetLastBy helpers follow the same pattern.
        /// </summary>
        public Badges GetLastByBadge_Name(string _badge_name)
        {
            Badges last = null;
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.badge_name == _badge_name) { last = o.Value; }
            }
            
            return last;
        }
        
        public Badges GetLastByTier(int _tier)
        {
            Badges last = null;
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.tier == _tier) { last = o.Value; }
            }
            
            return last;
        }
        
        public Badges GetLastByBadge_Type(BadgeType _badge_type)
        {
            Badges last = null;
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.badge_type == _badge_type) { last = o.Value; }
            }
            
            return last;
        }
        
        public Badges GetLastByDescription(string _description)
        {
            Badges last = null;
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.description == _description) { last = o.Value; }
            }
            
            return last;
        }
        
        public Badges GetLastByValue(int _value)
        {
            Badges last = null;
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.value == _value) { last = o.Value; }
            }
            
            return last;
        }
        
        public Badges GetLastByPrice(int _price)
        {
            Badges last = null;
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.price == _price) { last = o.Value; }
            }
            
            return last;
        }



        /// <summary>
        /// Collects every matching row into a new list, empty when none match; the other FillBy
        /// helpers do the same for their field.
        /// </summary>
        public List<Badges> FillByBadge_Name(string _badge_name)
        {
            List<Badges> l = new List<Badges>();
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.badge_name == _badge_name) { l.Add(o.Value); }
            }
            
            return l;
        }
        
        public List<Badges> FillByTier(int _tier)
        {
            List<Badges> l = new List<Badges>();
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.tier == _tier) { l.Add(o.Value); }
            }
            
            return l;
        }
        
        public List<Badges> FillByBadge_Type(BadgeType _badge_type)
        {
            List<Badges> l = new List<Badges>();
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.badge_type == _badge_type) { l.Add(o.Value); }
            }
            
            return l;
        }
        
        public List<Badges> FillByDescription(string _description)
        {
            List<Badges> l = new List<Badges>();
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.description == _description) { l.Add(o.Value); }
            }
            
            return l;
        }
        
        public List<Badges> FillByValue(int _value)
        {
            List<Badges> l = new List<Badges>();
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.value == _value) { l.Add(o.Value); }
            }
            
            return l;
        }
        
        public List<Badges> FillByPrice(int _price)
        {
            List<Badges> l = new List<Badges>();
            foreach (KeyValuePair<int, Badges> o in data)
            {
                if(o.Value.price == _price) { l.Add(o.Value); }
            }
            
            return l;
        }


        /// <summary>
        /// Returns 0 for badge types outside the list below, when the player has no CurrentBadges
        /// entry for the type, or when no Badges row matches its type and current tier.
        /// </summary>
        public float GetBadgeDiscount(BadgeType type)
        {
            float discount = 0;

            if(type == BadgeType.Glutony || type == BadgeType.Hacker || type == BadgeType.Geek || type == BadgeType.Gamer || type == BadgeType.Tech || type == BadgeType.Fashionist || type == BadgeType.HomeLoving || type == BadgeType.OnRoute || type == BadgeType.AsNew || type == BadgeType.Editor || type == BadgeType.Cool)
            {
                CurrentBadges currBadge = ManagerSingleton<DataManager>.get.db.CurrentBadges.GetByBadge_Type(type);
                if (currBadge != null)
                {
                    // Matches on both type and the player's current_tier, so each tier of a badge
                    // type needs its own row.
                    Badges badge = GetData(x => x.badge_type == type && x.tier == currBadge.current_tier);
                    if (badge != null)
                    {
                        // value is stored as a whole percentage, e.g. value 15 gives a discount of
                        // 0.15.
                        discount = badge.value * 0.01f;
                    }
                }
            }
            
            return discount;
        }

        /// <summary>
        /// Starts from 1, so the result stays neutral when the player lacks the Friendly badge or
        /// its tier has no row.
        /// </summary>
        public float GetRelationIncreaseMultiplier()
        {
            //RELATION INCREASE
            float multiplier = 1;

            CurrentBadges currBadge = ManagerSingleton<DataManager>.get.db.CurrentBadges.GetByBadge_Type(BadgeType.Friendly);
            if (currBadge != null)
            {
                Badges badge = GetData(x => x.badge_type == BadgeType.Friendly && x.tier == currBadge.current_tier);
                if (badge != null)
                {
                    multiplier += badge.value * 0.01f;
                }
            }
            return multiplier;
        }

        /// <summary>
        /// Same lookup and percentage scaling as GetBadgeDiscount but for any badge type, e.g.
        /// value 25 gives 0.25, and 0 when the badge or row is missing.
        /// </summary>
        public float GetBadgeValueAsDecimal(BadgeType type)
        {
            float result = 0;
            
            CurrentBadges currBadge = ManagerSingleton<DataManager>.get.db.CurrentBadges.GetByBadge_Type(type);
            if (currBadge != null)
            {
                Badges badge = GetData(x => x.badge_type == type && x.tier == currBadge.current_tier);
                if (badge != null)
                {
                    result = badge.value * 0.01f;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the row's raw value, falling back to defaultValue when the player lacks the
        /// badge or its tier has no row; a row whose value is 0 still returns 0.
        /// </summary>
        public int GetBadgeValue(BadgeType type, int defaultValue = 0)
        {
            int result = defaultValue;
            
            CurrentBadges currBadge = ManagerSingleton<DataManager>.get.db.CurrentBadges.GetByBadge_Type(type);
            if (currBadge != null)
            {
                Badges badge = GetData(x => x.badge_type == type && x.tier == currBadge.current_tier);
                if (badge != null)
                {
                    result = badge.value;
                }
            }
            return result;
        }

        /// <summary>
        /// Checks only the player's CurrentBadges entry, so it can be true even when no Badges row
        /// exists for the current tier.
        /// </summary>
        public bool HasBadge(BadgeType type)
        {
            return ManagerSingleton<DataManager>.get.db.CurrentBadges.GetByBadge_Type(type) != null;
        }

    }
}
