/*
 * Defines a row of the ReadItems table, holding an id and an item id, with its conversion to and
 * from tab-separated text. Alongside it is the DAO that keeps those rows in memory keyed by id.
 * FillTranslator maps header columns to field slots, ParseData reads one line through that map,
 * and the DAO's AddParseData stores the result and raises the id counter. Save, Delete and Clean
 * change the dictionary and drop the cached list that Fill rebuilds. The query methods filter that
 * list or scan the dictionary by itemId.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using System.Linq;

namespace DB
{
[Serializable]
public class ReadItems :DAOData{
	
	
	/* Setter - Getters */
	public int id {
		// The id can be set only while it is still zero, and any later assignment throws, so a
		// stored row keeps its dictionary key. Assigning zero leaves it open.
		set {
			if (_id==0){
				_id=value;
			}else{
				throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
			}
		}		
		get {
			return _id;
		}
	}
	public string itemId {
		set {
			_itemId=value;
		}		
		get {
			return _itemId;
		}
	}
	

	[SerializeField]
	private int _id;
	[SerializeField]
	private string _itemId;
	
	
	public ReadItems(){}
	public ReadItems(ReadItems o) {
		this._id=o._id;
			this._itemId=o._itemId;
		}
	/// <summary>
	/// Logs and returns false when the line has fewer fields than numberOfFields. A field whose
	/// translator slot is -1, meaning it is absent from the header, keeps its default. _id is
	/// written directly, bypassing the setter's check.
	/// </summary>
	public override bool ParseData(string tsv, int [] traductor, int numberOfFields)
	{
		string[] item = tsv.Split('\t');
					if (item.Length < numberOfFields)
		{
			Debug.Log("<color=yellow>Wrong parse data ReadItems " + item.Length + " " + numberOfFields + "</color>");
			return false;
		}		

							int index =0;
				if (traductor[index] >= 0){
								_id= parseint( item[traductor[index]] );
							}
				index ++;
					if (traductor[index] >= 0){
								_itemId= parsestring( item[traductor[index]] );
							}
				index ++;
								return true;
	}
	
	/// <summary>
	/// Gives a row still at zero the next id and returns the new counter; an existing id at or
	/// above the counter pushes the counter past it. With counter 5, a new row gets 6 and 6 is
	/// returned, id 9 returns 10, and id 3 leaves 5.
	/// </summary>
	public int AutoIncrement(int au)
	{
			if (_id == 0) {
				_id = ++au;
			} else if (_id >= au) {
				au = _id + 1;
			}
			return au;
	}
	
	/// <summary>
	/// Slot 0 gets the header position of "id" and slot 1 that of "itemId", or -1 where missing, so
	/// header "itemId\tid" gives [1, 0]. Returns the header's column count.
	/// </summary>
	public override int FillTranslator(string campos, int [] translator)
	{
		List<string> fieldNames = new List<string> (campos.Trim().Split('\t'));
				for (var i = 0; i < translator.Length; i++) {
			translator[i] = -1;
		}
		int tr_idx;
				tr_idx = 0; translator[tr_idx] = fieldNames.IndexOf("id");
				tr_idx++; translator[tr_idx] = fieldNames.IndexOf("itemId");
				return fieldNames.Count;
	}
	
	/// <summary>
	/// Writes fields in GetColumnNames order, each followed by a tab. Newlines in itemId become a
	/// backslash and n, and a null itemId leaves the field empty.
	/// </summary>
	public override string FormatData() {
		StringBuilder sb = new StringBuilder();
				sb.Append(_id);
		sb.Append('\t');
				if (_itemId != null) {
			sb.Append(_itemId.Replace("\n","\\n"));		}
		sb.Append('\t');
				return sb.ToString();
	}

	
	public override string GetColumnNames() {
		StringBuilder sb = new StringBuilder();
				sb.Append("id");
		sb.Append('\t');
				sb.Append("itemId");
		sb.Append('\t');
				return sb.ToString();
	}
}
public class ReadItemsDAO :DAOTable <ReadItems>{
	private DAO db;
	Dictionary <int, ReadItems> data;
	
	
	public ReadItemsDAO(DAO _db)
	{
		db = _db;
		data = new Dictionary <int, ReadItems>();
		this.dataList = null;
		Init();
	}
	
	protected override void Init()
	{
		tableName = "ReadItems";
			isReadOnly = false;
		}
	
	public override int FillTranslator(string campos, int [] translator)
	{
		return new ReadItems().FillTranslator(campos, translator);
	}
	
	/// <summary>
	/// Failed lines are skipped, and au tracks the highest id loaded so Save numbers new rows above
	/// it.
	/// </summary>
	public override void AddParseData (string lineData, int[] translator, int numberOfFields)
	{
		ReadItems o = new ReadItems ();
		if (!o.ParseData (lineData, translator, numberOfFields)) {
			return;
		}
		data [o.id] = o;
		if (o.id > this.au) {
			this.au = o.id;
		}
	}
	
	public override List<ReadItems> GetListData()
	{
		return data.Values.ToList();
	}
	
	public override string GetColumnNamesFormat() {
		return new ReadItems().GetColumnNames();
	}
	
