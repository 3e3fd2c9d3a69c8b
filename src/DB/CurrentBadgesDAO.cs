/*
 * Keeps the CurrentBadges table in memory as a dictionary from id to record. Loading maps header
 * columns with FillTranslator, then feeds each tab-separated line to AddParseData, which raises
 * the counter au to the highest id seen. Save and Delete change the dictionary and set the cached
 * list dataList to null. Fill rebuilds that list lazily, and GetIdsList, FillData, GetData,
 * UpdateData and DeleteData all work from it. The per-field GetBy, GetLastBy and FillBy lookups
 * scan the dictionary directly and ignore the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///<summary>
/// CurrentBadges DAO Class
/// It is responsible for the management of 'CurrentBadges' table data
///</summary>

namespace DB
{
	/// <summary>
	/// Records are keyed by id, and au stays at least as large as every id that was loaded or
	/// auto-assigned, so the next automatic id does not collide with them.
	/// </summary>
	public class CurrentBadgesDAO : DAOTable<CurrentBadges> {
		private DAO db; 
		/*DATA*/
		private Dictionary<int, CurrentBadges> data;

		/// <summary>
		/// dataList starts null, so the first Fill builds the cache from whatever the dictionary
		/// holds at that time.
		/// </summary>
		public CurrentBadgesDAO(DAO _db) {
			db = _db;
			data = new Dictionary<int, CurrentBadges>();
			dataList = null;
			Init();
		}
				/// <summary>
				/// isReadOnly false lets Save, Delete and DeleteData run; with true they would
				/// throw ArgumentException before touching any data.
				/// </summary>
				protected override void Init() {
			tableName = "CurrentBadges";
			isReadOnly = false;
		}

		/// <summary>
		/// The column mapping depends only on the record type, so a throwaway instance computes it.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator){
			return new CurrentBadges().FillTranslator(campos, translator);
		}

		/// <summary>
		/// A later line with an id already loaded replaces the earlier record. The max check lets
		/// auto ids continue past the file: loading ids 3, 9 and 5 leaves au at 9, so the next
		/// automatic id is 10.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields){
			CurrentBadges d = new CurrentBadges();
			if (!d.ParseData(lineData, translator, numberOfFields)) return;
			data[d.id] = d;

			if(d.id > au)
				au = d.id;
		}

		/// <summary>
		/// Builds a new list on every call, unlike Fill, which returns the one shared cached list.
		/// </summary>
		public override List<CurrentBadges> GetListData()
		{
			return data.Values.ToList();
		}
		
		public override string GetColumnNamesFormat(){
			return new CurrentBadges().GetColumnNames();
		}

		/// <summary>
		/// The cache is dropped along with the dictionary; otherwise Fill would keep returning the
		/// removed records.
		/// </summary>
		public override void Clean(){
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad(){}

		/// <summary>
		/// The record decides whether it needs a new id, and its returned counter replaces au.
		/// </summary>
		private void AutoIncrement(CurrentBadges o){
			au = o.AutoIncrement(au);
		}


		/** GENERIC FUNCTIONS */

		/// <summary>
		/// Saves the specified object and if the id is empty, do an auto-increment.
		/// </summary>
		/// <param name="o">Object to be saved</param>
		/// <param name="autoinc"> Adds a new id if it is not assigned </param>
		public virtual void Save(CurrentBadges o, bool autoinc=true){

			// The read-only check comes first, so a refused save changes neither the record's id
			// nor au.
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			//Si el id es nulo o vacio, se crea un id automatico
			if(autoinc) AutoIncrement(o);
			// An existing record with the same id is replaced. With autoinc false, a record whose
			// id is still 0 is stored under key 0 and au is left as it was. Nulling the cache
			// makes the next Fill see the change.
			data[o.id] = o;
			dataList = null;
		}


		/// <summary>
		/// Deletes the specified object. If we need only the ID, create an empty object
		/// </summary>
		/// <param name="o">Object to be deleted</param>
		public virtual bool Delete(CurrentBadges o){
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			// Matching is by id alone, so any object carrying the stored id removes that record. A
			// missing id returns false and leaves the cache intact.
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
		public CurrentBadges GetByID(int _pk){
			// TryGetValue leaves result null for an unknown key, so a missing id yields null
			// instead of an exception.
			CurrentBadges result = null;
			data.TryGetValue(_pk, out result);
			return result;
		}


		/// <summary>
		/// Fills the table, caching the list and returning the list from that moment
		/// to reduce work
		/// </summary>
		/// <returns>The fill.</returns>
		public List<CurrentBadges> Fill(){
			// The list is rebuilt only after a Save, Delete or Clean has nulled it, and its order
			// follows the dictionary's enumeration. Every caller gets the same instance until
			// then, so editing the returned list changes what later queries see.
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
		public List<int> GetIdsList(Predicate<CurrentBadges> pred){
			List<int> result = new List<int>();

			// Fill guarantees dataList is non-null before it is read; a null pred selects every
			// record.
			Fill();
			List<CurrentBadges> l = null;
			if(pred == null)
				l = dataList;
			else
				l = dataList.FindAll(pred);
				
			foreach(CurrentBadges obj in l){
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
		public CurrentBadges GetData(Predicate<CurrentBadges> pred, Comparison<CurrentBadges> comp=null, bool isShuffle=false){

			// Passing limit 1 lets FillData use its Find shortcut when there is no comp and no
			// shuffle. Otherwise all matches are gathered, ordered or shuffled, and then cut down
			// to the first one.
			List<CurrentBadges> l = FillData(pred, comp, 1, isShuffle);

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
		public List<CurrentBadges> FillData(Predicate<CurrentBadges> pred, Comparison<CurrentBadges> comp=null, int limit = -1, bool isShuffle=false){
			// Results are copied into a new list so that sorting, shuffling and trimming never
			// reorder or shrink the cached dataList.
			List<CurrentBadges> result = new List<CurrentBadges>();

			if(pred != null){
				Fill();
				// Find stops at the first match. This is only correct when no ordering is asked
				// for, because a sort or shuffle needs every match.
				if(limit == 1 && !isShuffle && comp == null){
					CurrentBadges obj = dataList.Find(pred);
					if(obj != null)
						result.Add(obj);
				}
				else
					result.AddRange(dataList.FindAll(pred));
				
			}
			else
				result.AddRange(Fill());

			// Shuffling wins: comp is ignored whenever isShuffle is true.
			if(isShuffle)
				result.Shuffle();
			else if(comp != null)
				result.Sort(comp);


			//Aplicamos el limite
			if(limit > 0 && limit < result.Count){
				// For example, limit 2 with 5 matches removes 3 items starting at index 2 and
				// keeps the first 2. A limit of 0 or below, or one no smaller than the count,
				// keeps everything.
				result.RemoveRange(limit, result.Count-limit);
			}

			return result;
		}

		
		/// <summary>
		/// The callback changes a record in place and returns nothing.
		/// </summary>
		public delegate void UpdateFunction(CurrentBadges obj);

		/// <summary>
		/// Given a fuction and a condition, apply the function to each object of the data.
		/// </summary>
		/// <param name="_updateFunc">Function to apply to all fields, with format (CurrentBadges it)=></param>
		/// <param name="pred">condition in Predicate format</param>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<CurrentBadges> pred){

			// The cached list holds the same instances as the dictionary, so changes made by
			// _updateFunc land in the table directly and no cache invalidation is needed.
			Fill();
			List<CurrentBadges> l = null;
			if(pred == null)
				l = dataList;
			else
				l = dataList.FindAll(pred);
			
			if(_updateFunc != null)
				foreach(CurrentBadges obj in l){
					_updateFunc(obj);
				}
		}

		/// <summary>
		/// Deletes all objects of the tables satisfying the consition
		/// </summary>
		/// <param name="pred">condition in Predicate format</param>
		public void DeleteData(Predicate<CurrentBadges> pred){
			// With a null pred, l is the old cache itself. Delete only sets dataList to null and
			// never changes that list, so the loop is not disturbed and every record is removed.
			Fill();
			List<CurrentBadges> l = null;
			if(pred == null)
				l = dataList;
			else
				l = dataList.FindAll(pred);
			

			foreach(CurrentBadges obj in l){
				Delete(obj);
			}
		}
		/// <summary>
		/// Gets the object with the specified badge_type
		/// </summary>
		public CurrentBadges GetByBadge_Type(BadgeType _badge_type){
			// The result is the first match in dictionary enumeration order, or null when nothing
			// matches.
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.badge_type == _badge_type)
					return it.Value;
			}
			return null;
		}	
		/// <summary>
		/// Gets the object with the specified current_tier
		/// </summary>
		public CurrentBadges GetByCurrent_Tier(int _current_tier){
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.current_tier == _current_tier)
					return it.Value;
			}
			return null;
		}	
		/// <summary>
		/// Gets the object with the specified current_badge_id
		/// </summary>
		public CurrentBadges GetByCurrent_Badge_Id(string _current_badge_id){
			// String == compares by value, and a null argument matches records whose
			// current_badge_id is null.
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.current_badge_id == _current_badge_id)
					return it.Value;
			}
			return null;
		}	
		/// <summary>
		/// Gets the object with the specified value
		/// </summary>
		public CurrentBadges GetByValue(int _value){
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.value == _value)
					return it.Value;
			}
			return null;
		}	
					
		/// <summary>
		/// Gets the last object with the specified badge_type
		/// </summary>
		public CurrentBadges GetLastByBadge_Type(BadgeType _badge_type){
			// Because result is overwritten on every hit, it ends as the last match in enumeration
			// order after a full scan.
			CurrentBadges result = null;
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.badge_type == _badge_type)
					result = it.Value;
			}
			return result;
		}	
		/// <summary>
		/// Gets the last object with the specified current_tier
		/// </summary>
		public CurrentBadges GetLastByCurrent_Tier(int _current_tier){
			CurrentBadges result = null;
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.current_tier == _current_tier)
					result = it.Value;
			}
			return result;
		}	
		/// <summary>
		/// Gets the last object with the specified current_badge_id
		/// </summary>
		public CurrentBadges GetLastByCurrent_Badge_Id(string _current_badge_id){
			CurrentBadges result = null;
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.current_badge_id == _current_badge_id)
					result = it.Value;
			}
			return result;
		}	
		/// <summary>
		/// Gets the last object with the specified value
		/// </summary>
		public CurrentBadges GetLastByValue(int _value){
			CurrentBadges result = null;
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.value == _value)
					result = it.Value;
			}
			return result;
		}			
					
		/// <summary>
		/// Fills the list with the objects with the specified badge_type
		/// </summary>
		public List<CurrentBadges> FillByBadge_Type(BadgeType _badge_type){
			// Returns an empty list, never null, when nothing matches.
			List<CurrentBadges> result = new List<CurrentBadges>();
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.badge_type == _badge_type)
					result.Add(it.Value);
			}
			return result;
		}	
		/// <summary>
		/// Fills the list with the objects with the specified current_tier
		/// </summary>
		public List<CurrentBadges> FillByCurrent_Tier(int _current_tier){
			List<CurrentBadges> result = new List<CurrentBadges>();
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.current_tier == _current_tier)
					result.Add(it.Value);
			}
			return result;
		}	
		/// <summary>
		/// Fills the list with the objects with the specified current_badge_id
		/// </summary>
		public List<CurrentBadges> FillByCurrent_Badge_Id(string _current_badge_id){
			List<CurrentBadges> result = new List<CurrentBadges>();
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.current_badge_id == _current_badge_id)
					result.Add(it.Value);
			}
			return result;
		}	
		/// <summary>
		/// Fills the list with the objects with the specified value
		/// </summary>
		public List<CurrentBadges> FillByValue(int _value){
			List<CurrentBadges> result = new List<CurrentBadges>();
			foreach(KeyValuePair<int, CurrentBadges> it in data){
				if(it.Value.value == _value)
					result.Add(it.Value);
			}
			return result;
		}			
		
		
		
	}
}
