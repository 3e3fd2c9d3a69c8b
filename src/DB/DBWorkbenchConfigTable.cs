/*
 * Stores workbench settings as id-keyed rows that pair a WorkbenchParamKey with an int value, both
 * in memory and as tab-separated lines. WorkbenchConfig is one row: ParseData reads it through the
 * slot map built by FillTranslator, and FormatData writes it in the same order. WorkbenchConfigDAO
 * keeps rows in a dictionary, assigns ids from the counter au on Save, and caches a list view in
 * dataList that Save, Delete and Clean reset. SetConfigValue and GetConfigValue treat the table as
 * a key-to-value map and act on the first row found for a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
namespace DB
{
    [Serializable]
    public class WorkbenchConfig : DAOData 
    {
        [SerializeField]
	    private int _id;
        [SerializeField]
	    private WorkbenchParamKey _key;
        [SerializeField]
	    private int _value;
        /// <summary>
        /// Settable only while the id is 0, and a second assignment throws ArgumentException.
        /// Internal writes to _id skip this check.
        /// </summary>
        public int id
        {
            get => _id;
            set
            {
                if (_id == 0)
                    _id = value;
                else
                    throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
            }
        }
        public WorkbenchParamKey key { get => _key; set => _key = value; }
        public int value { get => _value; set => _value = value; }
        public WorkbenchConfig() { }
        /// <summary>
        /// Copies the three fields, so changing the copy's value leaves the original row untouched.
        /// </summary>
        public WorkbenchConfig(WorkbenchConfig o)
        {
            _id = o.id;
            _key = o.key;
            _value = o.value;
        }
        /// <summary>
        /// Slots are 0 id, 1 key and 2 value. A negative translator entry keeps that field's
        /// default, and a short line is logged and returns false, so AddParseData skips it.
        /// </summary>
        public override bool ParseData(string tsv,int [] traductor,int numberOfFields)
        {
            string [] campos = tsv.Split('\t');
            if (campos.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data WorkbenchConfig " + campos.Length.ToString() + " " + numberOfFields.ToString() + "</color>");
                return false;
            }
            int posInData = 0;
            
            if (traductor[posInData] >=0 )
                _id = parseint(campos[traductor[posInData]]);
            ++posInData;
            
            if (traductor[posInData] >=0 )
                _key = parseenum<WorkbenchParamKey>(campos[traductor[posInData]]);
            ++posInData;
            
            if (traductor[posInData] >=0 )
                _value = parseint(campos[traductor[posInData]]);
            ++posInData;
            return true;
        }
        /// <summary>
        /// Id 0 takes au+1, so au 7 gives id 8 and returns 8. An id at or above au lifts the
        /// counter to id+1, so id 12 with au 7 returns 13. A lower id leaves au unchanged.
        /// </summary>
        public int AutoIncrement(int au)
        {
            if (_id == 0)
            {
                au++;
                _id = au;
            }
            else if (_id >= au)
                au = _id + 1;
            return au;
        }
        /// <summary>
        /// Needs at least three slots. A header of value, id, key maps the slots to [1, 2, 0] and
        /// returns 3. A missing name leaves -1, so that field keeps its default on parse.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator){
            int posInData = 0;
            List<string> camposInData = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; ++i)
                translator[i] = -1;
            
            translator[posInData] = camposInData.IndexOf("id");
            posInData++;
            translator[posInData] = camposInData.IndexOf("key");
            posInData++;
            translator[posInData] = camposInData.IndexOf("value");
            posInData++;
            return camposInData.Count;
        }
        /// <summary>
        /// Uses the same column order as GetColumnNames, each value followed by a tab. key is
        /// written with its ToString text.
        /// </summary>
        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_id);
            sb.Append('\t');
            sb.Append(_key);
            sb.Append('\t');
            sb.Append(_value);
            sb.Append('\t');
            return sb.ToString();
        }
        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id");
            sb.Append('\t');
            sb.Append("key");
            sb.Append('\t');
            sb.Append("value");
            sb.Append('\t');
            return sb.ToString();
        }
    }
    
    /// <summary>
    /// Rows are keyed by id in data, and au and dataList come from the base class.
    /// </summary>
    public class WorkbenchConfigDAO : DAOTable<WorkbenchConfig>
    {
        private DAO db;
        Dictionary<int, WorkbenchConfig> data;
        public WorkbenchConfigDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, WorkbenchConfig>();
            dataList = null;
            Init();
        }
        protected override void Init()
        {
            tableName = "WorkbenchConfig";
            isReadOnly = false;
        }
        public override int FillTranslator(string campos, int[] translator)
        {
            return new WorkbenchConfig().FillTranslator(campos, translator);
        }
        /// <summary>
        /// Duplicate ids in the input keep the last line read. au becomes the largest id seen, so
        /// later Save calls continue past it.
        /// </summary>
        public override void AddParseData(string lineData, int [] translator, int numberOfFields)
        {
            WorkbenchConfig o = new WorkbenchConfig();
            if (!o.ParseData(lineData, translator, numberOfFields))
                return;
            data[o.id] = o;
            if (o.id > au)
                au = o.id;
        }
        /// <summary>
        /// Returns a new list on each call, independent of the dataList cache.
        /// </summary>
        public override List<WorkbenchConfig> GetListData(){
            return data.Values.ToList();
        }
        public override string GetColumnNamesFormat() 
        {
            WorkbenchConfig o = new WorkbenchConfig();
            return o.GetColumnNames();
        }
        /// <summary>
        /// Clears rows and cache but does not reset au, so later ids keep counting from it.
        /// </summary>
        public override void Clean() 
        {
            data.Clear();
            dataList = null;
        }
        
        /// <summary>
        /// If the Table need Parent associations, do it when the table is load
        /// </summary>
        public override void FinishLoad() {
        }
        
        private void AutoIncrement(WorkbenchConfig o)
        {
            au = o.AutoIncrement(au);
        }
        
        
        /// <summary>
        /// Throws if read-only. With autoinc false, a row with id 0 is stored under key 0. Saving
        /// an object whose id exists replaces the stored row.
        /// </summary>
        public virtual void Save(WorkbenchConfig o, bool autoinc = true)
        {
            if (isReadOnly)
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (autoinc)
                AutoIncrement(o);
            data[o.id] = o;
            dataList = null;
        }
        
        /// <summary>
        /// Removes whichever row has o's id and reports whether one existed.
        /// </summary>
        public virtual bool Delete(WorkbenchConfig o)
        {
            if (isReadOnly)
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList = null;
                return true;
            }
            return false;
        }
        
        public WorkbenchConfig GetByID(int _pk)
        {
            WorkbenchConfig workbenchConfig = null;
            data.TryGetValue(_pk, out workbenchConfig);
            return workbenchConfig;
        }
        
        /// <summary>
        /// Returns a shared cached list, rebuilt only when dataList is null. Adding to or removing
        /// from it does not change data.
        /// </summary>
        public List<WorkbenchConfig> Fill()
        {
            if (dataList == null)
                dataList = data.Values.ToList();
            return dataList;
        }
        
        /// <summary>
        /// Return the id list of data filtered by predicate
        /// </summary>
        public List<int> GetIdsList(Predicate<WorkbenchConfig> pred)
        {
            // A null pred returns every id, in the cache's order.
            List <int> result = new List<int>();
            Fill();
            List <WorkbenchConfig> sdata = null;
            if (pred == null)
                sdata = dataList;
            else
                sdata = dataList.FindAll(pred);
            foreach (WorkbenchConfig o in sdata)
                result.Add(o.id);
            return result;
        }
        
        /// <summary>
        /// Get one data in the pred
        /// </summary>
        public WorkbenchConfig GetData(Predicate<WorkbenchConfig> pred, Comparison<WorkbenchConfig> comp = null, bool isShuffle = false)
        {
            // With limit 1, FillData takes a single match. With comp the result is the first row
            // after sorting, with shuffle it is a random match, and it is null when nothing
            // matches.
            List <WorkbenchConfig> sdata = FillData(pred, comp, 1, isShuffle);
            if (sdata.Count > 0)
                return sdata[0];
            return null;
        }

        /// <summary>
        /// Fill a list of the data in the pred
        /// </summary>
        public List<WorkbenchConfig> FillData(Predicate<WorkbenchConfig> pred, Comparison<WorkbenchConfig> comp = null, int limit = -1, bool isShuffle = false)
        {
            // Shuffle takes precedence over comp. A limit of 0 or less keeps all results;
            // otherwise the list is cut after ordering, so 5 matches with limit 2 keep two.
            // Returning a new list keeps the trimming away from the cache.
            List <WorkbenchConfig> sdata = new List<WorkbenchConfig>();
            if (pred != null)
            {
                Fill();
                if (limit == 1 && !isShuffle && comp == null)
                {
                    WorkbenchConfig obj = dataList.Find(pred);
                    if (obj != null)
                        sdata.Add(obj);
                }
                else
                    sdata.AddRange(dataList.FindAll(pred));
            }
            else
                sdata.AddRange(Fill());
            if (isShuffle)
                sdata.Shuffle();
            else if (comp != null)
                sdata.Sort(comp);
            if (limit > 0 && limit < sdata.Count)
                sdata.RemoveRange(limit, sdata.Count - limit);
            return sdata;
        }
        
        public delegate void UpdateFunction(WorkbenchConfig obj);
        
        /// <summary>
        /// Return the data filtered by predicate and apply _updateFunc
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<WorkbenchConfig> pred)
        {
            // The callback edits the stored objects directly. A null pred covers every row, and a
            // null callback leaves them as they are.
            Fill();
            List <WorkbenchConfig> sdata = null;
            if (pred == null)
                sdata = dataList;
            else
                sdata = dataList.FindAll(pred);
            if (_updateFunc != null)
                foreach (WorkbenchConfig o in sdata)
                    _updateFunc(o);
        }
        public void DeleteData(Predicate<WorkbenchConfig> pred)
        {
            // The loop runs over sdata, which Delete's reset of dataList does not touch, so a null
            // pred empties the table.
            Fill();
            List <WorkbenchConfig> sdata = null;
            if (pred == null)
                sdata = dataList;
            else
                sdata = dataList.FindAll(pred);
            foreach (WorkbenchConfig o in sdata)
                Delete(o);
        }
        /// <summary>
        /// Lookups by key or by value scan data in enumeration order. GetBy returns the first
        /// match, GetLastBy the last, and FillBy all of them; they return null or an empty list
        /// when none match.
        /// </summary>
        public WorkbenchConfig GetByKey(WorkbenchParamKey _key)
        {
            foreach (KeyValuePair<int, WorkbenchConfig> mKeyValue in data)
            {
                WorkbenchConfig v = mKeyValue.Value;
                if (v.key == _key)
                    return v;
            }
            return null;
        }
        public WorkbenchConfig GetByValue(int _value)
        {
            foreach (KeyValuePair<int, WorkbenchConfig> mKeyValue in data)
            {
                WorkbenchConfig v = mKeyValue.Value;
                if (v.value == _value)
                    return v;
            }
            return null;
        }
        public WorkbenchConfig GetLastByKey(WorkbenchParamKey _key)
        {
            WorkbenchConfig last = null;
            foreach (KeyValuePair<int, WorkbenchConfig> mKeyValue in data)
            {
                WorkbenchConfig v = mKeyValue.Value;
                if (v.key == _key)
                    last = v;
            }
            return last;
        }
        public WorkbenchConfig GetLastByValue(int _value)
        {
            WorkbenchConfig last = null;
            foreach (KeyValuePair<int, WorkbenchConfig> mKeyValue in data)
            {
                WorkbenchConfig v = mKeyValue.Value;
                if (v.value == _value)
                    last = v;
            }
            return last;
        }
        public List<WorkbenchConfig> FillByKey(WorkbenchParamKey _key)
        {
            List<WorkbenchConfig> result = new List<WorkbenchConfig>();
            foreach (KeyValuePair<int, WorkbenchConfig> mKeyValue in data)
            {
                WorkbenchConfig v = mKeyValue.Value;
                if (v.key == _key)
                    result.Add(v);
            }
            return result;
        }
        public List<WorkbenchConfig> FillByValue(int _value)
        {
            List<WorkbenchConfig> result = new List<WorkbenchConfig>();
            foreach (KeyValuePair<int, WorkbenchConfig> mKeyValue in data)
            {
                WorkbenchConfig v = mKeyValue.Value;
                if (v.value == _value)
                    result.Add(v);
            }
            return result;
        }
        
    	/// <summary>
    	/// Reads and writes through the WorkbenchConfig table of the DataManager singleton, not
    	/// this instance's data. A missing key gets a new row with id 0, which Save numbers. An
    	/// existing row is changed in place, so no Save is needed: with a stored 5 and
    	/// only_if_better, 3 keeps 5 and 7 stores 7, and without it any value overwrites.
    	/// </summary>
    	public void SetConfigValue(WorkbenchParamKey key, int value, bool only_if_better = false)
        {
            WorkbenchConfig rel = ManagerSingleton<DataManager>.get.db.WorkbenchConfig.GetByKey(key);
            if (rel == null)
            {
                rel = new WorkbenchConfig();
                rel.id = 0;
                rel.key = key;
                rel.value = value;
                ManagerSingleton<DataManager>.get.db.WorkbenchConfig.Save(rel);
            }
            else if ((only_if_better && value > rel.value) || !only_if_better)
                rel.value = value;
            
        }
        
    	/// <summary>
    	/// Reads from the DataManager singleton's table. A missing key returns 0, the same result
    	/// as a stored 0.
    	/// </summary>
    	public int GetConfigValue(WorkbenchParamKey key)
        {
            WorkbenchConfig rel = ManagerSingleton<DataManager>.get.db.WorkbenchConfig.GetByKey(key);
            return rel == null ? 0 : rel.value;
        }
    }
}
