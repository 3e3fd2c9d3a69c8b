/*
 * Keeps an editable in-memory table of DroneFeatureUnlocked rows keyed by integer id, loaded from
 * tab-separated lines and queried through a lazily rebuilt list cache. The inherited au counter
 * tracks the highest id. Loading raises it to the largest id read, and Save with autoinc numbers
 * new rows from it. IsFeatureUnlocked answers whether any row holds a given feature by scanning
 * the values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DB
{
    public class DroneFeatureUnlockedDAO : DAOTable<DroneFeatureUnlocked>
    {
        private DAO db;
        public delegate void UpdateFunction(DroneFeatureUnlocked obj);
        private Dictionary<int, DroneFeatureUnlocked> data;

        public DroneFeatureUnlockedDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, DroneFeatureUnlocked>();
            dataList = null;
            Init();
        }
        protected override void Init()
        {
            tableName = "DroneFeatureUnlocked";
            isReadOnly = false;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            return new DroneFeatureUnlocked().FillTranslator(campos, translator);
        }
        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            DroneFeatureUnlocked obj = new DroneFeatureUnlocked();
            if (!obj.ParseData(lineData, translator, numberOfFields)) return;
            data[obj.id] = obj;
            // Loaded ids 1, 2 and 4 leave au at 4, so the next auto-numbered Save gets 5.
            if (obj.id > au) au = obj.id;
        }
        public override List<DroneFeatureUnlocked> GetListData()
        {
            return data.Values.ToList<DroneFeatureUnlocked>();
        }

        public override string GetColumnNamesFormat()
        {
            return new DroneFeatureUnlocked().GetColumnNames();
        }
        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }
        public override void FinishLoad()
        {
        }
        private void AutoIncrement(DroneFeatureUnlocked o)
        {
            // Hands the counter to the row: an id of 0 gets au + 1, and an id at or above au
            // pushes au to id + 1.
            au = o.AutoIncrement(au);
        }
        /// <summary>
        /// With autoinc, a row with id 0 is numbered before it is stored. Passing false stores the
        /// row under its current id, so unnumbered rows share key 0, each replacing the one before.
        /// </summary>
        public virtual void Save(DroneFeatureUnlocked o, bool autoinc = true)
        {
            if (isReadOnly)
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (autoinc)
                AutoIncrement(o);
            // Replaces any row already under that id and drops the list cache.
            data[o.id] = o;
            dataList = null;
        }
        public virtual bool Delete(DroneFeatureUnlocked o)
        {
            if (isReadOnly)
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            // Returns false when no row has that id; a read-only table throws before this point.
            if (data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList = null;
                return true;
            }
            else
            {
                return false;
            }
        }

        public DroneFeatureUnlocked GetByID(int _pk)
        {
            DroneFeatureUnlocked o = null;
            // Returns null when the id is absent.
            data.TryGetValue(_pk, out o);
            return o;
        }

        public List<DroneFeatureUnlocked> Fill()
        {
            // Built lazily and shared: the returned list is the cache, rebuilt only after Save,
            // Delete or Clean reset it.
            if (dataList == null)
            {
                dataList = data.Values.ToList<DroneFeatureUnlocked>();
            }
            return dataList;
        }
        public List<int> GetIdsList(Predicate<DroneFeatureUnlocked> pred)
        {
            List<int> ret = new List<int>();
            Fill();
            List<DroneFeatureUnlocked> _dataList = null;
            // A null predicate returns every id.
            if(pred == null)
            {
                _dataList = dataList;
            }
            else
            {
                _dataList = dataList.FindAll(pred);
            }
            foreach (DroneFeatureUnlocked o in _dataList)
            {
                ret.Add(o.id);
            }
            return ret;
        }

        public DroneFeatureUnlocked GetData( Predicate<DroneFeatureUnlocked> pred, Comparison<DroneFeatureUnlocked> comp = null, bool isShuffle = false)
        {
            List<DroneFeatureUnlocked> r = FillData(pred, comp, 1, isShuffle);
            if (r.Count > 0)
            {
                return r[0];
            }
            else
            {
                return null;
            }
        }

        public List<DroneFeatureUnlocked> FillData(Predicate<DroneFeatureUnlocked> pred, Comparison<DroneFeatureUnlocked> comp = null, int limit = -1, bool isShuffle = false)
        {
            List<DroneFeatureUnlocked> retList = new List<DroneFeatureUnlocked>();
            if (pred != null)
            {
                Fill();
                // A single unordered result uses Find, which stops at the first match.
                if (limit == 1 && !isShuffle && comp == null)
                {
                    DroneFeatureUnlocked retData = dataList.Find(pred);
                    if (retData != null)
                    {
                        retList.Add(retData);
                    }
                }
                else
                {
                    retList.AddRange(dataList.FindAll(pred));
                }
            }
            else
            {
                retList.AddRange(Fill());
            }
            // Shuffling wins over comp, and a limit of 0 or less keeps all results.
            if (isShuffle)
            {
                retList.Shuffle();
            }
            else if (comp != null)
            {
                retList.Sort(comp);
            }
            if (limit > 0 && limit < retList.Count)
            {
                retList.RemoveRange(limit, retList.Count - limit);
            }
            return retList;
        }
        public void UpdateData(UpdateFunction _updateFunc, Predicate<DroneFeatureUnlocked> pred)
        {
            Fill();
            List<DroneFeatureUnlocked> _dataList = null;
            if (pred == null)
            {
                _dataList = dataList;
            }
            else
            {
                _dataList = dataList.FindAll(pred);
            }
            // Changes stored rows in place; a null callback does nothing, and a null predicate
            // selects all rows.
            if (_updateFunc != null)
            {
                foreach (DroneFeatureUnlocked o in _dataList)
                {
                    _updateFunc(o);
                }
            }
        }
        public void DeleteData(Predicate<DroneFeatureUnlocked> pred)
        {
            Fill();
            List<DroneFeatureUnlocked> _dataList = null;
            if (pred == null)
            {
                _dataList = dataList;
            }
            else
            {
                _dataList = dataList.FindAll(pred);
            }
            // The loop holds its own list reference, so Delete resetting the cache does not affect
            // it; a null predicate removes every row.
            foreach (DroneFeatureUnlocked o in _dataList)
            {
                Delete(o);
            }
        }
        //Funciones de busqueda por indices
        public DroneFeatureUnlocked GetByValue(DroneFeature _value)
        {
            // Scans in dictionary enumeration order and returns the first row holding that
            // feature, or null.
            foreach (var pair in data)
            {
                if (pair.Value.value == _value)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        public DroneFeatureUnlocked GetLastByValue(DroneFeature _value)
        {
            DroneFeatureUnlocked retObject = null;
            // Keeps overwriting the match, so the result is the last matching row in enumeration
            // order.
            foreach (var pair in data)
            {
                if (pair.Value.value == _value)
                {
                    retObject = pair.Value;
                }
            }
            return retObject;
        }

        public List<DroneFeatureUnlocked> FillByValue(DroneFeature _value)
        {
            List<DroneFeatureUnlocked> retList = new List<DroneFeatureUnlocked>();
            // Collects every row with that feature into a new list, which is empty when none
            // match.
            foreach (var pair in data)
            {
                if (pair.Value.value == _value)
                {
                    retList.Add(pair.Value);
                }
            }
            return retList;
        }

        public bool IsFeatureUnlocked(DroneFeature feature)
        {
            // A feature counts as unlocked when at least one row holds it, found by the linear
            // scan in GetByValue.
            return GetByValue(feature) != null;
        }
    }

}
