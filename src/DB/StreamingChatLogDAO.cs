/*
 * Holds an in-memory table of StreamingChatLog rows keyed by id, filled from tab-separated text
 * and then queried. FillTranslator maps a header line to field slots, and AddParseData uses that
 * translator on each data line, so the header must be handled first. All lookups read the data
 * dictionary. Fill lazily copies the dictionary's values into the inherited dataList cache. Save,
 * Delete and Clean set that cache to null so the next Fill rebuilds it. Init marks the table
 * read-only, so the write methods throw instead of changing rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DB
{
	public class StreamingChatLogDAO : DAOTable<StreamingChatLog>
	{
		private DAO db;
		/// <summary>
		/// Rows keyed by id. A second row with the same id replaces the first, so each id maps to
		/// at most one row.
		/// </summary>
		private Dictionary<int, StreamingChatLog> data;
		
		public StreamingChatLogDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int, StreamingChatLog>();
			// Starting with null makes the first Fill build the list from data.
			dataList = null;
			Init();
		}
		
		protected override void Init()
		{
			tableName = "StreamingChatLog";
			// With this flag true, Save and Delete throw ArgumentException, and so does DeleteData
			// as soon as any row matches.
			isReadOnly = true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			return (new StreamingChatLog()).FillTranslator(campos, translator);
		}
		
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			StreamingChatLog obj = new StreamingChatLog();
			// A line that ParseData rejects is dropped without any message from this class.
			if (!obj.ParseData(lineData, translator, numberOfFields)) return;
			
			// The indexer overwrites, so the last line with a given id wins.
			data[obj.id] = obj;
			
			// Raises au to the largest id loaded. For example, ids 3, 7 and 5 leave au at 7 if it
			// started lower.
			if (obj.id > au) au = obj.id;
		}
		
		public override List<StreamingChatLog> GetListData()
		{
			// Builds a new list on each call, unlike Fill, which hands back the shared cached
			// list.
			return data.Values.ToList();
		}
		
		public override string GetColumnNamesFormat()
		{
			return (new StreamingChatLog()).GetColumnNames();
		}
		
		
		public override void Clean()
		{
			data.Clear();
			// Nulling the cache stops a later Fill from returning rows that are no longer in data.
			dataList = null;
		}

		public override void FinishLoad()
		{
		}
		
		private void AutoIncrement(StreamingChatLog o)
		{
			// The row decides whether it needs a new id, and the returned value is stored back.
			au = o.AutoIncrement(au);
		}
		
		public delegate void UpdateFunction(StreamingChatLog obj);
		
		public virtual void Save(StreamingChatLog o, bool autoinc = true)
		{
			if (isReadOnly) {
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			
			if (autoinc) 
			{ 
				AutoIncrement (o); 
			}
			// Inserts or replaces by id, then drops the cache so the next Fill includes o.
			data[o.id] = o;
			dataList = null;
		}
		
		public virtual bool Delete(StreamingChatLog o)
		{
			if (isReadOnly) {
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			
			// An id that is not present returns false rather than throwing.
			if (data.ContainsKey(o.id)) {
				data.Remove(o.id);
                dataList = null;
				return true;
			} 
			
			return false;
		}
		
		public StreamingChatLog GetByID(int _pk)
		{
			StreamingChatLog obj = null;
			data.TryGetValue(_pk, out obj);
			return obj;
		}
		
		/// <summary>
		/// Returns the cached list itself. A caller's edits to it show up in later Fill, GetIdsList
		/// and UpdateData calls until Save, Delete or Clean resets the cache.
		/// </summary>
		public List<StreamingChatLog> Fill()
		{
			if (dataList == null) {
				dataList = data.Values.ToList();
			}
			
			return dataList;
		}
		
		public List<int> GetIdsList( Predicate<StreamingChatLog> pred)
		{
			List<int> idList = new List<int>();
			Fill ();
			List <StreamingChatLog> filteredData = null;
			
			if (pred == null) {
				filteredData = dataList;
			} else {
				filteredData = dataList.FindAll(pred);
			}
			
			foreach (StreamingChatLog i in filteredData) {
				idList.Add(i.id);
			}
			
			return idList;
		}
		
		public StreamingChatLog GetData(Predicate<StreamingChatLog> pred, Comparison<StreamingChatLog> comp = null, bool isShuffle = false)
		{
			// Passing limit 1 lets FillData use its single-Find shortcut when neither comp nor
			// isShuffle is given.
			List<StreamingChatLog> listaData = FillData(pred, comp, 1, isShuffle);
			
			if (listaData.Count > 0) {
				return listaData[0];
			}
			
			return null;
		}
		
		public List<StreamingChatLog> FillData(Predicate<StreamingChatLog> pred, Comparison<StreamingChatLog> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<StreamingChatLog> listaData = new List<StreamingChatLog>();
			
			if (pred != null) 
			{
				Fill();
				
				// Find stops at the first match instead of collecting every match.
				if (limit == 1 && !isShuffle && comp == null) 
				{
					StreamingChatLog foundObj =dataList.Find(pred);
					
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
				// Copies the cache, so the shuffling, sorting and trimming below never reorder the
				// shared dataList.
				listaData.AddRange(Fill());
			}
			
			// isShuffle takes precedence, and comp is ignored when both are given.
			if (isShuffle) 
			{
				listaData.Shuffle();
			} else if (comp != null) 
			{
				listaData.Sort(comp);
			}
			
			// Trimming after ordering keeps the first items of the sorted order. For example, 10
			// matches with limit 3 remove 7 items starting at index 3. A limit of 0 or less keeps
			// everything.
			if ( limit > 0 && limit < listaData.Count) 
			{	
				listaData.RemoveRange(limit, listaData.Count - limit);
			}
			
			return listaData;
		}
		
		public void UpdateData(UpdateFunction _updateFunc, Predicate<StreamingChatLog> pred)
		{
			Fill();
			List <StreamingChatLog> filteredData = null;
			
			if (pred == null) {
				// The callback edits the stored objects in place. These are the same instances as
				// in data, so changes are seen by every lookup without calling Save.
				filteredData = dataList;
			} else {
				filteredData = dataList.FindAll(pred);
			}
			
			if (_updateFunc != null) {
				foreach (StreamingChatLog o in filteredData) {
					_updateFunc(o);
				}
			}
		}
		
		public void DeleteData(Predicate<StreamingChatLog> pred)
		{
			Fill();
			List <StreamingChatLog> filteredData = null;
			
			if (pred == null) {
				filteredData = dataList;
			} else {
				filteredData = dataList.FindAll(pred);
			}
			
			// Loops over the list taken before any delete. Delete nulls dataList, but filteredData
			// still refers to the old list, so the loop is not disturbed.
			foreach (StreamingChatLog o in filteredData) {
				Delete(o);
			}
		}

				
		public StreamingChatLog GetByKey(string _key)
		{
			// Linear scan that returns the first match in the dictionary's enumeration order, or
			// null when nothing matches.
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.key == _key) {
					return entry.Value;
				}
			}	
			
			return null;
		}
		public StreamingChatLog GetByType(ChatLogType _type)
		{
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.type == _type) {
					return entry.Value;
				}
			}	
			
			return null;
		}
		public StreamingChatLog GetByScreenplay(ChannelMode _screenplay)
		{
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.screenplay == _screenplay) {
					return entry.Value;
				}
			}	
			
			return null;
		}
		public StreamingChatLog GetByVariantes(int _variantes)
		{
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.variantes == _variantes) {
					return entry.Value;
				}
			}	
			
			return null;
		}

		
		
		public StreamingChatLog GetLastByKey(string _key)
		{
			// Keeps overwriting on each match, so the result is the last match in enumeration
			// order, not the row with the highest id.
			StreamingChatLog lastObj = null;
			
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.key == _key) {
					lastObj = entry.Value;
				}
			}	
			
			return lastObj;
		}
		public StreamingChatLog GetLastByType(ChatLogType _type)
		{
			StreamingChatLog lastObj = null;
			
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.type == _type) {
					lastObj = entry.Value;
				}
			}	
			
			return lastObj;
		}
		public StreamingChatLog GetLastByScreenplay(ChannelMode _screenplay)
		{
			StreamingChatLog lastObj = null;
			
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.screenplay == _screenplay) {
					lastObj = entry.Value;
				}
			}	
			
			return lastObj;
		}
		public StreamingChatLog GetLastByVariantes(int _variantes)
		{
			StreamingChatLog lastObj = null;
			
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.variantes == _variantes) {
					lastObj = entry.Value;
				}
			}	
			
			return lastObj;
		}

		
		
		public List<StreamingChatLog> FillByKey(string _key)
		{
			// Collects every match. The result is an empty list, never null, when nothing matches.
			List<StreamingChatLog> listaData = new List<StreamingChatLog>();
			
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.key == _key) {
					listaData.Add(entry.Value);
				}
			}	
			
			return listaData;
		}
		public List<StreamingChatLog> FillByType(ChatLogType _type)
		{
			List<StreamingChatLog> listaData = new List<StreamingChatLog>();
			
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.type == _type) {
					listaData.Add(entry.Value);
				}
			}	
			
			return listaData;
		}
		public List<StreamingChatLog> FillByScreenplay(ChannelMode _screenplay)
		{
			List<StreamingChatLog> listaData = new List<StreamingChatLog>();
			
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.screenplay == _screenplay) {
					listaData.Add(entry.Value);
				}
			}	
			
			return listaData;
		}
		public List<StreamingChatLog> FillByVariantes(int _variantes)
		{
			List<StreamingChatLog> listaData = new List<StreamingChatLog>();
			
			foreach(KeyValuePair<int, StreamingChatLog> entry in data) 
			{
				if (entry.Value.variantes == _variantes) {
					listaData.Add(entry.Value);
				}
			}	
			
			return listaData;
		}

		
		
	}
}
