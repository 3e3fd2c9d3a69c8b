/*
 * Holds the Achievements table in memory as a dictionary keyed by GameAchievement. Rows arrive as
 * tab-separated lines. FillTranslator maps header columns to field slots through a fresh
 * Achievements, then AddParseData parses each line and stores it by id, and a repeated id replaces
 * the earlier row. Queries read either the dictionary directly or dataList, a list snapshot that
 * Fill rebuilds lazily after Save, Delete or Clean set it to null. Init marks the table read-only,
 * so Save and Delete throw as long as that flag stays set.
 */
namespace DB {
	using UnityEngine;
	using Sirenix.OdinInspector;
	using System;
	using System.Linq;
	using System.Collections.Generic;
	
	public class AchievementsDAO : DAOTable<Achievements> {
		private DAO db;
		/// <summary>
		/// Primary store; dataList is only a cached copy of its values and has to be reset to null
		/// whenever this dictionary gains or loses entries.
		/// </summary>
		private Dictionary<GameAchievement,Achievements> data;
		
		public AchievementsDAO (DAO _db) {
			db = _db;
			data = new Dictionary<GameAchievement,Achievements>();
			dataList = null;
			Init();
		}
		protected override void Init () {
			tableName = "Achievements";
			isReadOnly = true;
		}

		public override int FillTranslator (string campos, int[] translator) {
			return new Achievements().FillTranslator(campos, translator);
		}

		public override void AddParseData (string lineData, int[] translator, int numberOfFields) {
			Achievements d = new Achievements();
			// A line with fewer fields than numberOfFields is dropped, and ParseData logs it.
			if (!d.ParseData(lineData, translator, numberOfFields)) return;
			data[d.id] = d;
		}

		public override List<Achievements> GetListData () {
			return data.Values.ToList<Achievements>();
		}

		public override string GetColumnNamesFormat () {
			return new Achievements().GetColumnNames();
		}

