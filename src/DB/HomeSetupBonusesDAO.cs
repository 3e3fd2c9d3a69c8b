/*
 * Holds the HomeSetupBonuses table in memory as a dictionary keyed by SetupBonusID, filled from
 * tab-separated lines. FillTranslator maps the header's columns, then AddParseData parses each
 * line into a row and stores it by id. Queries read either the dictionary directly or a list that
 * Fill builds from its values on demand and that Clean, Save and Delete drop. Init marks the table
 * read-only, so Save and Delete throw ArgumentException. The GetBy, GetLastBy and FillBy lookups
 * scan every row for one column value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace DB
{
	public  class HomeSetupBonusesDAO: DAOTable<HomeSetupBonuses>
	{
		DAO db;
		/// <summary>
		/// Primary store; a row's id is its key, so a later row with the same id replaces an
		/// earlier one.
		/// </summary>
		Dictionary<SetupBonusID ,HomeSetupBonuses> data;
	        public HomeSetupBonusesDAO(DAO _db){
	            this.db=_db;
	            this.data = new Dictionary<SetupBonusID ,HomeSetupBonuses>();
	            this.dataList = null;
			// Init runs after the fields are set; it sets the table name and the read-only flag
			// that Save and Delete check.
			Init();
		}
	        protected override void Init()
	        {
			tableName="HomeSetupBonuses";
			isReadOnly =true;
	        }
		public override int FillTranslator(string campos, int[] translator)
		{
			return (new HomeSetupBonuses()).FillTranslator(campos,translator);
		}
		public override void AddParseData(string lineData, int[] translator, int numberOfFields){
		HomeSetupBonuses o = new HomeSetupBonuses();
		// A line that ParseData rejects is skipped and adds no row. The cached list isn't reset
		// here, so a list Fill built before loading won't show rows added later until Clean, Save
		// or Delete clears it.
		if (!o.ParseData(lineData,translator,numberOfFields)) return;
		this.data[o.id] = o;
		}
		/// <summary>
		/// Builds a new list on every call, unlike Fill, which hands back its cached list.
		/// </summary>
		public override List<HomeSetupBonuses> GetListData(){
			return this.data.Values.ToList();		
		}

		public override string GetColumnNamesFormat(){
			return (new HomeSetupBonuses()).GetColumnNames();
		}

		public override void Clean()
		{
		 	this.data.Clear();
			// Dropping the cached list as well keeps Fill from returning rows that are no longer
			// in the dictionary.
			this.dataList=null;
		}
		public override void FinishLoad()
		{
		}
		private void AutoIncrement(HomeSetupBonuses o)
		{
		}

		public virtual void Save(HomeSetupBonuses o, bool autoinc=true)
		{
			// Init sets isReadOnly to true, so unless the flag is cleared first, Save throws
			// before touching data.
			if (isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
			}
			if (autoinc) { this.AutoIncrement(o);}
			this.data[o.id] = o;
			// Invalidates the cached list so the next Fill rebuilds it with the new row.
			this.dataList=null;
		}

		public virtual bool Delete(HomeSetupBonuses o)
		{
			if (isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
			}
			// Matching is by id only: a different object with the same id still removes the stored
			// row, and an unknown id returns false.
			if (this.data.ContainsKey(o.id))
			{
				this.data.Remove(o.id);
				this.dataList=null;
				return true;
			}
			return false;
		}

		 public HomeSetupBonuses GetByID(SetupBonusID _pk)
		{
			HomeSetupBonuses result = null;
			// TryGetValue leaves result null when the id is missing, so an unknown id yields null
			// rather than an exception.
			this.data.TryGetValue(_pk,out result);
			return result;		
		}

		public List<HomeSetupBonuses> Fill()
		{
			// Built once and reused until Clean, Save or Delete sets it to null. Callers get the
			// shared list, so changing it changes what later queries see.
			if (this.dataList == null) 
			{
				this.dataList = this.data.Values.ToList();
			} 
			return this.dataList;		
		}

		public List<SetupBonusID> GetIdsList(Predicate<HomeSetupBonuses> pred){
		List<SetupBonusID> tmp = new List<SetupBonusID>();
		Fill();
		List<HomeSetupBonuses> results = null;
		// With no predicate this returns every id, in the cached list's order.
		if (pred==null){ results = dataList;}
		 else { results = dataList.FindAll(pred);}
		foreach(var bonus in results){
		tmp.Add(bonus.id);
		}
		return tmp;
		}

		public HomeSetupBonuses GetData(Predicate<HomeSetupBonuses> pred, Comparison<HomeSetupBonuses> comp = null, bool isShuffle = false)
		{
			// Asks FillData for at most one row, so with no comparer and no shuffle this returns
			// Find's first match.
			var temp = FillData(pred, comp , 1, isShuffle);
			if (temp.Count > 0) return temp[0];
			return null;
		}

		public List<HomeSetupBonuses> FillData(Predicate<HomeSetupBonuses> pred, Comparison<HomeSetupBonuses> comp = null , int limit = -1, bool isShuffle = false)
		{
			List<HomeSetupBonuses> result = new List<HomeSetupBonuses>();
		if (pred != null)
		{
			Fill();
			// Fast path: when only the first match is wanted and no reordering is asked for, Find
			// stops at that match instead of collecting all matches.
			if (limit == 1 && !isShuffle && comp == null) 
			{
				var temp = dataList.Find(pred);
				if (temp != null) 
				{
					result.Add(temp);
				}
			}
			else
			{
				result.AddRange(dataList.FindAll(pred));
			}
		}
		else
		{
			// Copies the cached list into result, so the sort and trim below don't alter the
			// cache.
			result.AddRange(Fill());
		}

		// Shuffling takes precedence, so when isShuffle is true the comparer is ignored.
		if (isShuffle) {
			result.Shuffle();
		}
		else if (comp != null)
		{
			result.Sort(comp);
		}
		// Trims to the limit after ordering. For example, 5 matches with limit 2 remove 3 items
		// from index 2, leaving the first 2. A limit of zero or below keeps everything.
		if (limit > 0 && limit < result.Count) {
			result.RemoveRange(limit , result.Count - limit);
		}
		return result;
		}
		public void UpdateData(UpdateFunction _updateFunc , Predicate<HomeSetupBonuses> pred)
		{
			Fill();
			List<HomeSetupBonuses> dataset = null;
			if (pred==null)
			{ 
				dataset =  dataList;
			} else  {
				dataset =  dataList.FindAll(pred);			
			}

			// A null callback leaves the rows untouched. Otherwise it runs on the stored row
			// objects themselves, so its changes show in later lookups.
			if (_updateFunc != null)
			{
				foreach (var row in dataset)
				{
					_updateFunc(row);
				}
			}		
		}
		public  void DeleteData(Predicate<HomeSetupBonuses> pred)
		{
			Fill();
			List<HomeSetupBonuses> dataset = null;
			if (pred==null)
			{ 
				dataset =  dataList;
			} else  {
				dataset =  dataList.FindAll(pred);			
			}
			// Each row goes through Delete, which throws at the first row while the table is
			// read-only; if no rows match, nothing happens. The loop keeps iterating the old list
			// even after Delete nulls dataList.
			foreach (var row in dataset)
			{
				Delete(row);
			}		
		}

		 /// <summary>
		 /// Returns the first match in the dictionary's enumeration order, or null. The other GetBy
		 /// methods work the same way.
		 /// </summary>
		 public HomeSetupBonuses GetByIs_Bonus_In_Percentage(Boolean _is_bonus_in_percentage)
		{
			foreach(var temp in data)
			{
				if (temp.Value.is_bonus_in_percentage == _is_bonus_in_percentage)
				{
					return temp.Value;
				}			
			}
			return null;		
		}
		 public HomeSetupBonuses GetByBonus_Name_Key(String _bonus_name_key)
		{
			foreach(var temp in data)
			{
				if (temp.Value.bonus_name_key == _bonus_name_key)
				{
					return temp.Value;
				}			
			}
			return null;		
		}
		 public HomeSetupBonuses GetByShown_In_Ui(Boolean _shown_in_ui)
		{
			foreach(var temp in data)
			{
				if (temp.Value.shown_in_ui == _shown_in_ui)
				{
					return temp.Value;
				}			
			}
			return null;		
		}
		 public HomeSetupBonuses GetByPositive_Bonus(Boolean _positive_bonus)
		{
			foreach(var temp in data)
			{
				if (temp.Value.positive_bonus == _positive_bonus)
				{
					return temp.Value;
				}			
			}
			return null;		
		}
		 public HomeSetupBonuses GetByBonus_Advice(String _bonus_advice)
		{
			foreach(var temp in data)
			{
				if (temp.Value.bonus_advice == _bonus_advice)
				{
					return temp.Value;
				}			
			}
			return null;		
		}

		 /// <summary>
		 /// Keeps overwriting result, so it returns the last match in enumeration order, or null
		 /// when none match.
		 /// </summary>
		 public HomeSetupBonuses GetLastByIs_Bonus_In_Percentage(Boolean _is_bonus_in_percentage)
		{
			HomeSetupBonuses result=null;
			foreach(var temp in data)
			{
				if (temp.Value.is_bonus_in_percentage == _is_bonus_in_percentage)
				{
					result = temp.Value;
				}			
			}
			return result;		
		}
		 public HomeSetupBonuses GetLastByBonus_Name_Key(String _bonus_name_key)
		{
			HomeSetupBonuses result=null;
			foreach(var temp in data)
			{
				if (temp.Value.bonus_name_key == _bonus_name_key)
				{
					result = temp.Value;
				}			
			}
			return result;		
		}
		 public HomeSetupBonuses GetLastByShown_In_Ui(Boolean _shown_in_ui)
		{
			HomeSetupBonuses result=null;
			foreach(var temp in data)
			{
				if (temp.Value.shown_in_ui == _shown_in_ui)
				{
					result = temp.Value;
				}			
			}
			return result;		
		}
		 public HomeSetupBonuses GetLastByPositive_Bonus(Boolean _positive_bonus)
		{
			HomeSetupBonuses result=null;
			foreach(var temp in data)
			{
				if (temp.Value.positive_bonus == _positive_bonus)
				{
					result = temp.Value;
				}			
			}
			return result;		
		}
		 public HomeSetupBonuses GetLastByBonus_Advice(String _bonus_advice)
		{
			HomeSetupBonuses result=null;
			foreach(var temp in data)
			{
				if (temp.Value.bonus_advice == _bonus_advice)
				{
					result = temp.Value;
				}			
			}
			return result;		
		}

		/// <summary>
		/// Collects every matching row into a new list, which is empty when none match.
		/// </summary>
		public List<HomeSetupBonuses> FillByIs_Bonus_In_Percentage(Boolean _is_bonus_in_percentage)
		{
			List<HomeSetupBonuses> result=new List<HomeSetupBonuses>();
			foreach(var temp in data)
			{
				if (temp.Value.is_bonus_in_percentage == _is_bonus_in_percentage)
				{
					result.Add(temp.Value);
				}			
			}
			return result;		
		}
		public List<HomeSetupBonuses> FillByBonus_Name_Key(String _bonus_name_key)
		{
			List<HomeSetupBonuses> result=new List<HomeSetupBonuses>();
			foreach(var temp in data)
			{
				if (temp.Value.bonus_name_key == _bonus_name_key)
				{
					result.Add(temp.Value);
				}			
			}
			return result;		
		}
		public List<HomeSetupBonuses> FillByShown_In_Ui(Boolean _shown_in_ui)
		{
			List<HomeSetupBonuses> result=new List<HomeSetupBonuses>();
			foreach(var temp in data)
			{
				if (temp.Value.shown_in_ui == _shown_in_ui)
				{
					result.Add(temp.Value);
				}			
			}
			return result;		
		}
		public List<HomeSetupBonuses> FillByPositive_Bonus(Boolean _positive_bonus)
		{
			List<HomeSetupBonuses> result=new List<HomeSetupBonuses>();
			foreach(var temp in data)
			{
				if (temp.Value.positive_bonus == _positive_bonus)
				{
					result.Add(temp.Value);
				}			
			}
			return result;		
		}
		public List<HomeSetupBonuses> FillByBonus_Advice(String _bonus_advice)
		{
			List<HomeSetupBonuses> result=new List<HomeSetupBonuses>();
			foreach(var temp in data)
			{
				if (temp.Value.bonus_advice == _bonus_advice)
				{
					result.Add(temp.Value);
				}			
			}
			return result;		
		}
		/// <summary>
		/// Signature of the per-row callback that UpdateData runs.
		/// </summary>
		public delegate void UpdateFunction(HomeSetupBonuses obj);
	}
}
