/*
 * Keeps AudioPlayables rows in a dictionary keyed by their string id and provides query, save,
 * delete and unlock operations over it. Loading goes through FillTranslator and AddParseData,
 * which hand header mapping and line parsing to AudioPlayables. Init leaves the table writable, so
 * Save and Delete change the dictionary and null out dataList, the cached values list that Fill
 * rebuilds on demand. Unlock sets a row's flag in place by id.
 */
namespace DB {
	using UnityEngine;
	using Sirenix.OdinInspector;
	using System;
	using System.Linq;
	using System.Collections.Generic;
	
	public class AudioPlayablesDAO : DAOTable<AudioPlayables> {
		private DAO db;
		private Dictionary<string,AudioPlayables> data;
		
		public AudioPlayablesDAO (DAO _db) {
			db = _db;
			data = new Dictionary<string,AudioPlayables>();
			dataList = null;
			Init();
		}
		protected override void Init () {
			tableName = "AudioPlayables";
			isReadOnly = false;
		}

		public override int FillTranslator (string campos, int[] translator) {
			return new AudioPlayables().FillTranslator(campos, translator);
		}

		public override void AddParseData (string lineData, int[] translator, int numberOfFields) {
			AudioPlayables d = new AudioPlayables();
			if (!d.ParseData(lineData, translator, numberOfFields)) return;
			// A line parsed without an id column leaves d.id null, and the Dictionary indexer
			// throws ArgumentNullException on a null key. A repeated id replaces the earlier row.
			data[d.id] = d;
		}

		public override List<AudioPlayables> GetListData () {
			return data.Values.ToList<AudioPlayables>();
		}

		public override string GetColumnNamesFormat () {
			return new AudioPlayables().GetColumnNames();
		}

		public override void Clean () {
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad() {
		}

		private void AutoIncrement (AudioPlayables o) {
		}

		/// <summary>
		/// AutoIncrement is empty for string keys, so autoinc has no effect. Saving an object whose
		/// id is already stored replaces that entry.
		/// </summary>
		public virtual void Save (AudioPlayables o, bool autoinc = true) {
			if (isReadOnly) {
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			if (autoinc) {
				AutoIncrement(o);
			}
			data[o.id] = o;
			dataList = null;
		}

		/// <summary>
		/// Removal goes by id only, so any object carrying a stored id removes that entry, even if
		/// it is a different instance.
		/// </summary>
		public virtual bool Delete (AudioPlayables o) {
			if (isReadOnly) {
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			if (data.ContainsKey(o.id)) {
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		public AudioPlayables GetByID (string _pk) {
			AudioPlayables ret = null;
			data.TryGetValue(_pk, out ret);
			return ret;
		}

		public delegate void UpdateFunction (AudioPlayables obj);		public List<AudioPlayables> Fill () {
			if (dataList == null) {
				dataList = data.Values.ToList<AudioPlayables>();
			}
			return dataList;
		}

		public List<string> GetIdsList (Predicate<AudioPlayables> pred) {
			List<string> ret = new List<string>();
			Fill();
			List<AudioPlayables> list = null;
			if (pred == null) {
				list = dataList;
			} else {
				list = dataList.FindAll(pred);
			}
			foreach (AudioPlayables d in list) {
				ret.Add(d.id);
			}
			return ret;
		}

		public AudioPlayables GetData (Predicate<AudioPlayables> pred, Comparison<AudioPlayables> comp = null, bool isShuffle = false) {
			List<AudioPlayables> ret = FillData(pred, comp, 1, isShuffle);
			if (ret.Count > 0) {
				return ret[0];
			}
			return null;
		}

		/// <summary>
		/// With limit 1, no comp and no shuffle, List.Find stops at the first match instead of
		/// collecting all of them.
		/// </summary>
		public List<AudioPlayables> FillData (Predicate<AudioPlayables> pred, Comparison<AudioPlayables> comp = null, int limit = -1, bool isShuffle = false) {
			List<AudioPlayables> ret = new List<AudioPlayables>();
			if (pred != null) {
				Fill();
				if (limit == 1 && !isShuffle && comp == null) {
					AudioPlayables obj = dataList.Find(pred);
					if (obj != null) {
						ret.Add(obj);
					}
				} else {
					ret.AddRange(dataList.FindAll(pred));
				}
			} else {
				ret.AddRange(Fill());
			}
			if (isShuffle) {
				ret.Shuffle();
			} else {
				if (comp != null) {
					ret.Sort(comp);
				}
			}
			// Example: four results with limit 3 gives RemoveRange(3, 1), which keeps three; a
			// limit of -1 keeps every result.
			if (limit > 0 && limit < ret.Count) {
				ret.RemoveRange(limit, ret.Count - limit);
			}
			return ret;
		}

		public void UpdateData (AudioPlayablesDAO.UpdateFunction _updateFunc, Predicate<AudioPlayables> pred) {
			Fill();
			List<AudioPlayables> list = null;
			if (pred == null) {
				list = dataList;
			} else {
				list = dataList.FindAll(pred);
			}
			if (_updateFunc != null) {
				foreach (AudioPlayables obj in list) {
					_updateFunc(obj);
				}
			}
		}

		/// <summary>
		/// The loop runs over the list captured here, so Delete nulling dataList on each removal
		/// does not break it; a null predicate removes every row.
		/// </summary>
		public void DeleteData (Predicate<AudioPlayables> pred) {
			Fill();
			List<AudioPlayables> list = null;
			if (pred == null) {
				list = dataList;
			} else {
				list = dataList.FindAll(pred);
			}
			foreach (AudioPlayables obj in list) {
				Delete(obj);
			}
		}

		/// <summary>
		/// Returns the first match in dictionary enumeration order; GetLastByUnlocked keeps the
		/// final match and FillByUnlocked returns all of them.
		/// </summary>
		public AudioPlayables GetByUnlocked (bool _unlocked) {
			foreach(KeyValuePair<string, AudioPlayables> p in data) {
				if (p.Value.unlocked == _unlocked) {
					return p.Value;
				}
			}
			return null;
		}

		public AudioPlayables GetLastByUnlocked (bool _unlocked) {
			AudioPlayables ret = null;
			foreach(KeyValuePair<string, AudioPlayables> p in data) {
				if (p.Value.unlocked == _unlocked) {
					ret = p.Value;
				}
			}
			return ret;
		}

		public List<AudioPlayables> FillByUnlocked (bool _unlocked) {
			List<AudioPlayables> ret = new List<AudioPlayables>();
			foreach(KeyValuePair<string, AudioPlayables> p in data) {
				if (p.Value.unlocked == _unlocked) {
					ret.Add(p.Value);
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns true only on the change from locked to unlocked; an unknown id or a row already
		/// unlocked returns false. The flag changes on the shared object, so dataList needs no
		/// reset.
		/// </summary>
		public bool Unlock (string nameID) {
			AudioPlayables obj = GetByID(nameID);
			if (obj != null && !obj.unlocked) {
				obj.unlocked = true;
				return true;
			}
			return false;
		}
	}
}
