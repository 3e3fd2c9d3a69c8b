/*
 * Holds the Record_ClipsDeck rows in memory, keyed by ClipsDeckType. During loading, rows arrive
 * one at a time through AddParseData, and they are queried afterwards. The dictionary is the
 * source of truth. dataList is a lazily built list snapshot: Fill creates it from the dictionary
 * values, and Save, Delete and Clean reset it to null so the next query rebuilds it. Predicate
 * queries (FillData, GetData, GetIdsList, UpdateData, DeleteData) read that snapshot, while the
 * GetBy, GetLastBy and FillBy helpers scan the dictionary directly. Init marks the table
 * read-only, so while isReadOnly stays true, Save and Delete throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace DB
{
	public class Record_ClipsDeckDAO : DAOTable<Record_ClipsDeck>
	{
		private DAO db;
		
		/// <summary>
		/// Holds one record per id. A later row or Save with the same id replaces the earlier
		/// record instead of adding a second one.
		/// </summary>
		private Dictionary<ClipsDeckType, Record_ClipsDeck> data;
		
		public Record_ClipsDeckDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<ClipsDeckType, Record_ClipsDeck>();
			// Starting with no snapshot makes the first Fill build it from the dictionary.
			dataList = null;
			Init();
		}
		
		protected override void Init()
		{
			tableName = "Record_ClipsDeck";
			isReadOnly = true;
		}
		
		// Data Generation
		public override int FillTranslator(string campos, int[] translator)
		{
			return new Record_ClipsDeck().FillTranslator(campos, translator);
		}
		
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			// A row that ParseData rejects is dropped without any error, so a bad line simply
			// leaves that id absent.
			Record_ClipsDeck o = new Record_ClipsDeck(); if (!o.ParseData(lineData, translator, numberOfFields)) return;
			data[o.id] = o;
		}
		
		public override List<Record_ClipsDeck> GetListData()
		{
			// Builds a fresh list on every call, unlike Fill, which hands back the cached
			// snapshot.
			return data.Values.ToList();
		}
		
		public override string GetColumnNamesFormat()
		{
			return new Record_ClipsDeck().GetColumnNames();
		}
		
		// Cache input
		
		public override void Clean()
		{
			data.Clear();
			// The snapshot must be dropped with the dictionary, or Fill would keep returning the
			// cleared records.
			dataList = null;
		}
		
		public override void FinishLoad()
		{
		}
		
        private void AutoIncrement(Record_ClipsDeck o)
        {
            
		}
		
		public virtual void Save(Record_ClipsDeck o, bool autoinc = true)
		{
			// On this table Init sets isReadOnly to true, so this throws ArgumentException before
			// anything changes.
			if(isReadOnly)
			{
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			
			if(autoinc)
			{
				AutoIncrement(o);
			}
			
			// Inserts or overwrites by id. Clearing the snapshot afterwards makes the next Fill
			// include the change.
			data[o.id] = o;
			
			dataList = null;
		}
		
		public virtual bool Delete(Record_ClipsDeck o)
		{
			if(isReadOnly)
			{
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			
			// Matching is by id only, so any record carrying the same id removes the stored one.
			// An unknown id returns false and keeps the snapshot.
			if(data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			
			return false;
		}
		
		public Record_ClipsDeck GetByID(ClipsDeckType _pk)
		{
			Record_ClipsDeck o = null;
			// TryGetValue leaves o null when the id is missing, so callers get null rather than an
			// exception.
			data.TryGetValue(_pk, out o);
			return o;
		}
		
		public List<Record_ClipsDeck>		Fill()
		{
			// Callers receive the cached list itself, which stays valid until the next Save,
			// Delete or Clean resets it.
			if(dataList == null)
			{
				dataList = data.Values.ToList();
			}
			return dataList;
		}
		
		public List<ClipsDeckType> 		GetIdsList(System.Predicate<Record_ClipsDeck> pred)
		{
			List<ClipsDeckType> ids = new List<ClipsDeckType>();
			Fill();
			
			List<Record_ClipsDeck> listFilter = null;
			// A null predicate selects every record.
			if(pred == null)
			{
				listFilter = dataList;
			}
			else
			{
				listFilter = dataList.FindAll(pred);
			}
			
			foreach(var child in listFilter)
			{
				ids.Add(child.id);
			}
			
			return ids;
		}
		
		public Record_ClipsDeck		GetData(System.Predicate<Record_ClipsDeck> pred, System.Comparison<Record_ClipsDeck> comp = null, bool isShuffle = false)
		{
			// Because limit is 1, FillData takes its single Find path when there is no comparison
			// and no shuffle.
			List<Record_ClipsDeck> list = FillData(pred, comp, 1, isShuffle);
			if(list.Count > 0)
			{
				return list[0];
			}
			
			return null;
		}
		
		public List<Record_ClipsDeck>		FillData(System.Predicate<Record_ClipsDeck> pred, System.Comparison<Record_ClipsDeck> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<Record_ClipsDeck> list = new List<Record_ClipsDeck>();
			
			if(pred != null)
			{
				Fill();
				
				// With one wanted result and no reordering, Find stops at the first match instead
				// of collecting every match.
				if(limit == 1 && isShuffle == false && comp == null)
				{
					Record_ClipsDeck o = dataList.Find(pred);
					if(o != null) list.Add(o);
				}
				else
				{
					list.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				// Copies the snapshot into a new list, so the shuffle, sort and trimming below
				// never reorder or shrink the cached list.
				list.AddRange(Fill());
			}
			
			// Shuffling wins over sorting: when isShuffle is true, comp is ignored.
			if(isShuffle)
			{
				list.Shuffle();
			}
			else
			if(comp != null)
			{
				list.Sort(comp);
			}

			// Any limit of zero or below means no limit. Example: with limit 3 and 5 matches,
			// RemoveRange(3, 2) keeps the first three after shuffling or sorting.
			if(limit > 0 && limit < list.Count)
			{
				list.RemoveRange(limit, list.Count - limit);
			}
			
			return list;
		}
		
		public delegate void UpdateFunction(Record_ClipsDeck obj);
		/// <summary>
		/// Calls the function on each matching record in place. The snapshot is not reset, because
		/// the list still holds the same objects. A null function does nothing.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, System.Predicate<Record_ClipsDeck> pred)
		{
			Fill();
			
			List<Record_ClipsDeck> listFilter = null;
			if(pred == null)
			{
				listFilter = dataList;
			}
			else
			{
				listFilter = dataList.FindAll(pred);
			}
			
			if(_updateFunc != null)
			{
				foreach(var child in listFilter)
				{
					_updateFunc(child);
				}
			}
		}
		
		public void DeleteData(System.Predicate<Record_ClipsDeck> pred)
		{
			// While the table is read-only, the first matching record makes Delete throw, so
			// nothing is removed.
			Fill();
			
			List<Record_ClipsDeck> listFilter = null;
			if(pred == null)
			{
				listFilter = dataList;
			}
			else
			{
				listFilter = dataList.FindAll(pred);
			}
			
			// Delete only nulls the dataList field and removes dictionary entries. The list being
			// iterated is not modified, so the loop can finish.
			foreach(var child in listFilter)
			{
				Delete(child);
			}
		}
		
		public Record_ClipsDeck GetByTier(int _tier)
		{
			// Returns the first match in dictionary enumeration order, or null when none matches.
			// The other GetBy methods work the same way on their own field.
			foreach(var child in data)
			{
				if(child.Value.tier == _tier)
				{
					return child.Value;
				}
			}
			return null;
		}
		
		public Record_ClipsDeck GetByDifficulty(RecordDifficulty _difficulty)
		{
			foreach(var child in data)
			{
				if(child.Value.difficulty == _difficulty)
				{
					return child.Value;
				}
			}
			return null;
		}
		
		public Record_ClipsDeck GetByError(int _error)
		{
			foreach(var child in data)
			{
				if(child.Value.error == _error)
				{
					return child.Value;
				}
			}
			return null;
		}
		
		public Record_ClipsDeck GetByCommon(int _common)
		{
			foreach(var child in data)
			{
				if(child.Value.common == _common)
				{
					return child.Value;
				}
			}
			return null;
		}
		
		public Record_ClipsDeck GetByRare(int _rare)
		{
			foreach(var child in data)
			{
				if(child.Value.rare == _rare)
				{
					return child.Value;
				}
			}
			return null;
		}
		
		public Record_ClipsDeck GetByEpic(int _epic)
		{
			foreach(var child in data)
			{
				if(child.Value.epic == _epic)
				{
					return child.Value;
				}
			}
			return null;
		}
		
		public Record_ClipsDeck GetByLegendary(int _legendary)
		{
			foreach(var child in data)
			{
				if(child.Value.legendary == _legendary)
				{
					return child.Value;
				}
			}
			return null;
		}
		
		
		public Record_ClipsDeck GetLastByTier(int _tier)
		{
			// Each match overwrites o, so the result is the last match in enumeration order, or
			// null. The other GetLastBy methods follow this pattern.
			Record_ClipsDeck o = null;
			foreach(var child in data)
			{
				if(child.Value.tier == _tier)
				{
					o = child.Value;
				}
			}
			return o;
		}
		
		public Record_ClipsDeck GetLastByDifficulty(RecordDifficulty _difficulty)
		{
			Record_ClipsDeck o = null;
			foreach(var child in data)
			{
				if(child.Value.difficulty == _difficulty)
				{
					o = child.Value;
				}
			}
			return o;
		}
		
		public Record_ClipsDeck GetLastByError(int _error)
		{
			Record_ClipsDeck o = null;
			foreach(var child in data)
			{
				if(child.Value.error == _error)
				{
					o = child.Value;
				}
			}
			return o;
		}
		
		public Record_ClipsDeck GetLastByCommon(int _common)
		{
			Record_ClipsDeck o = null;
			foreach(var child in data)
			{
				if(child.Value.common == _common)
				{
					o = child.Value;
				}
			}
			return o;
		}
		
		public Record_ClipsDeck GetLastByRare(int _rare)
		{
			Record_ClipsDeck o = null;
			foreach(var child in data)
			{
				if(child.Value.rare == _rare)
				{
					o = child.Value;
				}
			}
			return o;
		}
		
		public Record_ClipsDeck GetLastByEpic(int _epic)
		{
			Record_ClipsDeck o = null;
			foreach(var child in data)
			{
				if(child.Value.epic == _epic)
				{
					o = child.Value;
				}
			}
			return o;
		}
		
		public Record_ClipsDeck GetLastByLegendary(int _legendary)
		{
			Record_ClipsDeck o = null;
			foreach(var child in data)
			{
				if(child.Value.legendary == _legendary)
				{
					o = child.Value;
				}
			}
			return o;
		}
		
		public List<Record_ClipsDeck> FillByTier(int _tier)
		{
			// Collects every match into a new list, which is empty when nothing matches. The other
			// FillBy methods do the same for their field.
			List<Record_ClipsDeck> list = new List<Record_ClipsDeck>();
			foreach(var child in data)
			{
				if(child.Value.tier == _tier)
				{
					list.Add(child.Value);
				}
			}
			return list;
		}
		
		public List<Record_ClipsDeck> FillByDifficulty(RecordDifficulty _difficulty)
		{
			List<Record_ClipsDeck> list = new List<Record_ClipsDeck>();
			foreach(var child in data)
			{
				if(child.Value.difficulty == _difficulty)
				{
					list.Add(child.Value);
				}
			}
			return list;
		}
		
		public List<Record_ClipsDeck> FillByError(int _error)
		{
			List<Record_ClipsDeck> list = new List<Record_ClipsDeck>();
			foreach(var child in data)
			{
				if(child.Value.error == _error)
				{
					list.Add(child.Value);
				}
			}
			return list;
		}
		
		public List<Record_ClipsDeck> FillByCommon(int _common)
		{
			List<Record_ClipsDeck> list = new List<Record_ClipsDeck>();
			foreach(var child in data)
			{
				if(child.Value.common == _common)
				{
					list.Add(child.Value);
				}
			}
			return list;
		}
		
		public List<Record_ClipsDeck> FillByRare(int _rare)
		{
			List<Record_ClipsDeck> list = new List<Record_ClipsDeck>();
			foreach(var child in data)
			{
				if(child.Value.rare == _rare)
				{
					list.Add(child.Value);
				}
			}
			return list;
		}
		
		public List<Record_ClipsDeck> FillByEpic(int _epic)
		{
			List<Record_ClipsDeck> list = new List<Record_ClipsDeck>();
			foreach(var child in data)
			{
				if(child.Value.epic == _epic)
				{
					list.Add(child.Value);
				}
			}
			return list;
		}
		
		public List<Record_ClipsDeck> FillByLegendary(int _legendary)
		{
			List<Record_ClipsDeck> list = new List<Record_ClipsDeck>();
			foreach(var child in data)
			{
				if(child.Value.legendary == _legendary)
				{
					list.Add(child.Value);
				}
			}
			return list;
		}
		
		public Record_ClipsDeck    GetDeck(RecordDifficulty difficulty, int tier)
        {
            // Needs both difficulty and tier to match. With limit 1 and no comparison, FillData
            // uses Find, so the result is the first such record in snapshot order.
            var list = FillData(o => o.difficulty == difficulty && o.tier == tier, null, 1);
            if(list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
	}
}
