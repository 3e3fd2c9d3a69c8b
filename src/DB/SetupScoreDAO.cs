/*
 * Keeps an in-memory table of SetupScore rows keyed by integer id and answers queries over it.
 * Rows come from tab-separated text: FillTranslator maps the header columns once, then
 * AddParseData parses each line into a new object and stores it, overwriting any earlier row with
 * the same id. A lazily built list (dataList) mirrors the dictionary's values for predicate
 * queries. That list is reset whenever the dictionary changes, so it is rebuilt on the next Fill.
 * Because Init marks the table read-only, Save and Delete throw and the data stays as loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
namespace DB {
public class SetupScoreDAO : DAOTable<SetupScore> {
	DAO db;
	/// <summary>
	/// The primary store; a later line with an id already present replaces the earlier object
	/// rather than adding a second one.
	/// </summary>
	Dictionary<int, SetupScore> data;
	public SetupScoreDAO(DAO _db) {
		db = _db;
		data = new Dictionary<int, SetupScore>();
		// A null dataList means the cached list is stale; Fill rebuilds it from the dictionary on
		// demand.
		dataList = null;
		Init ();
	}
	#region implemented abstract members of DAOTable
	protected override void Init ()
	{
		tableName = "SetupScore";
		// With isReadOnly set here, every Save, Delete and DeleteData call on this table throws
		// ArgumentException.
		isReadOnly = true;
	}
	/// <summary>
	/// The column mapping depends only on the header text, so a fresh throwaway instance is enough
	/// to compute it.
	/// </summary>
	public override int FillTranslator (string campos, int[] translator)
	{
		SetupScore o = new SetupScore();
		return o.FillTranslator (campos, translator);
	}
	public override void AddParseData (string lineData, int[] translator, int numberOfFields)
	{
		SetupScore o = new SetupScore();
		if (!o.ParseData (lineData, translator, numberOfFields)) {
			return;
		}
		data[o.id] = o;
		// Keeps au at the largest id loaded so far; for ids 3, 9, 5 it ends at 9.
		if (o.id > au) {
			au = o.id;
		}
	}
	public override List<SetupScore> GetListData ()
	{
		return data.Values.ToList();
	}
	public override string GetColumnNamesFormat ()
	{
		SetupScore o = new SetupScore();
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
	private void AutoIncrement(SetupScore o){
		au = o.AutoIncrement(au);
	}
	/// <summary>
	/// When autoinc is true, the object's AutoIncrement decides its id from au before the object is
	/// stored under that id.
	/// </summary>
	public virtual void Save(SetupScore o, bool autoinc = true){
		if (isReadOnly){
			throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
		}
		if (autoinc){
			this.AutoIncrement(o);
		}
		data[o.id] = o;
				dataList = null;
			}
	public virtual bool Delete(SetupScore o){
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
	public SetupScore GetByID(int _pk){
		SetupScore val = null;
		data.TryGetValue(_pk, out val );
		return val;
	}
	/// <summary>
	/// Returns the cached list itself, not a copy, so callers share it with the other query methods
	/// until the next change resets it.
	/// </summary>
	public List<SetupScore> Fill()
	{
		if (dataList == null) {
			dataList = data.Values.ToList ();
		}
		return dataList;
	}
	public List<int> GetIdsList(Predicate<SetupScore> pred)
		{
			List<int> val = new List<int> ();
			Fill ();
			List<SetupScore> ltmp = null;
			if (pred == null) {
				ltmp = dataList;
			} else {
				ltmp = dataList.FindAll (pred);
			}
			foreach (SetupScore o in ltmp) {
				val.Add (o.id );
			}
			return val;
		}
	public SetupScore GetData (Predicate<SetupScore> pred,  Comparison<SetupScore> comp = null, bool isShuffle = false)
	{
		List<SetupScore> _list = FillData (pred, comp, 1, isShuffle);
		if (_list.Count > 0) {
			return _list [0];
		}
		return null;
	}
	/// <summary>
	/// A null predicate copies every row. A limit of 1 with no shuffle or comparison uses Find and
	/// stops at the first match; otherwise all matches are collected. Shuffling takes precedence
	/// over sorting, and the result is then trimmed to limit.
	/// </summary>
	public List<SetupScore> FillData(Predicate<SetupScore> pred, Comparison<SetupScore> comp = null, int limit = -1, bool isShuffle = false){
		List<SetupScore> ltmp = new List<SetupScore> ();
		if (pred != null) {
			Fill ();
			if (limit == 1 && !isShuffle && comp == null) {
				SetupScore o = dataList.Find (pred);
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
		// Any positive limit trims here: with limit 3 and 5 matches, the last 2 are removed, and
		// a limit of 1 combined with a shuffle or sort keeps only the first match.
		if (limit > 0 && limit < ltmp.Count) {
			ltmp.RemoveRange (limit, ltmp.Count-limit);
		}
		return ltmp;
	}
	/// <summary>
	/// The callback receives the stored objects themselves, so any changes it makes stay in the
	/// table.
	/// </summary>
	public void UpdateData(UpdateFunction _updateFunc, Predicate<SetupScore> pred){
		Fill ();
		List<SetupScore> ltmp = null;
		if (pred == null) {
			ltmp = dataList;
		} else {
			ltmp = dataList.FindAll (pred);
		}

		if (_updateFunc != null) {
			foreach (SetupScore o in ltmp){
				_updateFunc (o);
			}
		}
	}
	/// <summary>
	/// Because Init sets isReadOnly, the first matching row makes Delete throw; an empty match list
	/// returns without error.
	/// </summary>
	public void DeleteData(Predicate<SetupScore> pred){
		Fill ();
		List<SetupScore> ltmp = null;
		if (pred == null) {
			ltmp = dataList;
		} else {
			ltmp = dataList.FindAll (pred);
		}

			foreach (SetupScore o in ltmp){
				Delete (o);
			}
	}
		/// <summary>
		/// Scans the dictionary and returns the first row whose field matches in enumeration order,
		/// or null. The other GetBy methods below work the same way.
		/// </summary>
		public SetupScore GetByGoal_Home_Points(int _goal_home_points){
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.goal_home_points == _goal_home_points){
					return pair.Value;
				}
			}
			return null;
		}
		public SetupScore GetByStars(int _stars){
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.stars == _stars){
					return pair.Value;
				}
			}
			return null;
		}
		public SetupScore GetByHouse_Level(HouseLevel _house_level){
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.house_level == _house_level){
					return pair.Value;
				}
			}
			return null;
		}
		public SetupScore GetByRank_Limit(int _rank_limit){
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.rank_limit == _rank_limit){
					return pair.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Walks every entry and keeps overwriting val, so it returns the last match in enumeration
		/// order, or null if nothing matches.
		/// </summary>
		public SetupScore GetLastByGoal_Home_Points(int _goal_home_points){
			SetupScore val = null;
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.goal_home_points == _goal_home_points){
					val= pair.Value;
				}
			}
			return val;
		}
		public SetupScore GetLastByStars(int _stars){
			SetupScore val = null;
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.stars == _stars){
					val= pair.Value;
				}
			}
			return val;
		}
		public SetupScore GetLastByHouse_Level(HouseLevel _house_level){
			SetupScore val = null;
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.house_level == _house_level){
					val= pair.Value;
				}
			}
			return val;
		}
		public SetupScore GetLastByRank_Limit(int _rank_limit){
			SetupScore val = null;
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.rank_limit == _rank_limit){
					val= pair.Value;
				}
			}
			return val;
		}

		/// <summary>
		/// Returns a new list of every match, which is empty when none is found; callers may modify
		/// it without affecting the table.
		/// </summary>
		public List<SetupScore> FillByGoal_Home_Points(int _goal_home_points){
			List<SetupScore> val = new List<SetupScore>();
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.goal_home_points == _goal_home_points){
					val.Add(pair.Value);
				}
			}
			return val;
		}
		public List<SetupScore> FillByStars(int _stars){
			List<SetupScore> val = new List<SetupScore>();
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.stars == _stars){
					val.Add(pair.Value);
				}
			}
			return val;
		}
		public List<SetupScore> FillByHouse_Level(HouseLevel _house_level){
			List<SetupScore> val = new List<SetupScore>();
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.house_level == _house_level){
					val.Add(pair.Value);
				}
			}
			return val;
		}
		public List<SetupScore> FillByRank_Limit(int _rank_limit){
			List<SetupScore> val = new List<SetupScore>();
			foreach(KeyValuePair<int,SetupScore> pair in data){
				if (pair.Value.rank_limit == _rank_limit){
					val.Add(pair.Value);
				}
			}
			return val;
		}

		public delegate void UpdateFunction(SetupScore obj);
}
}
