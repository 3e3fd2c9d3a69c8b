/*
 * Holds the HomeSetupGameBalance table in memory keyed by its string id. FillTranslator maps the
 * header and AddParseData parses and stores each line; FinishLoad then looks up nine rows by fixed
 * ids and keeps them in public fields for direct access. Queries use either the dictionary or the
 * list that Fill caches from it, which Clean, Save and Delete reset. Init marks the table
 * read-only, so Save and Delete throw ArgumentException. GetBy, GetLastBy and FillBy scan every
 * row for one column value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace DB
{
	public  class HomeSetupGameBalanceDAO: DAOTable<HomeSetupGameBalance>
	{
		DAO db;
		/// <summary>
		/// Keyed by id, so a repeated id in the loaded lines replaces the earlier row, and a row
		/// with a null id makes the indexer throw.
		/// </summary>
		Dictionary<String ,HomeSetupGameBalance> data;
	        public HomeSetupGameBalanceDAO(DAO _db){
	            this.db=_db;
	            this.data = new Dictionary<String ,HomeSetupGameBalance>();
	            this.dataList = null;
			Init();
		}
	        protected override void Init()
	        {
			tableName="HomeSetupGameBalance";
			isReadOnly =true;
	        }
	/// <summary>
	/// FinishLoad sets these from the rows with matching ids. Each stays null when its id isn't in
	/// the table, and Clean does not reset them.
	/// </summary>
	public HomeSetupGameBalance same_collection_bonus;
	public HomeSetupGameBalance wall_objs_bonus;
	public HomeSetupGameBalance floor_items_penalty;
	public HomeSetupGameBalance ocuppation_penalty_1;
	public HomeSetupGameBalance ocuppation_penalty_2;
	public HomeSetupGameBalance ocuppation_penalty_3;
	public HomeSetupGameBalance ocuppation_penalty_4;
	public HomeSetupGameBalance no_light_penalty;
	public HomeSetupGameBalance diff_collection_penalty;
		public override int FillTranslator(string campos, int[] translator)
		{
			return (new HomeSetupGameBalance()).FillTranslator(campos,translator);
		}
		public override void AddParseData(string lineData, int[] translator, int numberOfFields){
		HomeSetupGameBalance o = new HomeSetupGameBalance();
		if (!o.ParseData(lineData,translator,numberOfFields)) return;
		// Rows rejected by ParseData are dropped, and the cached list isn't reset here.
		this.data[o.id] = o;
		}
		public override List<HomeSetupGameBalance> GetListData(){
			// Builds a new list per call, unlike Fill.
			return this.data.Values.ToList();		
		}

		public override string GetColumnNamesFormat(){
			return (new HomeSetupGameBalance()).GetColumnNames();
		}

		public override void Clean()
		{
		 	this.data.Clear();
			// Dropping the cache keeps Fill in step with the emptied dictionary.
			this.dataList=null;
		}
		public override void FinishLoad()
		{
		// Must run after all rows are added. GetByID gives null for a missing id, so a table
		// without a no_light_penalty row leaves no_light_penalty null.
		same_collection_bonus = GetByID("same_collection_bonus");
		wall_objs_bonus = GetByID("wall_objs_bonus");
		floor_items_penalty = GetByID("floor_items_penalty");
		ocuppation_penalty_1 = GetByID("ocuppation_penalty_1");
		ocuppation_penalty_2 = GetByID("ocuppation_penalty_2");
		ocuppation_penalty_3 = GetByID("ocuppation_penalty_3");
		ocuppation_penalty_4 = GetByID("ocuppation_penalty_4");
		no_light_penalty = GetByID("no_light_penalty");
		diff_collection_penalty = GetByID("diff_collection_penalty");
		}
		private void AutoIncrement(HomeSetupGameBalance o)
		{
		}

		public virtual void Save(HomeSetupGameBalance o, bool autoinc=true)
		{
			// Init set isReadOnly to true, so Save throws here unless the flag is cleared first.
			if (isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
			}
			if (autoinc) { this.AutoIncrement(o);}
			this.data[o.id] = o;
			// Clearing the cache makes the next Fill include the saved row.
			this.dataList=null;
		}

		public virtual bool Delete(HomeSetupGameBalance o)
		{
			if (isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
			}
			// Matching is by id, not by object identity, and unknown ids return false.
			if (this.data.ContainsKey(o.id))
			{
				this.data.Remove(o.id);
				this.dataList=null;
				return true;
			}
			return false;
		}

		 public HomeSetupGameBalance GetByID(String _pk)
		{
			HomeSetupGameBalance result = null;
			// A missing id yields null, and a null id makes TryGetValue throw
			// ArgumentNullException.
			this.data.TryGetValue(_pk,out result);
			return result;		
		}

		public List<HomeSetupGameBalance> Fill()
		{
			// Cached until Clean, Save or Delete clears it, and all callers share this list.
			if (this.dataList == null) 
			{
				this.dataList = this.data.Values.ToList();
			} 
			return this.dataList;		
		}

		public List<String> GetIdsList(Predicate<HomeSetupGameBalance> pred){
		List<String> tmp = new List<String>();
		Fill();
		List<HomeSetupGameBalance> results = null;
		// No predicate means every id, in the cached list's order.
		if (pred==null){ results = dataList;}
		 else { results = dataList.FindAll(pred);}
		foreach(var balance in results){
		tmp.Add(balance.id);
		}
		return tmp;
		}

		public HomeSetupGameBalance GetData(Predicate<HomeSetupGameBalance> pred, Comparison<HomeSetupGameBalance> comp = null, bool isShuffle = false)
		{
			// Limit 1 lets FillData take the Find fast path when comp is null and no shuffle is
			// asked for.
			var temp = FillData(pred, comp , 1, isShuffle);
			if (temp.Count > 0) return temp[0];
			return null;
		}

		public List<HomeSetupGameBalance> FillData(Predicate<HomeSetupGameBalance> pred, Comparison<HomeSetupGameBalance> comp = null , int limit = -1, bool isShuffle = false)
		{
			List<HomeSetupGameBalance> result = new List<HomeSetupGameBalance>();
		if (pred != null)
		{
			Fill();
			// Find returns the first match and stops, instead of FindAll building the full list.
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
			// Copied so that sorting or trimming result leaves the cached list alone.
			result.AddRange(Fill());
		}

		// A shuffle overrides the comparer, which is used only when isShuffle is false.
		if (isShuffle) {
			result.Shuffle();
		}
		else if (comp != null)
		{
			result.Sort(comp);
		}
		// For example, limit 3 with 7 results removes 4 items from index 3. A limit of zero or
		// below keeps all results.
		if (limit > 0 && limit < result.Count) {
			result.RemoveRange(limit , result.Count - limit);
		}
		return result;
		}
		public void UpdateData(UpdateFunction _updateFunc , Predicate<HomeSetupGameBalance> pred)
		{
			Fill();
			List<HomeSetupGameBalance> dataset = null;
			if (pred==null)
			{ 
				dataset =  dataList;
			} else  {
				dataset =  dataList.FindAll(pred);			
			}

			// The callback receives the stored row objects, so later lookups see its changes; a
			// null callback does nothing.
			if (_updateFunc != null)
			{
				foreach (var row in dataset)
				{
					_updateFunc(row);
				}
			}		
		}
		public  void DeleteData(Predicate<HomeSetupGameBalance> pred)
		{
			Fill();
			List<HomeSetupGameBalance> dataset = null;
			if (pred==null)
			{ 
				dataset =  dataList;
			} else  {
				dataset =  dataList.FindAll(pred);			
			}
			// Delete throws on the first row while the table is read-only. The loop keeps
			// iterating the old list even though Delete clears dataList.
			foreach (var row in dataset)
			{
				Delete(row);
			}		
		}

		 /// <summary>
		 /// Returns the first match in the dictionary's enumeration order, or null. The other GetBy
		 /// methods follow the same pattern.
		 /// </summary>
		 public HomeSetupGameBalance GetByBonus_Id(SetupBonusID _bonus_id)
		{
			foreach(var temp in data)
			{
				if (temp.Value.bonus_id == _bonus_id)
				{
					return temp.Value;
				}			
			}
			return null;		
		}
		 public HomeSetupGameBalance GetByMin_Amount(Int32 _min_amount)
		{
			foreach(var temp in data)
			{
				if (temp.Value.min_amount == _min_amount)
				{
					return temp.Value;
				}			
			}
			return null;		
		}
		 public HomeSetupGameBalance GetByMax_Amount(Int32 _max_amount)
		{
			foreach(var temp in data)
			{
				if (temp.Value.max_amount == _max_amount)
				{
					return temp.Value;
				}			
			}
			return null;		
		}
		 /// <summary>
		 /// Compares floats with exact ==, so a value that differs only by rounding won't match.
		 /// </summary>
		 public HomeSetupGameBalance GetByBonus_Value(Single _bonus_value)
		{
			foreach(var temp in data)
			{
				if (temp.Value.bonus_value == _bonus_value)
				{
					return temp.Value;
				}			
			}
			return null;		
		}
		 public HomeSetupGameBalance GetByTarget(String _target)
		{
			foreach(var temp in data)
			{
				if (temp.Value.target == _target)
				{
					return temp.Value;
				}			
			}
			return null;		
		}

		 /// <summary>
		 /// Returns the last match in enumeration order, or null when none match.
		 /// </summary>
		 public HomeSetupGameBalance GetLastByBonus_Id(SetupBonusID _bonus_id)
		{
			HomeSetupGameBalance result=null;
			foreach(var temp in data)
			{
				if (temp.Value.bonus_id == _bonus_id)
				{
					result = temp.Value;
				}			
			}
			return result;		
		}
		 public HomeSetupGameBalance GetLastByMin_Amount(Int32 _min_amount)
		{
			HomeSetupGameBalance result=null;
			foreach(var temp in data)
			{
				if (temp.Value.min_amount == _min_amount)
				{
					result = temp.Value;
				}			
			}
			return result;		
		}
		 public HomeSetupGameBalance GetLastByMax_Amount(Int32 _max_amount)
		{
			HomeSetupGameBalance result=null;
			foreach(var temp in data)
			{
				if (temp.Value.max_amount == _max_amount)
				{
					result = temp.Value;
				}			
			}
			return result;		
		}
		 public HomeSetupGameBalance GetLastByBonus_Value(Single _bonus_value)
		{
			HomeSetupGameBalance result=null;
			foreach(var temp in data)
			{
				if (temp.Value.bonus_value == _bonus_value)
				{
					result = temp.Value;
				}			
			}
			return result;		
		}
		 public HomeSetupGameBalance GetLastByTarget(String _target)
		{
			HomeSetupGameBalance result=null;
			foreach(var temp in data)
			{
				if (temp.Value.target == _target)
				{
					result = temp.Value;
				}			
			}
			return result;		
		}

		/// <summary>
		/// Returns all matches in a new list, which is empty when none match.
		/// </summary>
		public List<HomeSetupGameBalance> FillByBonus_Id(SetupBonusID _bonus_id)
		{
			List<HomeSetupGameBalance> result=new List<HomeSetupGameBalance>();
			foreach(var temp in data)
			{
				if (temp.Value.bonus_id == _bonus_id)
				{
					result.Add(temp.Value);
				}			
			}
			return result;		
		}
		public List<HomeSetupGameBalance> FillByMin_Amount(Int32 _min_amount)
		{
			List<HomeSetupGameBalance> result=new List<HomeSetupGameBalance>();
			foreach(var temp in data)
			{
				if (temp.Value.min_amount == _min_amount)
				{
					result.Add(temp.Value);
				}			
			}
			return result;		
		}
		public List<HomeSetupGameBalance> FillByMax_Amount(Int32 _max_amount)
		{
			List<HomeSetupGameBalance> result=new List<HomeSetupGameBalance>();
			foreach(var temp in data)
			{
				if (temp.Value.max_amount == _max_amount)
				{
					result.Add(temp.Value);
				}			
			}
			return result;		
		}
		public List<HomeSetupGameBalance> FillByBonus_Value(Single _bonus_value)
		{
			List<HomeSetupGameBalance> result=new List<HomeSetupGameBalance>();
			foreach(var temp in data)
			{
				if (temp.Value.bonus_value == _bonus_value)
				{
					result.Add(temp.Value);
				}			
			}
			return result;		
		}
		public List<HomeSetupGameBalance> FillByTarget(String _target)
		{
			List<HomeSetupGameBalance> result=new List<HomeSetupGameBalance>();
			foreach(var temp in data)
			{
				if (temp.Value.target == _target)
				{
					result.Add(temp.Value);
				}			
			}
			return result;		
		}
		/// <summary>
		/// Callback type that UpdateData calls for each selected row.
		/// </summary>
		public delegate void UpdateFunction(HomeSetupGameBalance obj);
	}
}
