/*
 * Keeps every input-pattern record in memory, keyed by id, and answers lookups over them. During
 * loading, FillTranslator maps the header, and AddParseData turns each line into a record, stores
 * it and raises au to the highest id seen. Queries read either the dictionary directly or
 * dataList, a list snapshot built lazily by Fill. Save, Delete and Clean set dataList back to null
 * when they change the dictionary. Init marks the table read-only, so Save and Delete always throw
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace DB{
	
	public class StreammingInputPatternsDAO : DAOTable<StreammingInputPatterns> {
		
		private DAO db;

		/// <summary>
		/// The main store, with one record per id, so a later record with the same id replaces the
		/// earlier one.
		/// </summary>
		private Dictionary<int, StreammingInputPatterns> data;
		
		
		/// <summary>
		/// dataList starts as null, so the first Fill builds it from data.
		/// </summary>
		public StreammingInputPatternsDAO(DAO _db) {
			this.db = _db ;
			data = new Dictionary<int, StreammingInputPatterns>();
			dataList = null;
			

			Init();
		}

		protected override void Init()
		{
			tableName = "StreammingInputPatterns";
			isReadOnly = true;
			
		}

		/// <summary>
		/// Uses a throwaway record because the column mapping is defined on the record type.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator)
		{
			StreammingInputPatterns o = new StreammingInputPatterns();
			return o.FillTranslator(campos, translator);
		}

		/// <summary>
		/// Parses one line into a new record and stores it under its id, replacing any record
		/// already there. au only ever rises here, so after loading it holds the largest id seen,
		/// which AutoIncrement then counts on from.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			StreammingInputPatterns o = new StreammingInputPatterns();
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			
			data[o.id] = o;

			
			if (o.id>au) au = o.id;
			
		}

		
		
		/// <summary>
		/// Builds a new list on every call, unlike Fill, which hands back its cached list.
		/// </summary>
		public override List<StreammingInputPatterns> GetListData() {
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat() {
			StreammingInputPatterns o = new StreammingInputPatterns();
			return o.GetColumnNames();	
		}
		
		/// <summary>
		/// Empties both the store and the snapshot; au keeps its value.
		/// </summary>
		public override void Clean() {
			data.Clear();
			dataList = null;
		}
		
		
		
		public override void FinishLoad() {
			return;
		}



		/// <summary>
		/// Passes the shared counter through the record, which may give itself a new id, and keeps
		/// the counter it returns.
		/// </summary>
		private void AutoIncrement(StreammingInputPatterns o) {
			au = o.AutoIncrement(au);
		}

		// Save object 
		public virtual void Save(StreammingInputPatterns o, bool autoinc=true) {
			
			// isReadOnly is set in Init, so for this table the method always throws at this point.
			if (isReadOnly) {
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			// With autoinc, an id of 0 gets the next number. Without it, the record is stored
			// under its current id and replaces any record that has the same id.
			if (autoinc) AutoIncrement(o);
			data[o.id] = o;
			// Drops the snapshot so that the next Fill includes this change.
			dataList = null;

		}

		//Delete the object in dictionary
		public virtual bool Delete(StreammingInputPatterns o){
			
			if (isReadOnly) {
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			// Returns false, changing nothing, when no record has this id.
			if (data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}
		

		// parameter order : _pk
		public StreammingInputPatterns GetByID(int _pk){
			// Returns null when the id is absent.
			StreammingInputPatterns obj = null;
			data.TryGetValue( _pk , out obj);
			return obj;
		}

		// llena la lista de la tabla (cache)
		public List<StreammingInputPatterns> Fill() {
			// Returns the cached list itself, so any change a caller makes to it shows in later
			// queries until the cache is reset.
			if (dataList==null) dataList =  data.Values.ToList();
			return dataList;
		}


	
		
		
		
		
		

		
		// Funciones autogeneradas para cada campo de la tabla en memoria

		public List<int> GetIdsList(Predicate<StreammingInputPatterns> pred){
			// With a null predicate, every id is returned, in snapshot order.
			List<int> idList = new List<int>();
			Fill();
			List<StreammingInputPatterns> dato=null;
			if (pred==null) {
				dato = dataList;
			} else {
				dato = dataList.FindAll(pred);
			}
			foreach(StreammingInputPatterns o in dato){
				idList.Add(o.id);		
			}
			return idList;
		}

		public StreammingInputPatterns GetData(Predicate<StreammingInputPatterns> pred, Comparison<StreammingInputPatterns> comp=null, bool isShuffle = false){
			// Asks FillData for one result. With no sort and no shuffle, that takes the Find
			// shortcut and stops at the first match.
			List<StreammingInputPatterns> tmpData = FillData(pred, comp, 1, isShuffle);
			if (tmpData.Count>0) return tmpData[0];
			return null;
		}
		
		public List<StreammingInputPatterns> FillData(Predicate<StreammingInputPatterns> pred, Comparison<StreammingInputPatterns> comp = null, int limit = -1, bool isShuffle = false) {
			
            // Results are copied into a new list, so the sort, shuffle and trim below never
            // reorder or shorten the cached dataList.
            List<StreammingInputPatterns> retList = new List<StreammingInputPatterns>();

			if (pred!=null) {
				Fill();
				// A single unsorted, unshuffled result needs only the first match, so Find avoids
				// scanning the whole list.
				if (limit==1 && !isShuffle && comp==null) {
					StreammingInputPatterns o = dataList.Find(pred);
					if (o!=null) retList.Add(o);
				} else {
					retList.AddRange(dataList.FindAll(pred));
				}
			} else {
				retList.AddRange(Fill());
			}

			// Shuffle wins: when isShuffle is true, comp is not applied.
			if (isShuffle) Extensions.Shuffle(retList);
			else if (comp!=null) retList.Sort(comp);

			// Only positive limits trim here. Example: limit 3 with 10 results removes 7 items
			// starting at index 3, leaving 3. A limit of -1, or one at or above the count, keeps
			// everything.
			if (limit>0 && limit<retList.Count) retList.RemoveRange(limit, retList.Count-limit);
			
            
			
			
			
            return retList;
        }


		/// <summary>
		/// The callback receives the stored record object itself, not a copy.
		/// </summary>
		public delegate void UpdateFunction(StreammingInputPatterns obj);

		// Update the list of objects in cache
		public void UpdateData(UpdateFunction _updateFunc, Predicate<StreammingInputPatterns> pred){
			// The records are the same objects held in data, so the callback changes them in place
			// and GetByID sees the new values. A null _updateFunc does nothing.
			Fill();
			List<StreammingInputPatterns> dato=null;
			if (pred==null) {
				dato = dataList;
			} else {
				dato = dataList.FindAll(pred);
			}
			if (_updateFunc!=null) {
				foreach(StreammingInputPatterns o in dato){
					_updateFunc(o);		
				}
			}
		}
		

		public void DeleteData(Predicate<StreammingInputPatterns> pred){
			// Loops over a list fixed before any deletion, so Delete removing entries from data
			// does not disturb the loop. On this read-only table, Delete throws at the first
			// match, so the call completes only when nothing matches.
			Fill();
			List<StreammingInputPatterns> dato=null;
			if (pred==null) {
				dato = dataList;
			} else {
				dato = dataList.FindAll(pred);
			}
			foreach(StreammingInputPatterns o in dato){
				this.Delete(o);		
			}
		}
		
		



		// GetByX functions or FillByX functions

		public StreammingInputPatterns GetByFirstinput(string _FirstInput){
			// Scans every record in dictionary order and returns the first whose FirstInput equals
			// the argument under string ==, or null if none does. A null argument matches records
			// whose FirstInput is null.
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.FirstInput == _FirstInput){
					return each.Value;
				}
			}
			return null;
		}

		public StreammingInputPatterns GetBySecondinput(string _SecondInput){
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.SecondInput == _SecondInput){
					return each.Value;
				}
			}
			return null;
		}

		public StreammingInputPatterns GetByThirdinput(string _ThirdInput){
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.ThirdInput == _ThirdInput){
					return each.Value;
				}
			}
			return null;
		}

		public StreammingInputPatterns GetByForthinput(string _ForthInput){
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.ForthInput == _ForthInput){
					return each.Value;
				}
			}
			return null;
		}

		public StreammingInputPatterns GetByFifthinput(string _FifthInput){
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.FifthInput == _FifthInput){
					return each.Value;
				}
			}
			return null;
		}

		public StreammingInputPatterns GetBySixthinput(string _SixthInput){
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.SixthInput == _SixthInput){
					return each.Value;
				}
			}
			return null;
		}

		public StreammingInputPatterns GetBySeventhinput(string _SeventhInput){
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.SeventhInput == _SeventhInput){
					return each.Value;
				}
			}
			return null;
		}

		public StreammingInputPatterns GetByEighthinput(string _EighthInput){
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.EighthInput == _EighthInput){
					return each.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Same scan as GetByFirstinput, but obj is overwritten at each match, so the last match in
		/// dictionary order is returned.
		/// </summary>
		public StreammingInputPatterns GetLastByFirstinput(string _FirstInput){
			StreammingInputPatterns obj= null;
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.FirstInput == _FirstInput){
					obj = each.Value;
				}
			}
			return obj;
		}

		public StreammingInputPatterns GetLastBySecondinput(string _SecondInput){
			StreammingInputPatterns obj= null;
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.SecondInput == _SecondInput){
					obj = each.Value;
				}
			}
			return obj;
		}

		public StreammingInputPatterns GetLastByThirdinput(string _ThirdInput){
			StreammingInputPatterns obj= null;
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.ThirdInput == _ThirdInput){
					obj = each.Value;
				}
			}
			return obj;
		}

		public StreammingInputPatterns GetLastByForthinput(string _ForthInput){
			StreammingInputPatterns obj= null;
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.ForthInput == _ForthInput){
					obj = each.Value;
				}
			}
			return obj;
		}

		public StreammingInputPatterns GetLastByFifthinput(string _FifthInput){
			StreammingInputPatterns obj= null;
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.FifthInput == _FifthInput){
					obj = each.Value;
				}
			}
			return obj;
		}

		public StreammingInputPatterns GetLastBySixthinput(string _SixthInput){
			StreammingInputPatterns obj= null;
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.SixthInput == _SixthInput){
					obj = each.Value;
				}
			}
			return obj;
		}

		public StreammingInputPatterns GetLastBySeventhinput(string _SeventhInput){
			StreammingInputPatterns obj= null;
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.SeventhInput == _SeventhInput){
					obj = each.Value;
				}
			}
			return obj;
		}

		public StreammingInputPatterns GetLastByEighthinput(string _EighthInput){
			StreammingInputPatterns obj= null;
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.EighthInput == _EighthInput){
					obj = each.Value;
				}
			}
			return obj;
		}

		/// <summary>
		/// Collects every match in dictionary order and returns an empty list, never null, when
		/// none match.
		/// </summary>
		public List<StreammingInputPatterns> FillByFirstinput(string _FirstInput){
			List<StreammingInputPatterns> retLst= new List<StreammingInputPatterns>();
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.FirstInput == _FirstInput){
					retLst.Add(each.Value);
				}
			}
			return retLst;
		}

		public List<StreammingInputPatterns> FillBySecondinput(string _SecondInput){
			List<StreammingInputPatterns> retLst= new List<StreammingInputPatterns>();
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.SecondInput == _SecondInput){
					retLst.Add(each.Value);
				}
			}
			return retLst;
		}

		public List<StreammingInputPatterns> FillByThirdinput(string _ThirdInput){
			List<StreammingInputPatterns> retLst= new List<StreammingInputPatterns>();
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.ThirdInput == _ThirdInput){
					retLst.Add(each.Value);
				}
			}
			return retLst;
		}

		public List<StreammingInputPatterns> FillByForthinput(string _ForthInput){
			List<StreammingInputPatterns> retLst= new List<StreammingInputPatterns>();
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.ForthInput == _ForthInput){
					retLst.Add(each.Value);
				}
			}
			return retLst;
		}

		public List<StreammingInputPatterns> FillByFifthinput(string _FifthInput){
			List<StreammingInputPatterns> retLst= new List<StreammingInputPatterns>();
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.FifthInput == _FifthInput){
					retLst.Add(each.Value);
				}
			}
			return retLst;
		}

		public List<StreammingInputPatterns> FillBySixthinput(string _SixthInput){
			List<StreammingInputPatterns> retLst= new List<StreammingInputPatterns>();
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.SixthInput == _SixthInput){
					retLst.Add(each.Value);
				}
			}
			return retLst;
		}

		public List<StreammingInputPatterns> FillBySeventhinput(string _SeventhInput){
			List<StreammingInputPatterns> retLst= new List<StreammingInputPatterns>();
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.SeventhInput == _SeventhInput){
					retLst.Add(each.Value);
				}
			}
			return retLst;
		}

		/// <summary>
		/// Same collection as FillByFirstinput, compared on the eighth slot; each call costs one
		/// pass over all records.
		/// </summary>
		public List<StreammingInputPatterns> FillByEighthinput(string _EighthInput){
			List<StreammingInputPatterns> retLst= new List<StreammingInputPatterns>();
			foreach (KeyValuePair<int, StreammingInputPatterns> each in data) {
				if(each.Value.EighthInput == _EighthInput){
					retLst.Add(each.Value);
				}
			}
			return retLst;
		}









	}  // StreammingInputPatterns DAO


}// END NAMESPACE