		public override void Clean () {
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad() {
		}

		private void AutoIncrement (Achievements o) {
		}

		/// <summary>
		/// With autoinc set this calls AutoIncrement, which is empty here, so the flag changes
		/// nothing; an id already stored is overwritten.
		/// </summary>
		public virtual void Save (Achievements o, bool autoinc = true) {
			if (isReadOnly) {
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			if (autoinc) {
				AutoIncrement(o);
			}
			data[o.id] = o;
			dataList = null;
		}

		public virtual bool Delete (Achievements o) {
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

		public Achievements GetByID (GameAchievement _pk) {
			Achievements ret = null;
			data.TryGetValue(_pk, out ret);
			return ret;
		}

		/// <summary>
		/// Fill rebuilds the snapshot only when it is null, so callers share one list until the
		/// next Save, Delete or Clean. Adding to or removing from the returned list does not change
		/// data.
		/// </summary>
		public delegate void UpdateFunction (Achievements obj);		public List<Achievements> Fill () {
			if (dataList == null) {
				dataList = data.Values.ToList<Achievements>();
			}
			return dataList;
		}

		public List<GameAchievement> GetIdsList (Predicate<Achievements> pred) {
			List<GameAchievement> ret = new List<GameAchievement>();
			Fill();
			List<Achievements> list = null;
			if (pred == null) {
				list = dataList;
			} else {
				list = dataList.FindAll(pred);
			}
			foreach (Achievements d in list) {
				ret.Add(d.id);
			}
			return ret;
		}

		/// <summary>
		/// Passes limit 1 to FillData, so with no comparison and no shuffle this is the first match
		/// found by List.Find; returns null when nothing matches.
		/// </summary>
		public Achievements GetData (Predicate<Achievements> pred, Comparison<Achievements> comp = null, bool isShuffle = false) {
			List<Achievements> ret = FillData(pred, comp, 1, isShuffle);
			if (ret.Count > 0) {
				return ret[0];
			}
			return null;
		}

		/// <summary>
		/// Steps run in a fixed order: filter, then shuffle or sort, then trim to limit. A set
		/// isShuffle means comp is ignored. Example: five matches with limit 2 gives RemoveRange(2,
		/// 3), leaving the first two; a limit of -1 or 0 keeps all.
		/// </summary>
		public List<Achievements> FillData (Predicate<Achievements> pred, Comparison<Achievements> comp = null, int limit = -1, bool isShuffle = false) {
			List<Achievements> ret = new List<Achievements>();
			if (pred != null) {
				Fill();
				if (limit == 1 && !isShuffle && comp == null) {
					Achievements obj = dataList.Find(pred);
					if (obj != null) {
						ret.Add(obj);
					}
				} else {
					ret.AddRange(dataList.FindAll(pred));
				}
			} else {
				// Copies the cached list so the later Sort or RemoveRange reorders or truncates
				// ret rather than dataList itself.
				ret.AddRange(Fill());
			}
			if (isShuffle) {
				ret.Shuffle();
			} else {
				if (comp != null) {
					ret.Sort(comp);
				}
			}
			if (limit > 0 && limit < ret.Count) {
				ret.RemoveRange(limit, ret.Count - limit);
			}
			return ret;
		}

		/// <summary>
		/// The callback changes objects in place; the same instances sit in data, so the edits show
		/// in both and dataList needs no reset.
		/// </summary>
		public void UpdateData (AchievementsDAO.UpdateFunction _updateFunc, Predicate<Achievements> pred) {
			Fill();
			List<Achievements> list = null;
			if (pred == null) {
				list = dataList;
			} else {
				list = dataList.FindAll(pred);
			}
			if (_updateFunc != null) {
				foreach (Achievements obj in list) {
					_updateFunc(obj);
				}
			}
		}

		public void DeleteData (Predicate<Achievements> pred) {
			Fill();
			List<Achievements> list = null;
			if (pred == null) {
				list = dataList;
			} else {
				list = dataList.FindAll(pred);
			}
			// foreach keeps the list reference taken above, so Delete setting dataList to null
			// does not disturb the loop. With isReadOnly set as Init leaves it, the first Delete
			// throws.
			foreach (Achievements obj in list) {
				Delete(obj);
			}
		}

		/// <summary>
		/// Returns the first match in dictionary enumeration order, or null; the GetLastBy methods
		/// keep the last match and the FillBy methods collect every match.
		/// </summary>
		public Achievements GetByEvents (int _Events) {
			foreach(KeyValuePair<GameAchievement, Achievements> p in data) {
				if (p.Value.Events == _Events) {
					return p.Value;
				}
			}
			return null;
		}

		public Achievements GetByLessisbetter (bool _LessIsBetter) {
			foreach(KeyValuePair<GameAchievement, Achievements> p in data) {
				if (p.Value.LessIsBetter == _LessIsBetter) {
					return p.Value;
				}
			}
			return null;
		}

		public Achievements GetLastByEvents (int _Events) {
			Achievements ret = null;
			foreach(KeyValuePair<GameAchievement, Achievements> p in data) {
				if (p.Value.Events == _Events) {
					ret = p.Value;
				}
			}
			return ret;
		}

		public Achievements GetLastByLessisbetter (bool _LessIsBetter) {
			Achievements ret = null;
			foreach(KeyValuePair<GameAchievement, Achievements> p in data) {
				if (p.Value.LessIsBetter == _LessIsBetter) {
					ret = p.Value;
				}
			}
			return ret;
		}

		public List<Achievements> FillByEvents (int _Events) {
			List<Achievements> ret = new List<Achievements>();
			foreach(KeyValuePair<GameAchievement, Achievements> p in data) {
				if (p.Value.Events == _Events) {
					ret.Add(p.Value);
				}
			}
			return ret;
		}

		public List<Achievements> FillByLessisbetter (bool _LessIsBetter) {
			List<Achievements> ret = new List<Achievements>();
			foreach(KeyValuePair<GameAchievement, Achievements> p in data) {
				if (p.Value.LessIsBetter == _LessIsBetter) {
					ret.Add(p.Value);
				}
			}
			return ret;
		}
	}
}