	public override void Clean()
	{
		data.Clear();
		this.dataList = null;		
	}
	
	public override void FinishLoad()
	{
	}

	private void AutoIncrement (ReadItems o) {
		au = o.AutoIncrement (au);
	}

	/// <summary>
	/// Throws on a read-only table. Otherwise it numbers the row when autoinc is set, stores or
	/// replaces it, and drops the cached list.
	/// </summary>
	virtual public void Save(ReadItems o,bool autoinc = true)
	{
		if (this.isReadOnly) {
			throw new System.ArgumentException ("no puedes cambiar el valor de una tabla estatica", "estatica");
		}
		
		if (autoinc) {
			AutoIncrement(o);
		}
		
		data [o.id] = o;
		this.dataList = null;
	}
	
	virtual public bool Delete(ReadItems o)
	{
		if (this.isReadOnly) {
			throw new System.ArgumentException ("no puedes cambiar el valor de una tabla estatica", "estatica");
		}
		
		if (data.ContainsKey(o.id)) {
			data.Remove(o.id);
			this.dataList = null;
			return true; 
		}else{
			return false;
		}
	}

	public ReadItems GetByID(int _pk)
	{
		ReadItems o = null;
		data.TryGetValue(_pk, out o);
		return o;
	}

	/// <summary>
	/// Returns the cached list itself, rebuilt only after Save, Delete or Clean has cleared it.
	/// </summary>
	public List<ReadItems> Fill ()
	{
		if (this.dataList == null) {
			this.dataList = data.Values.ToList();
		}
		return this.dataList;
	}

		
	public List<int> GetIdsList (System.Predicate<ReadItems> pred)
	{
			List<int> lista= new List<int>();
		this.Fill();
		
		List<ReadItems> datalist = null; 
		if (pred == null) {
			datalist = this.dataList;
		}else{
			datalist = this.dataList.FindAll (pred);
		}
		
		foreach (ReadItems o in datalist) {
			lista.Add(o.id);
		}		
		return lista;
	}

	public ReadItems GetData(System.Predicate<ReadItems> pred, System.Comparison<ReadItems> comp = null, bool isShuffle = false)
	{
			List<ReadItems> lista = FillData(pred, comp, 1, isShuffle);
		if (lista.Count > 0){
			return lista[0];
		}
		return null;
	}
	
	/// <summary>
	/// Shuffle wins over comp, and limit applies last; a limit of zero or less keeps all matches.
	/// </summary>
	public List<ReadItems> FillData(System.Predicate<ReadItems> pred, System.Comparison<ReadItems> comp = null, int limit = -1, bool isShuffle = false)
	{
			List<ReadItems> newList = new List<ReadItems>();
		
		if (pred != null) {
			Fill();
			if (limit == 1 && !isShuffle && comp == null) {
				ReadItems t = dataList.Find(pred);
				if (t != null) {
					newList.Add(t);
				}
			}else{
				newList.AddRange(dataList.FindAll(pred));
			}
		}else{
			newList.AddRange(Fill());
		}
		
		if(isShuffle){
			newList.Shuffle();
		}else if (comp != null){
			newList.Sort(comp);
		}
		
		if (limit > 0 && limit < newList.Count) {
			newList.RemoveRange(limit, newList.Count - limit);
		}
		
		return newList;
	}
	
	public delegate void UpdateFunction(ReadItems obj);	
	
	public void UpdateData(UpdateFunction _updateFunc, System.Predicate<ReadItems> pred)
	{
		this.Fill();
		List<ReadItems> lista = null;
		if (pred == null) {
			lista = dataList;
		}else{
			lista = dataList.FindAll(pred);
		}
		if (_updateFunc!=null){
			foreach (ReadItems o in lista) {
				_updateFunc(o);
			}
		}
	}

	/// <summary>
	/// The loop walks the list fetched before deleting, which Delete leaves intact while it removes
	/// rows and drops the cache.
	/// </summary>
	public void DeleteData(System.Predicate<ReadItems> pred)
	{
		this.Fill();
		List<ReadItems> lista = null;
		if (pred == null) {
			lista = dataList;
		}else{
			lista = dataList.FindAll(pred);
		}
		foreach (ReadItems o in lista) {
			Delete(o);
		}
	}
	
		public ReadItems GetByItemid(string _itemId)
	{
		foreach (KeyValuePair<int,ReadItems> pair in data) {
			if (pair.Value.itemId == _itemId) {
				return pair.Value;
			}
		}
		return null;
	}
	
	
		/// <summary>
		/// Returns the last match in dictionary enumeration order, or null.
		/// </summary>
		public ReadItems GetLastByItemid(string _itemId)
	{
		ReadItems oret = null;
		foreach (KeyValuePair<int,ReadItems> pair in data) {
			if (pair.Value.itemId == _itemId) {
				oret = pair.Value;
			}
		}
		return oret;
	}
	
	
		public List<ReadItems> FillByItemid (string _itemId)
	{
		List<ReadItems> newList = new List<ReadItems> ();
		foreach (KeyValuePair<int,ReadItems> pair in data) {
			if (pair.Value.itemId == _itemId) {
				newList.Add (pair.Value);
			}
		}
		return newList;
	}
	
}
}
