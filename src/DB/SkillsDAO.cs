/*
 * Holds the Skills rows in a dictionary keyed by SkillId and offers the same query surface as the
 * other tables. Loading follows the same sequence: the header goes through FillTranslator, then
 * each line passes through AddParseData into the dictionary. Unlike the integer-keyed table, no id
 * counter is tracked, because ids are enum values read from the data. dataList caches the
 * dictionary values for predicate queries and is reset on every change. The table is marked
 * read-only, so rows stay as loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
namespace DB {
public class SkillsDAO : DAOTable<Skills> {
	DAO db;
	/// <summary>
	/// Keyed by enum, so two lines with the same SkillId leave only the later one.
	/// </summary>
	Dictionary<SkillId, Skills> data;
	public SkillsDAO(DAO _db) {
		db = _db;
		data = new Dictionary<SkillId, Skills>();
		dataList = null;
		Init ();
	}
	#region implemented abstract members of DAOTable
	protected override void Init ()
	{
		tableName = "Skills";
		// Makes Save, Delete and DeleteData throw ArgumentException on this table.
		isReadOnly = true;
	}
	public override int FillTranslator (string campos, int[] translator)
	{
		Skills o = new Skills();
		return o.FillTranslator (campos, translator);
	}
	public override void AddParseData (string lineData, int[] translator, int numberOfFields)
	{
		Skills o = new Skills();
		if (!o.ParseData (lineData, translator, numberOfFields)) return;
		// The entry is stored under whatever id parsing produced; a line whose id column is absent
		// keeps the enum's default value.
		data[o.id] = o;
	}
	public override List<Skills> GetListData ()
	{
		return data.Values.ToList();
	}
	public override string GetColumnNamesFormat ()
	{
		Skills o = new Skills();
		return o.GetColumnNames();
	}
	public override void Clean ()
	{
		data.Clear();
		dataList = null;
	}
	public override void FinishLoad()
	{
	}
	#endregion
	/// <summary>
	/// Empty because enum ids come from the data, so Save only stores the object under its existing
	/// id.
	/// </summary>
	private void AutoIncrement(Skills o){
	}
	public virtual void Save(Skills o, bool autoinc = true){
		if (isReadOnly){
			throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
		}
		if (autoinc){
			this.AutoIncrement(o);
		}
		data[o.id] = o;
				dataList = null;
			}
	public virtual bool Delete(Skills o){
		if (isReadOnly){
			throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
		}
		if (data.ContainsKey(o.id)){
			data.Remove(o.id);
			dataList = null;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Dictionary lookup by id; returns null when the id is absent.
	/// </summary>
	public Skills GetByID(SkillId _pk){
		Skills val = null;
		data.TryGetValue(_pk, out val );
		return val;
	}
	/// <summary>
	/// Builds the shared list only when it is null; later calls return the same instance until
	/// Save, Delete or Clean resets it.
	/// </summary>
	public List<Skills> Fill()
	{
		if (dataList == null) {
			dataList = data.Values.ToList ();
		}
		return dataList;
	}
	public List<SkillId> GetIdsList(Predicate<Skills> pred)
		{
			List<SkillId> val = new List<SkillId> ();
			Fill ();
			List<Skills> ltmp = null;
			if (pred == null) {
				ltmp = dataList;
			} else {
				ltmp = dataList.FindAll (pred);
			}
			foreach (Skills o in ltmp) {
				val.Add (o.id );
			}
			return val;
		}
	/// <summary>
	/// Asks FillData for one item; with a shuffle or comparison all matches are gathered and
	/// ordered first, then element 0 is returned.
	/// </summary>
	public Skills GetData (Predicate<Skills> pred,  Comparison<Skills> comp = null, bool isShuffle = false)
	{
		List<Skills> _list = FillData (pred, comp, 1, isShuffle);
		if (_list.Count > 0) {
			return _list [0];
		}
		return null;
	}
	/// <summary>
	/// The pipeline runs filter, then shuffle or sort (shuffle wins if both are given), then trim.
	/// A null predicate starts from a copy of every row.
	/// </summary>
	public List<Skills> FillData(Predicate<Skills> pred, Comparison<Skills> comp = null, int limit = -1, bool isShuffle = false){
		List<Skills> ltmp = new List<Skills> ();
		if (pred != null) {
			Fill ();
			// Find stops at the first hit, so this path skips collecting every match when only one
			// unordered result is wanted.
			if (limit == 1 && !isShuffle && comp == null) {
				Skills o = dataList.Find (pred);
				if (o != null) {
					ltmp.Add (o);
				}
			} else {
				ltmp.AddRange (dataList.FindAll (pred));
			}
		} else {
			ltmp.AddRange ( Fill());
		}
		if (isShuffle) {
			ltmp.Shuffle ();
		} else if (comp != null) {
			ltmp.Sort (comp);
		}
		// Example: limit 2 with 6 matches removes 4 entries, leaving the first 2. Limits of 0 or
		// below, and limits of at least the match count, leave the list unchanged.
		if (limit > 0 && limit < ltmp.Count) {
			ltmp.RemoveRange (limit, ltmp.Count-limit);
		}
		return ltmp;
	}
	/// <summary>
	/// Without a predicate the callback runs on every cached entry; a null callback makes the call
	/// do nothing.
	/// </summary>
	public void UpdateData(UpdateFunction _updateFunc, Predicate<Skills> pred){
		Fill ();
		List<Skills> ltmp = null;
		if (pred == null) {
			ltmp = dataList;
		} else {
			ltmp = dataList.FindAll (pred);
		}

		if (_updateFunc != null) {
			foreach (Skills o in ltmp){
				_updateFunc (o);
			}
		}
	}
	/// <summary>
	/// Collects matches first, then deletes them one by one; with this table read-only the first
	/// Delete throws.
	/// </summary>
	public void DeleteData(Predicate<Skills> pred){
		Fill ();
		List<Skills> ltmp = null;
		if (pred == null) {
			ltmp = dataList;
		} else {
			ltmp = dataList.FindAll (pred);
		}

			foreach (Skills o in ltmp){
				Delete (o);
			}
	}
		/// <summary>
		/// Linear scan with exact string equality; the result is the first match in dictionary
		/// enumeration order, or null.
		/// </summary>
		public Skills GetBySkill_Name(string _skill_name){
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.skill_name == _skill_name){
					return pair.Value;
				}
			}
			return null;
		}
		public Skills GetBySkill_Description(string _skill_description){
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.skill_description == _skill_description){
					return pair.Value;
				}
			}
			return null;
		}
		public Skills GetByBranch(SkillBranch _branch){
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.branch == _branch){
					return pair.Value;
				}
			}
			return null;
		}
		public Skills GetByTier(int _tier){
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.tier == _tier){
					return pair.Value;
				}
			}
			return null;
		}
		public Skills GetByPrice(int _price){
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.price == _price){
					return pair.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Scans the whole table and returns the last match seen, or null.
		/// </summary>
		public Skills GetLastBySkill_Name(string _skill_name){
			Skills val = null;
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.skill_name == _skill_name){
					val= pair.Value;
				}
			}
			return val;
		}
		public Skills GetLastBySkill_Description(string _skill_description){
			Skills val = null;
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.skill_description == _skill_description){
					val= pair.Value;
				}
			}
			return val;
		}
		public Skills GetLastByBranch(SkillBranch _branch){
			Skills val = null;
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.branch == _branch){
					val= pair.Value;
				}
			}
			return val;
		}
		public Skills GetLastByTier(int _tier){
			Skills val = null;
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.tier == _tier){
					val= pair.Value;
				}
			}
			return val;
		}
		public Skills GetLastByPrice(int _price){
			Skills val = null;
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.price == _price){
					val= pair.Value;
				}
			}
			return val;
		}

		/// <summary>
		/// Collects every entry with an equal name into a new list.
		/// </summary>
		public List<Skills> FillBySkill_Name(string _skill_name){
			List<Skills> val = new List<Skills>();
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.skill_name == _skill_name){
					val.Add(pair.Value);
				}
			}
			return val;
		}
		public List<Skills> FillBySkill_Description(string _skill_description){
			List<Skills> val = new List<Skills>();
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.skill_description == _skill_description){
					val.Add(pair.Value);
				}
			}
			return val;
		}
		public List<Skills> FillByBranch(SkillBranch _branch){
			List<Skills> val = new List<Skills>();
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.branch == _branch){
					val.Add(pair.Value);
				}
			}
			return val;
		}
		public List<Skills> FillByTier(int _tier){
			List<Skills> val = new List<Skills>();
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.tier == _tier){
					val.Add(pair.Value);
				}
			}
			return val;
		}
		public List<Skills> FillByPrice(int _price){
			List<Skills> val = new List<Skills>();
			foreach(KeyValuePair<SkillId,Skills> pair in data){
				if (pair.Value.price == _price){
					val.Add(pair.Value);
				}
			}
			return val;
		}

		public delegate void UpdateFunction(Skills obj);
}
}
