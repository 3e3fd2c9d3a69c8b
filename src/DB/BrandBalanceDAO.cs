/*
 * Keeps the BrandBalance rows loaded from tab-separated text in a dictionary keyed by integer id,
 * with a lazily built list cache that the predicate queries share. Loading runs FillTranslator on
 * the header and AddParseData per line; Init marks the table read-only, so Save, Delete and
 * DeleteData throw while that flag holds. Field lookups for brand_level, score and fame_level scan
 * the dictionary on each call, returning the first match, the last match or all matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB
{
    public class BrandBalanceDAO : DAOTable<BrandBalance>
    {
        DAO db;
        /// <summary>
        /// Rows by id; the dataList cache copies its values and is reset whenever rows are added or
        /// removed through Save, Delete or Clean.
        /// </summary>
        private Dictionary<int, BrandBalance> data;
        public BrandBalanceDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, BrandBalance>();
      dataList = null;
      Init();
        }
        
        protected override void Init()
        {
            tableName = "BrandBalance";
            isReadOnly = true;
        }
        
        public override int FillTranslator(string campos, int[] translator)
        {
            return new BrandBalance().FillTranslator(campos, translator);
        }
        
        /// <summary>
        /// A later line with an id already stored replaces the earlier row, and au is raised to the
        /// highest id seen, e.g. loading ids 2, 8, 4 leaves it at 8 if it started lower.
        /// </summary>
        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            BrandBalance o = new BrandBalance();
            if (!o.ParseData(lineData, translator, numberOfFields)) return;
            data[o.id] = o;
            if(o.id > au) { au = o.id; }
        }
        
        public override List<BrandBalance> GetListData()
        {
            return data.Values.ToList();
        }

        public override string GetColumnNamesFormat()
        {
            return new BrandBalance().GetColumnNames();
        }
        
        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }

        public override void FinishLoad()
        {
        }
        
        void AutoIncrement(BrandBalance o)
        {
            au = o.AutoIncrement(au);
        }
        
        /// <summary>
        /// With autoinc on, BrandBalance.AutoIncrement gives an id-0 row the next free number
        /// before it is stored, e.g. au 8 stores it under 9.
        /// </summary>
        public virtual void Save(BrandBalance o, bool autoinc = true)
        {
            if(isReadOnly) { throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica"); }
            if (autoinc)
            {
                AutoIncrement(o);
            }
            data[o.id] = o;
            dataList = null;
        }
        
        /// <summary>
        /// Removes by id, so any row object with the same id removes the stored one; returns false
        /// when no such id exists.
        /// </summary>
        public virtual bool Delete(BrandBalance o)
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

        public BrandBalance GetByID(int _pk)
        {
            BrandBalance o = null;
            data.TryGetValue(_pk, out o);
            return o;
        }

        /// <summary>
        /// The cached list is built on first use and returned by reference; it is shared with
        /// GetIdsList, FillData, UpdateData and DeleteData.
        /// </summary>
        public List<BrandBalance> Fill()
        {
            if (dataList == null)
            {
                dataList = data.Values.ToList();
            }
            return dataList;
        }

        public List<int> GetIdsList(Predicate<BrandBalance> pred)
        {
            List<int> ids = new List<int>();
            Fill();
            List<BrandBalance> l = null;
            if (pred == null)
            {
                l = dataList;
            }
            else
            {
                l = dataList.FindAll(pred);
            }
      
            foreach (BrandBalance o in l)
            {
                ids.Add(o.id);	
            }
            
            return ids;
        }
         
        /// <summary>
        /// With no comparer or shuffle this is a single List.Find; otherwise every match is ordered
        /// and the first one is returned, or null when nothing matches.
        /// </summary>
        public BrandBalance GetData(Predicate<BrandBalance> pred, Comparison<BrandBalance> comp = null, bool isShuffle = false)
        {
            var l = FillData(pred, comp, limit: 1, isShuffle);
            if(l.Count > 0)
            {
               return l[0];
            }
            return null;
        }
        
        /// <summary>
        /// A null predicate copies every cached row; the result is a fresh list, so ordering or
        /// trimming it leaves the cache as it was.
        /// </summary>
        public List<BrandBalance> FillData(Predicate<BrandBalance> pred, Comparison<BrandBalance> comp = null , int limit = -1, bool isShuffle = false)
        {
            List<BrandBalance> l = new List<BrandBalance>();
            if (pred != null)
            {
                Fill();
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
            // A shuffle takes precedence and the comparer is not applied.
            if (isShuffle) { l.Shuffle(); }
            else if (comp != null)
            {
                l.Sort(comp);
            }
            // Only limits above 0 trim; e.g. limit 2 over 5 rows removes the last 3.
            if(limit > 0 && limit < l.Count) {
                l.RemoveRange(limit, l.Count - limit);
            }
            return l;
        }
        
        public delegate void UpdateFunction(BrandBalance obj);
        /// <summary>
        /// Runs the delegate on each matching stored row in cache order; rows are shared objects,
        /// not copies.
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<BrandBalance> pred)
        {
            Fill();
            List<BrandBalance> l = null;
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
                foreach (BrandBalance o in l)
                {
                    _updateFunc(o);
                }
            }
        }
        
        /// <summary>
        /// Collects the targets before deleting, and each Delete throws while the table is
        /// read-only.
        /// </summary>
        public void DeleteData(Predicate<BrandBalance> pred)
        {
            Fill();
            List<BrandBalance> l = null;
            if (pred == null)
            {
                l = dataList;
            }
            else
            {
                l = dataList.FindAll(pred);
            }
            foreach (BrandBalance o in l)
            {
                this.Delete(o);
            }
        }
        
        
        /// <summary>
        /// First row with that brand_level in dictionary enumeration order, or null; the score and
        /// fame_level versions work the same way.
        /// </summary>
        public BrandBalance GetByBrand_Level(int _brand_level)
        {
            foreach (KeyValuePair<int, BrandBalance> o in data)
            {
                if(o.Value.brand_level == _brand_level) { return o.Value; }
            }
            
            return null;
        }
        
        public BrandBalance GetByScore(int _score)
        {
            foreach (KeyValuePair<int, BrandBalance> o in data)
            {
                if(o.Value.score == _score) { return o.Value; }
            }
            
            return null;
        }
        
        public BrandBalance GetByFame_Level(int _fame_level)
        {
            foreach (KeyValuePair<int, BrandBalance> o in data)
            {
                if(o.Value.fame_level == _fame_level) { return o.Value; }
            }
            
            return null;
        }

        
        /// <summary>
        /// Walks all rows and keeps the final match, so with several rows of one brand_level it can
        /// return a different row from GetByBrand_Level.
        /// </summary>
        public BrandBalance GetLastByBrand_Level(int _brand_level)
        {
            BrandBalance last = null;
            foreach (KeyValuePair<int, BrandBalance> o in data)
            {
                if(o.Value.brand_level == _brand_level) { last = o.Value; }
            }
            
            return last;
        }
        
        public BrandBalance GetLastByScore(int _score)
        {
            BrandBalance last = null;
            foreach (KeyValuePair<int, BrandBalance> o in data)
            {
                if(o.Value.score == _score) { last = o.Value; }
            }
            
            return last;
        }
        
        public BrandBalance GetLastByFame_Level(int _fame_level)
        {
            BrandBalance last = null;
            foreach (KeyValuePair<int, BrandBalance> o in data)
            {
                if(o.Value.fame_level == _fame_level) { last = o.Value; }
            }
            
            return last;
        }



        /// <summary>
        /// Returns a new list of all rows with that brand_level, empty when none match; FillByScore
        /// and FillByFame_Level mirror it.
        /// </summary>
        public List<BrandBalance> FillByBrand_Level(int _brand_level)
        {
            List<BrandBalance> l = new List<BrandBalance>();
            foreach (KeyValuePair<int, BrandBalance> o in data)
            {
                if(o.Value.brand_level == _brand_level) { l.Add(o.Value); }
            }
            
            return l;
        }
        
        public List<BrandBalance> FillByScore(int _score)
        {
            List<BrandBalance> l = new List<BrandBalance>();
            foreach (KeyValuePair<int, BrandBalance> o in data)
            {
                if(o.Value.score == _score) { l.Add(o.Value); }
            }
            
            return l;
        }
        
        public List<BrandBalance> FillByFame_Level(int _fame_level)
        {
            List<BrandBalance> l = new List<BrandBalance>();
            foreach (KeyValuePair<int, BrandBalance> o in data)
            {
                if(o.Value.fame_level == _fame_level) { l.Add(o.Value); }
            }
            
            return l;
        }

    }
}
