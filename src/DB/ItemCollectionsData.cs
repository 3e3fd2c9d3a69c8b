/*
 * Reads and writes tab-separated records of three fields (id, unlock, missionName) and keeps them
 * in an in-memory table keyed by id, with lookup and query helpers. The table's FillTranslator
 * maps header column names to positions in a translator array. ParseData then uses that array to
 * pick each field out of a data line. AddParseData stores each row that parses, replacing any
 * earlier row with the same id. A cached list (dataList) built from the dictionary backs the
 * predicate queries; Save, Delete and Clean reset it to null so the next Fill rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;

namespace DB
{

[System.Serializable]
public class ItemCollectionsData : DAOData
{
	[SerializeField]
	private ItemCollection _id;
	[SerializeField]
	private UnlockType _unlock;
	[SerializeField]
	private string _missionName;
		public ItemCollection id { 
			get{ return this._id; }
	} 

		public UnlockType unlock { 
			get{ return this._unlock; }
	} 

		public string missionName { 
			get{ return this._missionName; }
	} 


        public ItemCollectionsData()
        {
        }

        /// <summary>
        /// Copies all three fields from o; o must not be null.
        /// </summary>
        public ItemCollectionsData(ItemCollectionsData o)
        {
			_id = o.id;
			_unlock = o.unlock;
			_missionName = o.missionName;
        }

/// <summary>
/// Rejects the line, with a log message, when it has fewer tab-separated fields than
/// numberOfFields. Translator slots are read in the order id, unlock, missionName, the same order
/// FillTranslator writes them. A slot of -1 leaves that field at its current value. Example: the
/// header "missionName\tid\tunlock" gives translator [1,2,0], so id comes from column 1, unlock
/// from column 2 and missionName from column 0.
/// </summary>
public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] camposAux = tsv.Split('\t');
            if (camposAux.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data ItemCollectionsData " + camposAux.Length + " " + numberOfFields + "</color>");
                return false;
            }
			int traductorPos = 0;

		if (traductor[traductorPos]>=0) _id = parseenum<ItemCollection>(camposAux[traductor[traductorPos]]);

		traductorPos++;
		if (traductor[traductorPos]>=0) _unlock = parseenum<UnlockType>(camposAux[traductor[traductorPos]]);

		traductorPos++;
		if (traductor[traductorPos]>=0) _missionName = parsestring(camposAux[traductor[traductorPos]]);

		traductorPos++;
            return true;
        }

	/// <summary>
	/// Returns its argument unchanged.
	/// </summary>
	public int AutoIncrement(int au)
	{
		return au;
	}

        /// <summary>
        /// Every slot is first set to -1, so a missing column and any slot past the third are
        /// skipped by ParseData. The translator needs at least three slots. Returns the number of
        /// header columns, including columns this row does not use.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator)
		{
            // Trim strips whitespace, tabs included, from both ends, so a trailing tab in the
            // header does not add an empty column name.
            List<string> columnNames = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; i++)
            {
                translator[i] = -1;
            }
			int traductorPos = 0;

			translator[traductorPos] = columnNames.IndexOf("id");

			traductorPos++;
			translator[traductorPos] = columnNames.IndexOf("unlock");

			traductorPos++;
			translator[traductorPos] = columnNames.IndexOf("missionName");

			traductorPos++;
			return columnNames.Count;
		}

		/// <summary>
		/// Writes the fields in the same order as GetColumnNames, each followed by a tab, so the
		/// result ends with a tab. Enums are appended through ToString. A null missionName gives an
		/// empty field, and newlines become a literal backslash-n so the record stays on one line.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder temp = new StringBuilder();

			temp.Append(_id);
			temp.Append('\t');

			temp.Append(_unlock);
			temp.Append('\t');

			if (_missionName != null) 
			     temp.Append(_missionName.Replace("\n","\\n"));
			temp.Append('\t');


			return temp.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder temp = new StringBuilder();

			temp.Append("id");
			temp.Append('\t');

			temp.Append("unlock");
			temp.Append('\t');

			temp.Append("missionName");
			temp.Append('\t');

			return temp.ToString();
		}
}

public class ItemCollectionsDataDAO : DAOTable<ItemCollectionsData>
{

        private DAO db;

        /// <summary>
        /// One row per id; a second row with the same id overwrites the first.
        /// </summary>
        private Dictionary<ItemCollection, ItemCollectionsData> data;


        public ItemCollectionsDataDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<ItemCollection, ItemCollectionsData>();
            dataList = null;
			Init ();//keep init last
        }
        protected override void Init()
        {
            tableName = "ItemCollectionsData";
            // With this flag set, Save and Delete throw instead of changing data.
            isReadOnly = true;
        }

		public override int FillTranslator (string campos, int[] translator)
		{
			return new ItemCollectionsData().FillTranslator(campos, translator);
		}

		/// <summary>
		/// A row that fails to parse is not stored. A stored row replaces any row with the same id.
		/// The cached dataList is not reset here.
		/// </summary>
		public override void AddParseData (string lineData, int[] translator, int numberOfFields)
		{
			ItemCollectionsData collectionData = new ItemCollectionsData();
			if (collectionData.ParseData(lineData, translator, numberOfFields)) 
				data[collectionData.id] = collectionData;
		}

		/// <summary>
		/// Builds a new list on each call, unlike Fill, which returns the shared cached list.
		/// </summary>
		public override List<ItemCollectionsData> GetListData ()
		{
			return data.Values.ToList();
		}

        public override string GetColumnNamesFormat()
        {
            return new ItemCollectionsData().GetColumnNames();
        }

        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }


		public override void FinishLoad ()
		{
		}



        private void AutoIncrement(ItemCollectionsData o)
        {
        }


	
	/// <summary>
	/// Throws while isReadOnly is set. Otherwise it stores o under its id, replacing any row with
	/// that id, and drops the cache. The private AutoIncrement it calls does nothing.
	/// </summary>
	public virtual void Save(ItemCollectionsData o, bool autoinc = true)
	{
     	if (isReadOnly)
         {
            throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

        }
		if (autoinc) AutoIncrement(o);
		data[o.id] = o; 
	 	dataList = null;

	}


	/// <summary>
	/// Throws while isReadOnly is set. Returns false when no row has o's id.
	/// </summary>
	public virtual bool Delete(ItemCollectionsData o)
	{
     	if (isReadOnly)
         {
            throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
        }
		if (data.ContainsKey(o.id))
		{
			data.Remove(o.id);

			dataList = null;
			return true;
		}
		else
			return false;
	}

		/// <summary>
		/// Returns null when the id is absent.
		/// </summary>
		public ItemCollectionsData GetByID(ItemCollection _pk)
		{ 
			ItemCollectionsData res = null;  
			data.TryGetValue(_pk, out res);  
			return res; 
		}

		/// <summary>
		/// Returns the cached list itself, in dictionary enumeration order, so changes a caller
		/// makes to it change what later queries see until the cache is rebuilt.
		/// </summary>
		public List<ItemCollectionsData> Fill()
		{
			if (dataList == null) 
				dataList = data.Values .ToList();
    		return dataList;
		}

	/// <summary>
	/// A null predicate returns the ids of all rows.
	/// </summary>
	public List<ItemCollection> GetIdsList(Predicate<ItemCollectionsData> pred)
    {
        List<ItemCollection> res = new List<ItemCollection>();
        Fill();
        List<ItemCollectionsData> aux = null;
        if (pred != null)
            aux = dataList.FindAll(pred);
        else
            aux = dataList;
        foreach (ItemCollectionsData o in aux)
        {
            res.Add(o.id);
        }
        return res;
    }

        /// <summary>
        /// Asks FillData for at most one row; returns null when nothing matches.
        /// </summary>
        public ItemCollectionsData GetData(Predicate<ItemCollectionsData> pred, Comparison<ItemCollectionsData> comp = null, bool isShuffle = false)
        {
        	List<ItemCollectionsData> temp = FillData(pred, comp, 1, isShuffle);
	 	if (temp.Count > 0)
                return temp[0];
            else
                return null;
        }

        /// <summary>
        /// When exactly one row is wanted, with no sorting or shuffle, Find stops at the first
        /// match. Shuffle takes precedence, so comp is ignored when isShuffle is true. A limit of
        /// zero or below means no limit. Example: five matches with limit 2 gives RemoveRange(2,
        /// 3), which keeps the first two.
        /// </summary>
        public List<ItemCollectionsData> FillData(Predicate<ItemCollectionsData> pred, Comparison<ItemCollectionsData> comp = null, int limit = -1, bool isShuffle = false)
        {
            List<ItemCollectionsData> res = new List<ItemCollectionsData>();
            if (pred != null)
            {
                Fill();
                if (limit == 1 && isShuffle == false && comp == null)
                {
                    ItemCollectionsData aux = dataList.Find(pred);
                    if (aux != null)
                        res.Add(aux);
                }
                else
                    res.AddRange(dataList.FindAll(pred));
            }
            else
                res.AddRange(Fill());

            if (isShuffle)
                 res.Shuffle();
            else if (comp != null) 
                 res.Sort(comp);
            if (limit > 0 && limit < res.Count)
                res.RemoveRange(limit, res.Count - limit);
            return res;
        }

        public delegate void UpdateFunction(ItemCollectionsData obj);

        /// <summary>
        /// The update function receives the stored row objects, not copies. A null predicate passes
        /// every cached row to it. A null function does nothing.
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<ItemCollectionsData> pred)
        {
       		Fill();
        	List<ItemCollectionsData> aux = null;
            if (pred != null)
                aux = dataList.FindAll(pred);
            else
                aux = dataList;
	        if (_updateFunc != null)
	        {
        		foreach (ItemCollectionsData collectionData in aux)
        		{
		            _updateFunc(collectionData);
        		}
	        }
        }


        /// <summary>
        /// Each row goes through Delete, so this throws on a read-only table unless no row matches.
        /// </summary>
        public void DeleteData(Predicate<ItemCollectionsData> pred)
        {
       		Fill();
        	List<ItemCollectionsData> aux = null;
            if (pred != null)
                aux = dataList.FindAll(pred);
            else
                aux = dataList;
        	foreach (ItemCollectionsData collectionData in aux)
        	{
            	Delete(collectionData);
       		}
        }

		/// <summary>
		/// Returns the first match in dictionary enumeration order; GetLastByUnlock returns the
		/// last match and FillByUnlock returns all of them.
		/// </summary>
		public ItemCollectionsData GetByUnlock(UnlockType _unlock)
		{ 
			foreach (KeyValuePair<ItemCollection, ItemCollectionsData> pair in data)
			{
				if (pair.Value.unlock == _unlock)
				{
					return pair.Value; 
				}
			}

			return null; 
		}

		public ItemCollectionsData GetByMissionname(string _missionName)
		{ 
			foreach (KeyValuePair<ItemCollection, ItemCollectionsData> pair in data)
			{
				// String equality compares by value, and a null argument matches rows whose
				// missionName is null.
				if (pair.Value.missionName == _missionName)
				{
					return pair.Value; 
				}
			}

			return null; 
		}

		public ItemCollectionsData GetLastByUnlock(UnlockType _unlock)
		{ 
			ItemCollectionsData res = null;

			foreach (KeyValuePair<ItemCollection, ItemCollectionsData> pair in data)
			{
				if (pair.Value.unlock == _unlock)
				{
					res = pair.Value; 
				}
			}

			return res; 
		}

		public ItemCollectionsData GetLastByMissionname(string _missionName)
		{ 
			ItemCollectionsData res = null;

			foreach (KeyValuePair<ItemCollection, ItemCollectionsData> pair in data)
			{
				if (pair.Value.missionName == _missionName)
				{
					res = pair.Value; 
				}
			}

			return res; 
		}

		public List<ItemCollectionsData> FillByUnlock(UnlockType _unlock)
		{ 
			List<ItemCollectionsData> res = new List<ItemCollectionsData>();
			foreach (KeyValuePair<ItemCollection, ItemCollectionsData> pair in data)
			{
				if (pair.Value.unlock == _unlock)
				{
					res.Add(pair.Value); 
				}
			}

			return res; 
		}

		public List<ItemCollectionsData> FillByMissionname(string _missionName)
		{ 
			List<ItemCollectionsData> res = new List<ItemCollectionsData>();
			foreach (KeyValuePair<ItemCollection, ItemCollectionsData> pair in data)
			{
				if (pair.Value.missionName == _missionName)
				{
					res.Add(pair.Value); 
				}
			}

			return res; 
		}

}
}
