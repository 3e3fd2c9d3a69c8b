/*
 * Holds an in-memory, read-only table of StreamingCommentFormules rows keyed by id, loaded from
 * tab-separated lines. A header goes through FillTranslator, and each later line goes through
 * AddParseData with the resulting translator. Queries either scan the data dictionary directly or
 * go through the dataList cache that Fill builds. Save, Delete and Clean invalidate that cache.
 * The GetBy, GetLastBy and FillBy groups match one column exactly, returning the first match, the
 * last match, or all matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DB
{
	public class StreamingCommentFormulesDAO : DAOTable<StreamingCommentFormules>
	{
		private DAO db;
		/// <summary>
		/// Each id maps to one row. dataList mirrors this dictionary's values only between
		/// rebuilds.
		/// </summary>
		private Dictionary<int, StreamingCommentFormules> data;
		
		public StreamingCommentFormulesDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int, StreamingCommentFormules>();
			// dataList is inherited and shared with the query methods below, so it must start
			// null, not empty.
			dataList = null;
			Init();
		}
		
		protected override void Init()
		{
			tableName = "StreamingCommentFormules";
			// Marks the table static, so Save and Delete reject every call with ArgumentException.
			isReadOnly = true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			return (new StreamingCommentFormules()).FillTranslator(campos, translator);
		}
		
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			StreamingCommentFormules obj = new StreamingCommentFormules();
			// A rejected line is skipped, and the rest of the load continues.
			if (!obj.ParseData(lineData, translator, numberOfFields)) return;
			
			// Duplicate ids keep the later line's row.
			data[obj.id] = obj;
			
			// Only ever raises au. An id smaller than the current au leaves it as it is.
			if (obj.id > au) au = obj.id;
		}
		
		public override List<StreamingCommentFormules> GetListData()
		{
			// Returns a fresh copy that callers can change freely.
			return data.Values.ToList();
		}
		
		public override string GetColumnNamesFormat()
		{
			return (new StreamingCommentFormules()).GetColumnNames();
		}
		
		
		public override void Clean()
		{
			data.Clear();
			// Clears rows and cache together so they cannot disagree.
			dataList = null;
		}

		public override void FinishLoad()
		{
		}
		
		private void AutoIncrement(StreamingCommentFormules o)
		{
			// See StreamingCommentFormules.AutoIncrement for how an id of 0 is numbered.
			au = o.AutoIncrement(au);
		}
		
		public delegate void UpdateFunction(StreamingCommentFormules obj);
		
		public virtual void Save(StreamingCommentFormules o, bool autoinc = true)
		{
			// The read-only check comes first, so nothing is renumbered or stored on a static
			// table.
			if (isReadOnly) {
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			
			if (autoinc) 
			{ 
				AutoIncrement (o); 
			}
			// Stores o by reference, so later edits to o change the table without another Save.
			data[o.id] = o;
			dataList = null;
		}
		
		public virtual bool Delete(StreamingCommentFormules o)
		{
			if (isReadOnly) {
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			
			// Lookup is by o.id only, so any object carrying that id removes the stored row.
			if (data.ContainsKey(o.id)) {
				data.Remove(o.id);
                dataList = null;
				return true;
			} 
			
			return false;
		}
		
		/// <summary>
		/// Returns null for an unknown id instead of throwing.
		/// </summary>
		public StreamingCommentFormules GetByID(int _pk)
		{
			StreamingCommentFormules obj = null;
			data.TryGetValue(_pk, out obj);
			return obj;
		}
		
		public List<StreamingCommentFormules> Fill()
		{
			// Builds the cache only once per invalidation. Repeated calls return the same list
			// object.
			if (dataList == null) {
				dataList = data.Values.ToList();
			}
			
			return dataList;
		}
		
		public List<int> GetIdsList( Predicate<StreamingCommentFormules> pred)
		{
			List<int> idList = new List<int>();
			Fill ();
			List <StreamingCommentFormules> filteredData = null;
			
			// A null predicate reads every cached row.
			if (pred == null) {
				filteredData = dataList;
			} else {
				filteredData = dataList.FindAll(pred);
			}
			
			foreach (StreamingCommentFormules i in filteredData) {
				idList.Add(i.id);
			}
			
			return idList;
		}
		
		public StreamingCommentFormules GetData(Predicate<StreamingCommentFormules> pred, Comparison<StreamingCommentFormules> comp = null, bool isShuffle = false)
		{
			// Returns the first item after FillData's ordering, or null when nothing matches.
			List<StreamingCommentFormules> listaData = FillData(pred, comp, 1, isShuffle);
			
			if (listaData.Count > 0) {
				return listaData[0];
			}
			
			return null;
		}
		
		public List<StreamingCommentFormules> FillData(Predicate<StreamingCommentFormules> pred, Comparison<StreamingCommentFormules> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<StreamingCommentFormules> listaData = new List<StreamingCommentFormules>();
			
			if (pred != null) 
			{
				Fill();
				
				// This shortcut is taken only for limit 1 with no ordering, where the first match
				// is already the answer.
				if (limit == 1 && !isShuffle && comp == null) 
				{
					StreamingCommentFormules foundObj =dataList.Find(pred);
					
					if (foundObj != null) 
					{
						listaData.Add(foundObj);
					}
				} 
				else 
				{
					listaData.AddRange(dataList.FindAll(pred));
				}
			} 
			else 
			{
				// The copy keeps later Sort, Shuffle and RemoveRange calls off the shared cache.
				listaData.AddRange(Fill());
			}
			
			// Shuffle is applied instead of Sort when isShuffle is true.
			if (isShuffle) 
			{
				listaData.Shuffle();
			} else if (comp != null) 
			{
				listaData.Sort(comp);
			}
			
			// Trims after ordering. With 4 rows and limit 2, RemoveRange(2, 2) leaves the first
			// two.
			if ( limit > 0 && limit < listaData.Count) 
			{	
				listaData.RemoveRange(limit, listaData.Count - limit);
			}
			
			return listaData;
		}
		
		public void UpdateData(UpdateFunction _updateFunc, Predicate<StreamingCommentFormules> pred)
		{
			Fill();
			List <StreamingCommentFormules> filteredData = null;
			
			// Without a predicate, the callback runs over the cached list itself.
			if (pred == null) {
				filteredData = dataList;
			} else {
				filteredData = dataList.FindAll(pred);
			}
			
			// A null callback makes this call do nothing beyond building the cache.
			if (_updateFunc != null) {
				foreach (StreamingCommentFormules o in filteredData) {
					_updateFunc(o);
				}
			}
		}
		
		public void DeleteData(Predicate<StreamingCommentFormules> pred)
		{
			Fill();
			List <StreamingCommentFormules> filteredData = null;
			
			// A null predicate selects every row for deletion.
			if (pred == null) {
				filteredData = dataList;
			} else {
				filteredData = dataList.FindAll(pred);
			}
			
			// Loops over the list captured before deleting. Each Delete nulls dataList, but that
			// does not affect this list.
			foreach (StreamingCommentFormules o in filteredData) {
				Delete(o);
			}
		}

				
		public StreamingCommentFormules GetByActualviewers(int _actualViewers)
		{
			// Scans every row, so the cost grows with table size. It returns the first match in
			// enumeration order, or null.
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.actualViewers == _actualViewers) {
					return entry.Value;
				}
			}	
			
			return null;
		}
		public StreamingCommentFormules GetByCommenttimetmultiply(float _commentTimetMultiply)
		{
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				// Float equality is exact: 1.5 matches only a stored 1.5, not a nearby value such
				// as 1.4999999.
				if (entry.Value.commentTimetMultiply == _commentTimetMultiply) {
					return entry.Value;
				}
			}	
			
			return null;
		}
		public StreamingCommentFormules GetByCommentviewersfactor(float _commentViewersFactor)
		{
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.commentViewersFactor == _commentViewersFactor) {
					return entry.Value;
				}
			}	
			
			return null;
		}
		public StreamingCommentFormules GetByDonationsmultiply(float _donationsMultiply)
		{
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.donationsMultiply == _donationsMultiply) {
					return entry.Value;
				}
			}	
			
			return null;
		}
		public StreamingCommentFormules GetByMinclipvalue(float _MinClipValue)
		{
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.MinClipValue == _MinClipValue) {
					return entry.Value;
				}
			}	
			
			return null;
		}
		public StreamingCommentFormules GetByMaxclipvalue(float _MaxClipValue)
		{
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.MaxClipValue == _MaxClipValue) {
					return entry.Value;
				}
			}	
			
			return null;
		}

		
		
		public StreamingCommentFormules GetLastByActualviewers(int _actualViewers)
		{
			StreamingCommentFormules lastObj = null;
			
			// Overwrites lastObj on each match, giving the final match in the dictionary's
			// enumeration order, or null.
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.actualViewers == _actualViewers) {
					lastObj = entry.Value;
				}
			}	
			
			return lastObj;
		}
		public StreamingCommentFormules GetLastByCommenttimetmultiply(float _commentTimetMultiply)
		{
			StreamingCommentFormules lastObj = null;
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				// Uses the same exact float comparison as the GetBy methods.
				if (entry.Value.commentTimetMultiply == _commentTimetMultiply) {
					lastObj = entry.Value;
				}
			}	
			
			return lastObj;
		}
		public StreamingCommentFormules GetLastByCommentviewersfactor(float _commentViewersFactor)
		{
			StreamingCommentFormules lastObj = null;
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.commentViewersFactor == _commentViewersFactor) {
					lastObj = entry.Value;
				}
			}	
			
			return lastObj;
		}
		public StreamingCommentFormules GetLastByDonationsmultiply(float _donationsMultiply)
		{
			StreamingCommentFormules lastObj = null;
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.donationsMultiply == _donationsMultiply) {
					lastObj = entry.Value;
				}
			}	
			
			return lastObj;
		}
		public StreamingCommentFormules GetLastByMinclipvalue(float _MinClipValue)
		{
			StreamingCommentFormules lastObj = null;
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.MinClipValue == _MinClipValue) {
					lastObj = entry.Value;
				}
			}	
			
			return lastObj;
		}
		public StreamingCommentFormules GetLastByMaxclipvalue(float _MaxClipValue)
		{
			StreamingCommentFormules lastObj = null;
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.MaxClipValue == _MaxClipValue) {
					lastObj = entry.Value;
				}
			}	
			
			return lastObj;
		}

		
		
		public List<StreamingCommentFormules> FillByActualviewers(int _actualViewers)
		{
			// Returns a new list on each call, empty when nothing matches.
			List<StreamingCommentFormules> listaData = new List<StreamingCommentFormules>();
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.actualViewers == _actualViewers) {
					listaData.Add(entry.Value);
				}
			}	
			
			return listaData;
		}
		public List<StreamingCommentFormules> FillByCommenttimetmultiply(float _commentTimetMultiply)
		{
			List<StreamingCommentFormules> listaData = new List<StreamingCommentFormules>();
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				// Exact float match, so values computed at runtime may not find rows with the same
				// printed number.
				if (entry.Value.commentTimetMultiply == _commentTimetMultiply) {
					listaData.Add(entry.Value);
				}
			}	
			
			return listaData;
		}
		public List<StreamingCommentFormules> FillByCommentviewersfactor(float _commentViewersFactor)
		{
			List<StreamingCommentFormules> listaData = new List<StreamingCommentFormules>();
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.commentViewersFactor == _commentViewersFactor) {
					listaData.Add(entry.Value);
				}
			}	
			
			return listaData;
		}
		public List<StreamingCommentFormules> FillByDonationsmultiply(float _donationsMultiply)
		{
			List<StreamingCommentFormules> listaData = new List<StreamingCommentFormules>();
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.donationsMultiply == _donationsMultiply) {
					listaData.Add(entry.Value);
				}
			}	
			
			return listaData;
		}
		public List<StreamingCommentFormules> FillByMinclipvalue(float _MinClipValue)
		{
			List<StreamingCommentFormules> listaData = new List<StreamingCommentFormules>();
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				if (entry.Value.MinClipValue == _MinClipValue) {
					listaData.Add(entry.Value);
				}
			}	
			
			return listaData;
		}
		public List<StreamingCommentFormules> FillByMaxclipvalue(float _MaxClipValue)
		{
			List<StreamingCommentFormules> listaData = new List<StreamingCommentFormules>();
			
			foreach(KeyValuePair<int, StreamingCommentFormules> entry in data) 
			{
				// Every row with exactly this MaxClipValue is added, in enumeration order.
				if (entry.Value.MaxClipValue == _MaxClipValue) {
					listaData.Add(entry.Value);
				}
			}	
			
			return listaData;
		}

		
		
	}
}
