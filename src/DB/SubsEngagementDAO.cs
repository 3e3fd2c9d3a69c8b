/*
 * Holds SubsEngagement records in memory, keyed by EngagementAction, and answers lookups over
 * them. Records arrive one text line at a time. FillTranslator maps header columns to field slots
 * through a SubsEngagement. AddParseData then parses each line and stores it under its id, so a
 * later line with the same id replaces an earlier one. A lazily built list, dataList, backs the
 * predicate queries and is dropped whenever the dictionary changes. The GetBy, GetLastBy and
 * FillBy methods scan the dictionary itself, and Init marks the table read-only, so Save and
 * Delete throw while that flag stays set.
 */
using System;
using DB;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DB{
    public class SubsEngagementDAO : DAOTable<SubsEngagement>
	{
        private DAO db;
        
        /// <summary>
        /// Callback that UpdateData runs on each selected record; it changes records in place, and
        /// nothing is re-keyed or re-cached afterward.
        /// </summary>
        public delegate void UpdateFunction(SubsEngagement obj);
        
        /// <summary>
        /// Primary store, one record per EngagementAction id; the inherited dataList is a list
        /// snapshot of its values that Fill builds on demand.
        /// </summary>
        private Dictionary<EngagementAction, SubsEngagement> data;

        public SubsEngagementDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<EngagementAction, SubsEngagement>();
            // Starting the cache as null makes the first Fill build it from the dictionary.
            dataList = null;
            Init();
        }

        protected override void Init()
        {
            tableName = "SubsEngagement";
            // Save and Delete check this flag and throw ArgumentException while it is true.
            isReadOnly = true;
        }

        public override int FillTranslator(string campos,int[] translator)
        {
            SubsEngagement obj = new SubsEngagement();
            // Header mapping belongs to the record type, so a throwaway record does the work and
            // its column count is passed back unchanged.
            return obj.FillTranslator(campos,translator);
        }

        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            SubsEngagement obj = new SubsEngagement();
            // A line that fails to parse is dropped here without storing anything; a parsed one
            // overwrites any record already stored under the same id.
            if (!obj.ParseData(lineData,translator, numberOfFields)) return;
            data[obj.id] = obj;
        }

        public override List<SubsEngagement> GetListData()
        {
            // Builds a fresh list on each call, unlike Fill, which hands back the shared cached
            // one.
            return data.Values.ToList();
        }

        public override string GetColumnNamesFormat()
        {
            SubsEngagement obj = new SubsEngagement();
            return obj.GetColumnNames();
        }


        public override void Clean() {
            // Clearing the dictionary and the cache together keeps Fill from returning records
            // that were removed.
            data.Clear();
            dataList = null;
        }

        public override void FinishLoad()
        {
        }

        //GETTERS AND SETTERS AND GETBY, FILLBY AND GETLASTBY
        
        private void AutoIncrement(SubsEngagement o)
        {
        }


        public virtual void Save(SubsEngagement o, bool autoinc=true)
        {
            if(isReadOnly) { throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");}

            if(autoinc) AutoIncrement(o);

            // Saving replaces by id, so a record whose id is already stored overwrites the old
            // one; nulling dataList makes the next Fill rebuild with the change.
            data[o.id] = o;
            dataList=null;
        }

        public virtual bool Delete(SubsEngagement o)
        {
            if(isReadOnly) { throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");}
            // Lookup is by id only, so any object carrying a stored id removes the stored record;
            // an unknown id returns false and leaves the cache untouched.
            if(data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList=null;
                return true;
            }
            return false;
        }

        public SubsEngagement GetByID(EngagementAction _pk)
		{
			SubsEngagement obj = null;
			// TryGetValue leaves obj null when the id is absent, so a missing key yields null
			// rather than an exception.
			data.TryGetValue(_pk,out obj);
			return obj;
		}

        public List<SubsEngagement> Fill()
        {
            // The cache is rebuilt only after Clean, Save or Delete has nulled it; callers receive
            // the shared list, so adding to or removing from it changes what later queries see.
            if (dataList == null)
            {
                dataList= data.Values.ToList();
            }
            return dataList;
        }

        public List<EngagementAction> GetIdsList(Predicate<SubsEngagement> pred)
        {
            List<EngagementAction> ids = new List<EngagementAction>();
            
            Fill();
            List<SubsEngagement> eleccion;
            // A null predicate selects every cached record, in the cache's order.
            if (pred == null)
            {
                eleccion = dataList;
            }
            else
            {
                eleccion = dataList.FindAll(pred);
            }

            foreach (SubsEngagement occ in eleccion)
            {
                ids.Add(occ.id);
            }

            return ids;
        }

    
        public SubsEngagement GetData(Predicate<SubsEngagement> pred, Comparison<SubsEngagement>
            comp = null, bool isShuffle =false)
        {
            // Asks FillData for at most one record; with a comparer, all matches are sorted first,
            // so the result is the smallest under comp, and with isShuffle it is the first after
            // shuffling.
            List<SubsEngagement> eleccion = FillData(pred,comp,1,isShuffle);

            if(eleccion.Count>0)
            {
                return eleccion[0];
            }
            else
            {
                return null;
            }		
            
        }

        public List<SubsEngagement> FillData(Predicate<SubsEngagement> pred, Comparison<SubsEngagement> comp =null
            ,int limit=-1,bool isShuffle =false)
        {
            // Results go into a new list so that sorting, shuffling and trimming never reorder or
            // shrink the shared cache.
            List<SubsEngagement> eleccion= new List<SubsEngagement>();
            if (pred != null)
            {
                Fill();

                // With one result wanted and no ordering, Find stops at the first match instead of
                // collecting all of them.
                if (limit == 1 && isShuffle == false && comp == null){ // buscar la primera ocurrencia es más rapido
                    SubsEngagement oc = dataList.Find(pred);
                    if(oc!=null){
                        eleccion.Add(oc);
                    }
                }else{
                    eleccion.AddRange(dataList.FindAll(pred));
                }
            }
            else
            {
                eleccion.AddRange(Fill());
            }
				
            // Shuffle takes precedence: when isShuffle is true the comparer is ignored.
            if (isShuffle)
            {
                eleccion.Shuffle();
            }
            else if (comp != null)
            {
                eleccion.Sort(comp);
            }

            // Trimming applies only when limit is positive and below the count; e.g. 5 matches
            // with limit 2 remove 3 entries starting at index 2, while limit -1 or 0 keeps all.
            if(limit>0 && limit<eleccion.Count)
            {
                eleccion.RemoveRange(limit,eleccion.Count-limit);
            }
			
            return eleccion;
        }

        public void UpdateData(UpdateFunction _updateFunc, Predicate<SubsEngagement> pred)
        {
            Fill();
            List<SubsEngagement> eleccion;
            if (pred == null)
            {
                eleccion = dataList;
            }
            else
            {
                eleccion = dataList.FindAll(pred);
            }
			
            // A null callback turns the call into a no-op after selection.
            if (_updateFunc != null)
            {
                foreach (SubsEngagement occ in eleccion)
                {
                    _updateFunc(occ);
                }
            }
        }

        public void DeleteData(Predicate<SubsEngagement> pred)
        {
            Fill();
            List<SubsEngagement> eleccion;
            if (pred == null)
            {
                eleccion = dataList;
            }
            else
            {
                eleccion = dataList.FindAll(pred);
            }
			
            // eleccion keeps its own reference to the list being looped over, so Delete nulling
            // dataList does not disturb the loop; while isReadOnly is set, the first selected
            // record makes Delete throw.
            foreach (SubsEngagement occ in eleccion)
            {
                Delete(occ);
            }
        }

        public SubsEngagement GetByValue(Int32 _value)
        {
            // Returns the first match in the dictionary's enumeration order, or null; every GetBy
            // method below scans all entries this way instead of using an index.
            foreach (var pair in data)
            {
                if (pair.Value.value == _value)
                {
                    return pair.Value;
                }
            }
            return null;
        }
        public SubsEngagement GetByDailylimit(Int32 _DailyLimit)
        {
            foreach (var pair in data)
            {
                if (pair.Value.DailyLimit == _DailyLimit)
                {
                    return pair.Value;
                }
            }
            return null;
        }
        public SubsEngagement GetByComments_Key(String _comments_key)
        {
            foreach (var pair in data)
            {
                // Uses string equality, so a null argument matches records whose comments_key is
                // null.
                if (pair.Value.comments_key == _comments_key)
                {
                    return pair.Value;
                }
            }
            return null;
        }
        public SubsEngagement GetByComments_Amount(Int32 _comments_amount)
        {
            foreach (var pair in data)
            {
                if (pair.Value.comments_amount == _comments_amount)
                {
                    return pair.Value;
                }
            }
            return null;
        }
        

        public SubsEngagement GetLastByValue(Int32 _value)
        {
            // foundObject is overwritten on each match, so the last match in enumeration order
            // wins; null when nothing matches.
            SubsEngagement foundObject = null;
            foreach (var pair in data)
            {
                if (pair.Value.value == _value)
                {
                    foundObject = pair.Value;
                }
            }
            return foundObject;

        }
        public SubsEngagement GetLastByDailylimit(Int32 _DailyLimit)
        {
            SubsEngagement foundObject = null;
            foreach (var pair in data)
            {
                if (pair.Value.DailyLimit == _DailyLimit)
                {
                    foundObject = pair.Value;
                }
            }
            return foundObject;

        }
        public SubsEngagement GetLastByComments_Key(String _comments_key)
        {
            SubsEngagement foundObject = null;
            foreach (var pair in data)
            {
                if (pair.Value.comments_key == _comments_key)
                {
                    foundObject = pair.Value;
                }
            }
            return foundObject;

        }
        public SubsEngagement GetLastByComments_Amount(Int32 _comments_amount)
        {
            SubsEngagement foundObject = null;
            foreach (var pair in data)
            {
                if (pair.Value.comments_amount == _comments_amount)
                {
                    foundObject = pair.Value;
                }
            }
            return foundObject;

        }
        
        public List<SubsEngagement> FillByValue(Int32 _value)
        {
            // Collects every match; an empty list, never null, means nothing matched.
            List<SubsEngagement> foundObjects = new List<SubsEngagement>();
            foreach (var pair in data)
            {
                if (pair.Value.value == _value)
                {
                    foundObjects.Add(pair.Value);
                }
            }
            return foundObjects;
        }
        public List<SubsEngagement> FillByDailylimit(Int32 _DailyLimit)
        {
            List<SubsEngagement> foundObjects = new List<SubsEngagement>();
            foreach (var pair in data)
            {
                if (pair.Value.DailyLimit == _DailyLimit)
                {
                    foundObjects.Add(pair.Value);
                }
            }
            return foundObjects;
        }
        public List<SubsEngagement> FillByComments_Key(String _comments_key)
        {
            List<SubsEngagement> foundObjects = new List<SubsEngagement>();
            foreach (var pair in data)
            {
                if (pair.Value.comments_key == _comments_key)
                {
                    foundObjects.Add(pair.Value);
                }
            }
            return foundObjects;
        }
        public List<SubsEngagement> FillByComments_Amount(Int32 _comments_amount)
        {
            List<SubsEngagement> foundObjects = new List<SubsEngagement>();
            foreach (var pair in data)
            {
                if (pair.Value.comments_amount == _comments_amount)
                {
                    foundObjects.Add(pair.Value);
                }
            }
            return foundObjects;
        }
    }
}
