/*
 * Keeps WorkbenchesTiers rows in memory in a dictionary keyed by string id, and answers lookups,
 * filtered queries and edits on them. Rows arrive through FillTranslator and AddParseData, which
 * hand the parsing to the row class. Save and Delete change the dictionary and reset the cached
 * dataList, which Fill rebuilds on the next query. FillData, GetIdsList, UpdateData and DeleteData
 * work from that cached list, while the level lookups scan the dictionary directly.
 * AddWorkbenchTierLvl and GetWorkbenchTierLvl record and read the highest tier reached for each
 * ItemID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB
{
	public class WorkbenchesTiersDAO : DAOTable<WorkbenchesTiers>
	{
		private DAO db;

		//Data

		Dictionary<string, WorkbenchesTiers> data;

		public WorkbenchesTiersDAO(DAO _db){
			this.db = _db;
			this.data = new Dictionary<string, WorkbenchesTiers>();
			dataList = null;

			Init();
		}

		protected override void Init(){
			tableName = "WorkbenchesTiers";
			isReadOnly = false;
		}

		public override int FillTranslator(string campos, int[] translator){
			return new WorkbenchesTiers().FillTranslator(campos, translator);
		}

		/// <summary>
		/// A row that fails ParseData is dropped without notice, and a row whose id matches an
		/// earlier one replaces it.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields){
			var obj = new WorkbenchesTiers();
			if (!obj.ParseData(lineData, translator, numberOfFields)) return;
			data[obj.id] = obj;
		}

		public override List<WorkbenchesTiers> GetListData(){
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat(){
			return new WorkbenchesTiers().GetColumnNames();
		}

		public override void Clean(){
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad(){
		}

		void AutoIncrement(WorkbenchesTiers o){
		}

		/// <summary>
		/// AutoIncrement does nothing for this table, so the object is stored under the id it
		/// already has. A null id makes the dictionary indexer throw ArgumentNullException.
		/// Clearing dataList makes Fill rebuild the list on the next query.
		/// </summary>
		public virtual void Save(WorkbenchesTiers o, bool autoinc = true){
			if (this.isReadOnly) {
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if (autoinc) {
				AutoIncrement(o);
			}

			data[o.id] = o;
			dataList = null;
		}

		/// <summary>
		/// Removal goes by id alone, so any object with the same id removes the stored row. Returns
		/// false when no row has that id.
		/// </summary>
		public virtual bool Delete(WorkbenchesTiers o){
			if (this.isReadOnly) {
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if (data.ContainsKey(o.id)) {
				data.Remove(o.id);
				dataList = null;
				return true;
            }
			return false;
		}

		public WorkbenchesTiers GetByID(string _pk){
			WorkbenchesTiers o = null;
			data.TryGetValue(_pk, out o);

			return o;
		}

        /// <summary>
        /// Returns the shared cached list itself, so a caller's changes to it are seen by later
        /// queries until Save, Delete or Clean resets it.
        /// </summary>
        public List<WorkbenchesTiers> Fill(){
			if (dataList == null) {
				dataList = data.Values.ToList();
            }
			return dataList;
		}

		public List<string> GetIdsList(Predicate<WorkbenchesTiers> pred){
			var res = new List<string>();
			Fill();
			List<WorkbenchesTiers> d_l = null;
			if (pred == null) {
				d_l = dataList;
			} else {
				d_l = dataList.FindAll(pred);
            }
			foreach (var d in d_l) {
				res.Add(d.id);
			}
			return res;
        }

		public WorkbenchesTiers GetData(Predicate<WorkbenchesTiers> pred, Comparison<WorkbenchesTiers> comp = null, bool isShuffle = false){
			var l = FillData(pred, comp, 1, isShuffle);
			if (l.Count > 0) return l[0];
			return null;
		}

		/// <summary>
		/// A limit of 1 with no shuffle and no comparison takes the Find shortcut, which returns
		/// the first match in the dictionary's enumeration order. Otherwise every match is
		/// collected. Results go into a new list, so sorting or shuffling never reorders the cache.
		/// When both shuffle and comp are given, shuffle wins, and a limit of zero or below keeps
		/// every result.
		/// </summary>
		public List<WorkbenchesTiers> FillData(Predicate<WorkbenchesTiers> pred, Comparison<WorkbenchesTiers> comp = null, int limit = -1, bool isShuffle = false){
			var l = new List<WorkbenchesTiers>();
			if (pred != null) {
				Fill();

				if (limit == 1 && !isShuffle && comp == null) {
					var o = dataList.Find(pred);
					if (o!=null) l.Add(o);
				} else {
					l.AddRange(dataList.FindAll(pred));
				}
			} else {
				l.AddRange(Fill());
			}
			if (isShuffle) {
				l.Shuffle();
			} else if (comp != null) {
				l.Sort(comp);
			}
			if (limit > 0 && limit < l.Count) {
				l.RemoveRange(limit, l.Count - limit);
			}
            return l;
        }

		public delegate void UpdateFunction(WorkbenchesTiers obj);
		/// <summary>
		/// Edits the stored objects in place, so no Save is needed afterwards, and a null update
		/// function does nothing.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<WorkbenchesTiers> pred){
			Fill();
			List<WorkbenchesTiers> l = null;
			if (pred == null) {
				l = dataList;
			} else {
                l = dataList.FindAll(pred);
			}
			if (_updateFunc != null) foreach (var d in l) {
				_updateFunc(d);
			}
        }

		/// <summary>
		/// With a null pred, l is the cached list itself. Delete replaces dataList with null rather
		/// than changing that list, so the loop still visits every original item.
		/// </summary>
		public void DeleteData(Predicate<WorkbenchesTiers> pred){
			Fill();
			List<WorkbenchesTiers> l = null;
			if (pred == null) {
				l = dataList;
			} else {
				l = dataList.FindAll(pred);
			}
			foreach (var d in l) {
				Delete(d);
			}
		}

		/// <summary>
		/// Returns the first row with this level in the dictionary's enumeration order, or null if
		/// none has it.
		/// </summary>
		public WorkbenchesTiers GetByLevel(int _level){
			foreach (var on in data){
				if (on.Value.level == _level) return on.Value;
			}
			return null;
		}

		/// <summary>
		/// Same scan as GetByLevel, but it keeps going and returns the last matching row.
		/// </summary>
		public WorkbenchesTiers GetLastByLevel(int _level){
			WorkbenchesTiers _o = null;
			foreach (var on in data){
				if (on.Value.level == _level) 
                    _o = on.Value;
			}
			return _o;
        }

		public List<WorkbenchesTiers> FillByLevel(int _level){
			var l = new List<WorkbenchesTiers>();
			foreach (var on in data){
				if (on.Value.level == _level) l.Add(on.Value);
			}
			return l;
        }

        /// <summary>
        /// A workbench with no stored row reports
        /// UnlockableTrees.WorkbenchNodeData.LockedNodeDefLvl.
        /// </summary>
        public int GetWorkbenchTierLvl(ItemID workbenchID){
			var workbenchData = GetByID(workbenchID.ToString());
			if (workbenchData == null) {
				return UnlockableTrees.WorkbenchNodeData.LockedNodeDefLvl;
			} else {
				return workbenchData.level;
			}
        }


        /// <summary>
        /// A new row starts at -1000 and is saved without auto-increment under the ItemID's string.
        /// After that the level only rises: with 2 stored, a call with 1 leaves 2 and a call with 3
        /// stores 3. The stored object is changed in place, so no second Save is needed.
        /// </summary>
        public void AddWorkbenchTierLvl(ItemID workbenchID, int level)
        {
            var workbenchData = GetByID(workbenchID.ToString());
            if (workbenchData == null)
            {
                workbenchData = new WorkbenchesTiers();
                workbenchData.id = workbenchID.ToString();
                workbenchData.level = -1000;
                Save(workbenchData, false);
            }

			if(level <= workbenchData.level) return;
            workbenchData.level = level;
        }

    }
}
