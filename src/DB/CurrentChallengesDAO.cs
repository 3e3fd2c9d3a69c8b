/*
 * Keeps every CurrentChallenges row in memory, keyed by id, and serves it to callers. Loading
 * calls FillTranslator once for the header and AddParseData for each line, which also advances the
 * id counter au. All writes go through Save or Delete, and both discard the cached list dataList.
 * Fill recreates that list on demand and is the shared source for the predicate queries, bulk
 * update and bulk delete. The field-specific lookups at the end walk the dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// CurrentChallenges DAO Class
/// It is responsible for the management of 'CurrentChallenges' table data
/// </summary>
namespace DB
{
	/// <summary>
	/// The dictionary maps id to record, and au tracks the largest id loaded or auto-assigned so
	/// far.
	/// </summary>
	public class CurrentChallengesDAO : DAOTable<CurrentChallenges> {
		private DAO db; 
		/*DATA*/
		private Dictionary<int, CurrentChallenges> data;

		/// <summary>
		/// The cache begins null, so the first query snapshots the dictionary at that time.
		/// </summary>
		public CurrentChallengesDAO(DAO _db) {
			db = _db;
			data = new Dictionary<int, CurrentChallenges>();
			dataList = null;
			Init();
		}
				/// <summary>
				/// Because isReadOnly is false, Save and Delete are allowed; the guard in each
				/// would otherwise throw ArgumentException.
				/// </summary>
				protected override void Init() {
			tableName = "CurrentChallenges";
			isReadOnly = false;
		}

		/// <summary>
		/// A fresh record supplies the mapping, since it depends only on the column names of
		/// CurrentChallenges.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator){
			return new CurrentChallenges().FillTranslator(campos, translator);
		}

		/// <summary>
		/// A duplicate id overwrites the record loaded before it, and au only grows. After loading
		/// ids 2 and 6, au is 6 and the next saved record with id 0 gets 7.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields){
			CurrentChallenges d = new CurrentChallenges();
			if (!d.ParseData(lineData, translator, numberOfFields)) return;
			data[d.id] = d;

			if(d.id > au)
				au = d.id;
		}

		/// <summary>
		/// Each call allocates a new list; Fill instead returns the shared cache.
		/// </summary>
		public override List<CurrentChallenges> GetListData()
		{
			return data.Values.ToList();
		}
		
		public override string GetColumnNamesFormat(){
			return new CurrentChallenges().GetColumnNames();
		}

		/// <summary>
		/// Dropping the cache together with the records keeps Fill from serving removed rows.
		/// </summary>
		public override void Clean(){
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad(){}

		/// <summary>
		/// For example, with au 4 and a record whose id is 0, the record gets id 5 and au becomes
		/// 5.
		/// </summary>
		private void AutoIncrement(CurrentChallenges o){
			au = o.AutoIncrement(au);
		}


		/** GENERIC FUNCTIONS */

		/// <summary>
		/// Saves the specified object and if the id is empty, do an auto-increment.
		/// </summary>
		/// <param name="o">Object to be saved</param>
		/// <param name="autoinc"> Adds a new id if it is not assigned </param>
		public virtual void Save(CurrentChallenges o, bool autoinc=true){

			// The guard runs before AutoIncrement, so a refused save does not consume an id.
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			//Si el id es nulo o vacio, se crea un id automatico
			if(autoinc) AutoIncrement(o);
			// This inserts or replaces by id. With autoinc false, an unset id of 0 becomes the
			// key. The cache is cleared so that queries pick up the change.
			data[o.id] = o;
			dataList = null;
		}


		/// <summary>
		/// Deletes the specified object. If we need only the ID, create an empty object
		/// </summary>
		/// <param name="o">Object to be deleted</param>
		public virtual bool Delete(CurrentChallenges o){
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			// Any object holding the same id removes the stored row. When the id is absent,
			// nothing changes and false is returned.
			if(data.ContainsKey(o.id)){
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the object given the PK
		/// </summary>
		/// <returns>The object.</returns>
		/// <param name="_pk">Object PK</param>
		public CurrentChallenges GetByID(int _pk){
			// An unknown id gives null, because TryGetValue leaves result at its default.
			CurrentChallenges result = null;
			data.TryGetValue(_pk, out result);
			return result;
		}


		/// <summary>
		/// Fills the table, caching the list and returning the list from that moment
		/// to reduce work
		/// </summary>
		/// <returns>The fill.</returns>
		public List<CurrentChallenges> Fill(){
			// The rebuild happens only after an invalidation. Until the next one, every caller
			// shares this list, so changes made to it carry into later queries.
			if(dataList == null){
				dataList = data.Values.ToList();
			}
			
			return dataList;
		}
		/// <summary>
		/// Get a list of IDs fulfilling the given condition
		/// </summary>
		/// <returns>List of only IDs</returns>
		/// <param name="pred">condition in Predicate format</param>
		public List<int> GetIdsList(Predicate<CurrentChallenges> pred){
			// The ids follow the cache's order; a null pred returns every id.
			List<int> result = new List<int>();

			Fill();
			List<CurrentChallenges> l = null;
			if(pred == null)
				l = dataList;
			else
				l = dataList.FindAll(pred);
				
			foreach(CurrentChallenges obj in l){
				result.Add(obj.id);
			}
			
			return result;
		}
		
		/// <summary>
		/// Gets the object satisfying the given condition, or null if none
		/// </summary>
		/// <returns>The object, or null.</returns>
		/// <param name="pred">condition in Predicate format</param>
		/// <param name="comp">Comparison in case of multiple objects so its the first applying this order</param>
		/// <param name="isShuffle">If true, then get the object randomly among all applying the conditions</param>
		public CurrentChallenges GetData(Predicate<CurrentChallenges> pred, Comparison<CurrentChallenges> comp=null, bool isShuffle=false){

			// GetData always asks for at most one result, and the fast single-match path applies
			// only when comp is null and isShuffle is false.
			List<CurrentChallenges> l = FillData(pred, comp, 1, isShuffle);

			if(l.Count>0)
				return l[0];

			return null;
		}

		/// <summary>
		/// Fill in a list of Objects fulfilling the conditions,
		/// taking in account in some cases the parameter if its sorted randomly and a limit of results
		/// </summary>
		/// <param name="pred">Condition in Predicate Format</param>
		/// <param name="comp">How to order, by default if null, not sorted</param>
		/// <param name="limit">Limit of results, by default no limit</param>
		/// <param name="isShuffle">If active, mix the results</param>
		public List<CurrentChallenges> FillData(Predicate<CurrentChallenges> pred, Comparison<CurrentChallenges> comp=null, int limit = -1, bool isShuffle=false){
			// Working on a copy keeps sorting, shuffling and trimming from disturbing the shared
			// cache.
			List<CurrentChallenges> result = new List<CurrentChallenges>();

			if(pred != null){
				Fill();
				// The shortcut skips collecting all matches; it is taken only when no ordering
				// would change which match comes first.
				if(limit == 1 && !isShuffle && comp == null){
					CurrentChallenges obj = dataList.Find(pred);
					if(obj != null)
						result.Add(obj);
				}
				else
					result.AddRange(dataList.FindAll(pred));
				
			}
			else
				result.AddRange(Fill());

			// When isShuffle is true, comp is not applied.
			if(isShuffle)
				result.Shuffle();
			else if(comp != null)
				result.Sort(comp);


			//Aplicamos el limite
			if(limit > 0 && limit < result.Count){
				// For example, limit 3 with 10 matches removes 7 entries from index 3. The default
				// of -1 keeps every match.
				result.RemoveRange(limit, result.Count-limit);
			}

			return result;
		}

		
		/// <summary>
		/// Callbacks receive the live record, not a copy.
		/// </summary>
		public delegate void UpdateFunction(CurrentChallenges obj);

		/// <summary>
		/// Given a fuction and a condition, apply the function to each object of the data.
		/// </summary>
		/// <param name="_updateFunc">Function to apply to all fields, with format (CurrentChallenges it)=></param>
		/// <param name="pred">condition in Predicate format</param>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<CurrentChallenges> pred){

			// Updates land on the instances the dictionary holds, so the table changes without a
			// Save and the cache stays valid.
			Fill();
			List<CurrentChallenges> l = null;
			if(pred == null)
				l = dataList;
			else
				l = dataList.FindAll(pred);
			
			if(_updateFunc != null)
				foreach(CurrentChallenges obj in l){
					_updateFunc(obj);
				}
		}

		/// <summary>
		/// Deletes all objects of the tables satisfying the consition
		/// </summary>
		/// <param name="pred">condition in Predicate format</param>
		public void DeleteData(Predicate<CurrentChallenges> pred){
			// When pred is null, l is the old cached list. Delete only nulls dataList and never
			// edits that list, so the loop can finish and clear the whole table.
			Fill();
			List<CurrentChallenges> l = null;
			if(pred == null)
				l = dataList;
			else
				l = dataList.FindAll(pred);
			

			foreach(CurrentChallenges obj in l){
				Delete(obj);
			}
		}
		/// <summary>
		/// Gets the object with the specified mission_name
		/// </summary>
		public CurrentChallenges GetByMission_Name(string _mission_name){
			// Returns the first record in dictionary enumeration order whose name equals the
			// argument by value; a null argument finds a null name.
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.mission_name == _mission_name)
					return it.Value;
			}
			return null;
		}	
		/// <summary>
		/// Gets the object with the specified missionstate_id
		/// </summary>
		public CurrentChallenges GetByMissionstate_Id(int _missionstate_id){
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.missionstate_id == _missionstate_id)
					return it.Value;
			}
			return null;
		}	
		/// <summary>
		/// Gets the object with the specified is_completed
		/// </summary>
		public CurrentChallenges GetByIs_Completed(bool _is_completed){
			// Passing false finds the first challenge that is not completed, and true finds the
			// first one that is.
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.is_completed == _is_completed)
					return it.Value;
			}
			return null;
		}	
		/// <summary>
		/// Gets the object with the specified is_collected
		/// </summary>
		public CurrentChallenges GetByIs_Collected(bool _is_collected){
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.is_collected == _is_collected)
					return it.Value;
			}
			return null;
		}	
		/// <summary>
		/// Gets the object with the specified is_closed
		/// </summary>
		public CurrentChallenges GetByIs_Closed(bool _is_closed){
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.is_closed == _is_closed)
					return it.Value;
			}
			return null;
		}	
		/// <summary>
		/// Gets the object with the specified screen_index
		/// </summary>
		public CurrentChallenges GetByScreen_Index(int _screen_index){
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.screen_index == _screen_index)
					return it.Value;
			}
			return null;
		}	
					
		/// <summary>
		/// Gets the last object with the specified mission_name
		/// </summary>
		public CurrentChallenges GetLastByMission_Name(string _mission_name){
			// The scan always runs to the end, so the last match in enumeration order wins.
			CurrentChallenges result = null;
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.mission_name == _mission_name)
					result = it.Value;
			}
			return result;
		}	
		/// <summary>
		/// Gets the last object with the specified missionstate_id
		/// </summary>
		public CurrentChallenges GetLastByMissionstate_Id(int _missionstate_id){
			CurrentChallenges result = null;
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.missionstate_id == _missionstate_id)
					result = it.Value;
			}
			return result;
		}	
		/// <summary>
		/// Gets the last object with the specified is_completed
		/// </summary>
		public CurrentChallenges GetLastByIs_Completed(bool _is_completed){
			CurrentChallenges result = null;
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.is_completed == _is_completed)
					result = it.Value;
			}
			return result;
		}	
		/// <summary>
		/// Gets the last object with the specified is_collected
		/// </summary>
		public CurrentChallenges GetLastByIs_Collected(bool _is_collected){
			CurrentChallenges result = null;
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.is_collected == _is_collected)
					result = it.Value;
			}
			return result;
		}	
		/// <summary>
		/// Gets the last object with the specified is_closed
		/// </summary>
		public CurrentChallenges GetLastByIs_Closed(bool _is_closed){
			CurrentChallenges result = null;
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.is_closed == _is_closed)
					result = it.Value;
			}
			return result;
		}	
		/// <summary>
		/// Gets the last object with the specified screen_index
		/// </summary>
		public CurrentChallenges GetLastByScreen_Index(int _screen_index){
			CurrentChallenges result = null;
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.screen_index == _screen_index)
					result = it.Value;
			}
			return result;
		}			
					
		/// <summary>
		/// Fills the list with the objects with the specified mission_name
		/// </summary>
		public List<CurrentChallenges> FillByMission_Name(string _mission_name){
			// Matches keep dictionary order; with no match the list is empty, not null.
			List<CurrentChallenges> result = new List<CurrentChallenges>();
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.mission_name == _mission_name)
					result.Add(it.Value);
			}
			return result;
		}	
		/// <summary>
		/// Fills the list with the objects with the specified missionstate_id
		/// </summary>
		public List<CurrentChallenges> FillByMissionstate_Id(int _missionstate_id){
			List<CurrentChallenges> result = new List<CurrentChallenges>();
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.missionstate_id == _missionstate_id)
					result.Add(it.Value);
			}
			return result;
		}	
		/// <summary>
		/// Fills the list with the objects with the specified is_completed
		/// </summary>
		public List<CurrentChallenges> FillByIs_Completed(bool _is_completed){
			// FillByIs_Completed(false) gathers every unfinished challenge, and true gathers the
			// finished ones.
			List<CurrentChallenges> result = new List<CurrentChallenges>();
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.is_completed == _is_completed)
					result.Add(it.Value);
			}
			return result;
		}	
		/// <summary>
		/// Fills the list with the objects with the specified is_collected
		/// </summary>
		public List<CurrentChallenges> FillByIs_Collected(bool _is_collected){
			List<CurrentChallenges> result = new List<CurrentChallenges>();
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.is_collected == _is_collected)
					result.Add(it.Value);
			}
			return result;
		}	
		/// <summary>
		/// Fills the list with the objects with the specified is_closed
		/// </summary>
		public List<CurrentChallenges> FillByIs_Closed(bool _is_closed){
			List<CurrentChallenges> result = new List<CurrentChallenges>();
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.is_closed == _is_closed)
					result.Add(it.Value);
			}
			return result;
		}	
		/// <summary>
		/// Fills the list with the objects with the specified screen_index
		/// </summary>
		public List<CurrentChallenges> FillByScreen_Index(int _screen_index){
			// Every record with an equal screen_index is included.
			List<CurrentChallenges> result = new List<CurrentChallenges>();
			foreach(KeyValuePair<int, CurrentChallenges> it in data){
				if(it.Value.screen_index == _screen_index)
					result.Add(it.Value);
			}
			return result;
		}			
		
		
		
	}
}
