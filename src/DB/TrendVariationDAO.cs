/*
 * Keeps the table's rows in memory in a dictionary keyed by id, and all reads go through that
 * dictionary. The dataList field caches a list copy of the values: Fill rebuilds it only when it
 * is null, and Save, Delete and Clean set it back to null. Loading happens in two steps.
 * FillTranslator first maps the header line to column positions, then AddParseData runs once per
 * row and raises the counter au to the highest id it has seen. FillData, GetData, the
 * GetBy/GetLastBy/FillBy families and IsImageBeingUsed only read the rows. UpdateData and
 * DeleteData change rows that match a predicate.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace DB {
	public class TrendVariationDAO: DAOTable<TrendVariation> {
		public delegate void UpdateFunction(TrendVariation obj);
		private DAO db;
		/// <summary>
		/// Holds one entry per id. A later row or Save with the same id replaces the earlier object
		/// instead of adding a second one.
		/// </summary>
		private Dictionary <int, TrendVariation> data;

		public TrendVariationDAO(DAO _db) {
			db = _db;
			data = new Dictionary <int, TrendVariation>();
			// Starting with a null cache makes the first call to Fill build the list from the
			// dictionary.
			dataList = null;
			Init();
		}

		protected override void Init() {
			tableName = "TrendVariation";
			isReadOnly = false;
		}

		/// <summary>
		/// Uses a throwaway TrendVariation only to fill translator, in place, from the
		/// tab-separated header. ParseData later relies on those column positions, so this must run
		/// before any AddParseData call.
		/// </summary>
		public override int FillTranslator (string campos, int[] translator) {
			TrendVariation obj = new TrendVariation();
			return obj.FillTranslator(campos,  translator);
		}

		/// <summary>
		/// Each parsed row is stored under its own id. If the id is already present, the new row
		/// overwrites the old one. au keeps the largest id loaded so that ids assigned later start
		/// above it; for example, rows with ids 3, 7 and 5 leave au at 7.
		/// </summary>
		public override void AddParseData (string lineData, int[] translator, int numberOfFields) {
			TrendVariation obj = new TrendVariation();
			if (!obj.ParseData (lineData, translator, numberOfFields)) return;
			data[obj.id] = obj;
			if (obj.id > au)
				au = obj.id;
		}

		/// <summary>
		/// Builds a new list on every call, so callers get their own copy rather than the shared
		/// cache that Fill returns.
		/// </summary>
		public override List<TrendVariation> GetListData() {
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat () {
			TrendVariation obj = new TrendVariation();
			return obj.GetColumnNames();
		}

		/// <summary>
		/// Empties the rows and drops the cache together, so the next Fill returns an empty list
		/// instead of stale rows.
		/// </summary>
		public override void Clean () {
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad () {

		}

		/// <summary>
		/// Passes the counter to the object, which may set its id, and stores whatever counter
		/// value it returns as the new au.
		/// </summary>
		private void AutoIncrement(TrendVariation o) {
			au = o.AutoIncrement(au);
		}

		/// <summary>
		/// Assigns the id before the insert because the dictionary key is read from o.id. Passing
		/// autoinc as false keeps the caller's id, and if that id already exists the stored entry
		/// is replaced. The cache is dropped so the next Fill includes the change.
		/// </summary>
		public virtual void Save (TrendVariation o, bool autoinc = true) {
			if (isReadOnly)
				throw new System.ArgumentException( "no puedes cambiar el valor de una tabla estatica", "estatica" ); 
			if (autoinc)
				AutoIncrement(o);
			data[o.id] = o;
			dataList = null;
		}

		/// <summary>
		/// Matching is by id only. Any object carrying the same id removes the stored entry, even
		/// if it is a different instance. Returns false and leaves the cache alone when the id is
		/// absent.
		/// </summary>
		public virtual bool Delete (TrendVariation o) {
			if (isReadOnly)
				throw new System.ArgumentException( "no puedes cambiar el valor de una tabla estatica", "estatica" ); 
			bool val = data.ContainsKey(o.id);
			if (val) {
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null when no row has that id, so callers must check the result.
		/// </summary>
		public TrendVariation GetByID(int _pk) {
			TrendVariation ret = null;
			data.TryGetValue (_pk, out ret);
			return ret;
		}

		/// <summary>
		/// Returns the shared cached list, not a copy. Its order follows the dictionary's
		/// enumeration, and any edit a caller makes to it stays in the cache until the next Save,
		/// Delete or Clean.
		/// </summary>
		public List<TrendVariation> Fill () {
			if (dataList == null)
				dataList = data.Values.ToList();
			return dataList;
		}
	
		/// <summary>
		/// A null predicate returns the ids of every row. Fill is called first so that dataList is
		/// guaranteed to be non-null.
		/// </summary>
		public List<int> GetIdsList (System.Predicate<TrendVariation> pred) {
			List <int> ids = new List<int>();
			Fill();
			List <TrendVariation> objs = null;
			if (pred == null)
				objs = dataList;
			else
				objs = dataList.FindAll(pred);
			foreach (TrendVariation o in objs) {
				ids.Add(o.id);
			}
			return ids;
		}
		
		/// <summary>
		/// Asks FillData for a limit of 1 and takes the first element. If a comparison is given,
		/// the whole match set is sorted first, so the result is the smallest element by that
		/// comparison. Returns null when nothing matches.
		/// </summary>
		public TrendVariation GetData (System.Predicate<TrendVariation> pred, System.Comparison<TrendVariation> comp = null, bool isShuffle = false) {
			List<TrendVariation> list = FillData(pred, comp, 1, isShuffle);
			if (list.Count > 0)
				return list[0];
			return null;
		}

		/// <summary>
		/// Obtiene una lista (ordenada or desordenada) que cumple unos ciertos criterios.
		/// </summary>
		public List<TrendVariation> FillData (System.Predicate<TrendVariation> pred, System.Comparison<TrendVariation> comp = null, int limit = -1, bool isShuffle = false) {
			// A new list is always built, so sorting, shuffling or trimming never touches the
			// shared cache.
			List<TrendVariation> list = new List <TrendVariation>();
			if (pred != null) {
				Fill();
				// Only with limit 1, no shuffle and no comparison does this stop at the first
				// match. In every other case all matches are collected before ordering.
				if (limit == 1 && !isShuffle && comp == null) { // para cuando se prtende buscar solo uno también se podria usar un Find
					TrendVariation fil = dataList.Find(pred);
					if (fil != null)
						list.Add(fil);
				}
				else
					list.AddRange(dataList.FindAll(pred));
			}
			else {
				// A null predicate copies every cached row. Any positive limit is applied by the
				// trim below.
				list.AddRange(Fill());
			}
			// Shuffling takes precedence: when isShuffle is true the comparison is ignored.
			if (isShuffle)
				list.Shuffle();
			else if (comp != null)
				list.Sort(comp);
			// Keeps the first limit entries. For example, limit 3 with 10 matches removes 7
			// entries starting at index 3. A limit of -1, 0, or one at least as large as the
			// count leaves the list unchanged.
			if (limit > 0 && limit < list.Count) {
				list.RemoveRange(limit, list.Count - limit);
			}
			return list;
		}
		/// <summary>
		/// Calls the update function on each matching object in place; a null predicate means all
		/// rows. The dictionary stays keyed by the id each entry had when it was saved, so changing
		/// id here does not move the entry. A null function changes nothing.
		/// </summary>
		public void UpdateData (UpdateFunction _updateFunc, System.Predicate<TrendVariation> pred) {
			Fill();
			List <TrendVariation> objs = null;
			if (pred == null)
				objs = dataList;
			else
				objs = dataList.FindAll(pred);
			if (_updateFunc != null)
				foreach (TrendVariation o in objs) {
					_updateFunc(o);
				}
		}

		/// <summary>
		/// When the predicate is null, objs is the cached list itself. Delete only sets the
		/// dataList field to null and does not modify the list being walked, so the loop still
		/// visits every row.
		/// </summary>
		public void DeleteData (System.Predicate<TrendVariation> pred) {
			Fill();
			List <TrendVariation> objs = null;
			if (pred == null)
				objs = dataList;
			else
				objs = dataList.FindAll(pred);
			foreach (TrendVariation o in objs) {
				Delete(o);
			}
		}

		// Select basicos para cada tipo

		public TrendVariation GetByTrend (TrendName _trend) {
			// Scans the dictionary and returns the first row whose trend equals the argument, in
			// enumeration order, or null if none does. The GetBy methods below work the same way
			// for their fields: strings compare by value, and floats must match exactly.
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.trend == _trend)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByPopularity_Variation (TrendPopularityVariation _popularity_variation) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.popularity_variation == _popularity_variation)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByCurrent_Curve_Setup (string _current_curve_setup) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.current_curve_setup == _current_curve_setup)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByCurrent_Curve_Index (int _current_curve_index) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.current_curve_index == _current_curve_index)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByForced_Quality (int _forced_quality) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_quality == _forced_quality)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByStart_Day (float _start_day) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.start_day == _start_day)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByLast_Day (float _last_day) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.last_day == _last_day)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByCurrent_Quality (int _current_quality) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.current_quality == _current_quality)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByIncreased_Quality (int _increased_quality) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.increased_quality == _increased_quality)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByForced_Start_Day (float _forced_start_day) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_start_day == _forced_start_day)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByForced_Last_Day (float _forced_last_day) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_last_day == _forced_last_day)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByAuto_Decrease (bool _auto_decrease) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.auto_decrease == _auto_decrease)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByCombo_Trend (TrendName _combo_trend) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.combo_trend == _combo_trend)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByDays_Offset (int _days_offset) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.days_offset == _days_offset)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByNum_Used (int _num_used) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.num_used == _num_used)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByBest_Popularity_Used (TrendPopularity _best_popularity_used) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.best_popularity_used == _best_popularity_used)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByImage_Section (string _image_section) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.image_section == _image_section)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByImage_Id (string _image_id) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.image_id == _image_id)
					return pair.Value;
			}
			return null;
		}
		public TrendVariation GetByForced_Popularity_Curve (string _forced_popularity_curve) {
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_popularity_curve == _forced_popularity_curve)
					return pair.Value;
			}
			return null;
		}


		/// <summary>
		/// Walks the whole dictionary and keeps overwriting last, so the result is the final match
		/// in enumeration order, or null. The other GetLastBy methods follow the same pattern.
		/// </summary>
		public TrendVariation GetLastByTrend (TrendName _trend) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.trend == _trend)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByPopularity_Variation (TrendPopularityVariation _popularity_variation) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.popularity_variation == _popularity_variation)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByCurrent_Curve_Setup (string _current_curve_setup) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.current_curve_setup == _current_curve_setup)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByCurrent_Curve_Index (int _current_curve_index) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.current_curve_index == _current_curve_index)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByForced_Quality (int _forced_quality) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_quality == _forced_quality)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByStart_Day (float _start_day) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.start_day == _start_day)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByLast_Day (float _last_day) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.last_day == _last_day)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByCurrent_Quality (int _current_quality) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.current_quality == _current_quality)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByIncreased_Quality (int _increased_quality) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.increased_quality == _increased_quality)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByForced_Start_Day (float _forced_start_day) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_start_day == _forced_start_day)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByForced_Last_Day (float _forced_last_day) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_last_day == _forced_last_day)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByAuto_Decrease (bool _auto_decrease) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.auto_decrease == _auto_decrease)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByCombo_Trend (TrendName _combo_trend) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.combo_trend == _combo_trend)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByDays_Offset (int _days_offset) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.days_offset == _days_offset)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByNum_Used (int _num_used) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.num_used == _num_used)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByBest_Popularity_Used (TrendPopularity _best_popularity_used) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.best_popularity_used == _best_popularity_used)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByImage_Section (string _image_section) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.image_section == _image_section)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByImage_Id (string _image_id) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.image_id == _image_id)
					last = pair.Value;
			}
			return last;
		}
		public TrendVariation GetLastByForced_Popularity_Curve (string _forced_popularity_curve) {
			TrendVariation last = null;
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_popularity_curve == _forced_popularity_curve)
					last = pair.Value;
			}
			return last;
		}

		/// <summary>
		/// Collects every match into a new list by reading the dictionary directly, not the Fill
		/// cache. It returns an empty list when nothing matches. The FillBy methods below follow
		/// the same pattern.
		/// </summary>
		public List<TrendVariation> FillByTrend (TrendName _trend) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.trend == _trend)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByPopularity_Variation (TrendPopularityVariation _popularity_variation) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.popularity_variation == _popularity_variation)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByCurrent_Curve_Setup (string _current_curve_setup) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.current_curve_setup == _current_curve_setup)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByCurrent_Curve_Index (int _current_curve_index) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.current_curve_index == _current_curve_index)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByForced_Quality (int _forced_quality) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_quality == _forced_quality)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByStart_Day (float _start_day) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.start_day == _start_day)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByLast_Day (float _last_day) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.last_day == _last_day)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByCurrent_Quality (int _current_quality) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.current_quality == _current_quality)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByIncreased_Quality (int _increased_quality) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.increased_quality == _increased_quality)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByForced_Start_Day (float _forced_start_day) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_start_day == _forced_start_day)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByForced_Last_Day (float _forced_last_day) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_last_day == _forced_last_day)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByAuto_Decrease (bool _auto_decrease) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.auto_decrease == _auto_decrease)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByCombo_Trend (TrendName _combo_trend) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.combo_trend == _combo_trend)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByDays_Offset (int _days_offset) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.days_offset == _days_offset)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByNum_Used (int _num_used) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.num_used == _num_used)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByBest_Popularity_Used (TrendPopularity _best_popularity_used) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.best_popularity_used == _best_popularity_used)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByImage_Section (string _image_section) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.image_section == _image_section)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByImage_Id (string _image_id) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.image_id == _image_id)
					list.Add(pair.Value);
			}
			return list;
		}
		public List<TrendVariation> FillByForced_Popularity_Curve (string _forced_popularity_curve) {
			List<TrendVariation> list = new List<TrendVariation>();
			foreach (KeyValuePair<int, TrendVariation> pair in data) {
				if (pair.Value.forced_popularity_curve == _forced_popularity_curve)
					list.Add(pair.Value);
			}
			return list;
		}

		/// <summary>
		/// Returns true only when some row has both the same image_section and the same image_id,
		/// and its trend appears in the list of eligible TrendData rows. When the DataManager or
		/// its db is unavailable, validTrends stays empty, Exists never succeeds and the result is
		/// false.
		/// </summary>
		public bool IsImageBeingUsed (string image_section, string image_id) {
			List<TrendData> validTrends = new List<TrendData>();
			// In the predicate below, && binds tighter than ||, so the sub_type test applies only
			// to People. For example, a Meme qualifies whatever its sub_type, but a People trend
			// qualifies only with StoryNPC, Talent or Citizen.
			if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.db != null) {
				//Solo aplicamos la variacion en los trends de tipo Location, Meme, Action o Event, o de tipo People siempre que el sub-tipo sea StoryNPC, Talent o Citizen
				validTrends = ManagerSingleton<DataManager>.get.db.TrendData.FillData(td => td.type == TrendType.Location
																						|| td.type == TrendType.Meme
																						|| td.type == TrendType.Action
																						|| td.type == TrendType.Event
																						|| td.type == TrendType.People 
																							&& (td.sub_type == TrendSubType.StoryNPC 
																								|| td.sub_type == TrendSubType.Talent
																								|| td.sub_type == TrendSubType.Citizen));
			}

			//Si la imagen corresponde con la de cualquiera de las TrendVariation, significa que la imagen está siendo usada y no podemos descargarla
			return FillData(tv => tv.image_section == image_section && tv.image_id == image_id && validTrends.Exists(td => td.trend == tv.trend)).Count > 0;
		}
	}
};
