/*
 * Keeps TrendInvestigation rows in memory, keyed by their int id, and answers lookups over them.
 * Rows come in through FillTranslator, which maps the header columns once, and then AddParseData
 * for each line, which also raises the inherited au counter to the highest id seen. A list cache,
 * dataList, is built on first use and backs Fill, FillData, GetIdsList, UpdateData and DeleteData.
 * Save, Delete and Clean set dataList to null, so the next Fill rebuilds it from the dictionary.
 * The table is writable, so Save and Delete change the dictionary directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DB
{
		public class TrendInvestigationDAO : DAOTable<TrendInvestigation>
		{
				private DAO db;
				/// <summary>
				/// Primary store. Each id appears at most once, so a later row or a Save with the
				/// same id replaces the earlier object.
				/// </summary>
				private Dictionary<int, TrendInvestigation> data;

				public TrendInvestigationDAO(DAO _db)
				{
						db = _db;
						data = new Dictionary<int, TrendInvestigation>();
						// dataList starts unbuilt; Fill creates it on first use.
						dataList = null;
						Init();
				}

				protected override void Init()
				{
						tableName = "TrendInvestigation";
						isReadOnly = false;
				}

				/**
				 * parse atributes and get translator
				 * param campos must be first line of file 
				 * @return number of values in atributes
				 */
				public override int FillTranslator(string campos, int[] translator)
				{
						// Passes the work to a throwaway TrendInvestigation, so the column mapping
						// stays with the row type.
						return new TrendInvestigation().FillTranslator(campos, translator);
				}

				public override void AddParseData(string lineData, int[] translator, int numberOfFields)
				{
						TrendInvestigation obj = new TrendInvestigation();
						// A line that fails to parse is dropped, and neither data nor au changes.
						if (!obj.ParseData(lineData, translator, numberOfFields)) return;
						this.data[obj.id] = obj;
						// After loading, au holds the largest id read. For example, ids 3, 7 and 5
						// leave au at 7, so later auto-increments start past the existing rows.
						if (obj.id > au) {
								au = obj.id;
						}
				}

				public override List<TrendInvestigation> GetListData()
				{
						// Builds a new list on every call, unlike Fill, which reuses the cache.
						return this.data.Values.ToList();
				}

				public override string GetColumnNamesFormat()
				{
						return new TrendInvestigation().GetColumnNames();
				}

				public override void Clean()
				{
						this.data.Clear();
						// Clearing the cache as well keeps Fill from returning rows that are no
						// longer in data.
						dataList = null;
				}

				public override void FinishLoad()
				{
				}

				private void AutoIncrement(TrendInvestigation o)
				{
						// au takes whatever the object's AutoIncrement returns for the current
						// counter, so the object decides how its id changes.
						au = o.AutoIncrement(au);
				}

				public virtual void Save(TrendInvestigation o, bool autoinc = true)
				{
						if (isReadOnly) {
								throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
						}
						// With autoinc false, the object keeps its own id and au stays as it is.
						if (autoinc) {
								AutoIncrement(o);
						}
						this.data[o.id] = o;
						// Invalidates the cache so that list-based queries see the saved row.
						this.dataList = null;
				}

				public virtual bool Delete(TrendInvestigation o)
				{
						if (isReadOnly) {
								throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
						}
						// Removal goes by id only. Any object with the same id as a stored row
						// removes that row, and an unknown id returns false.
						if (this.data.ContainsKey(o.id)) {
								this.data.Remove(o.id);
								this.dataList = null;
								return true;
						}
						return false;
				}

				public TrendInvestigation GetByID(int _pk)
				{
						TrendInvestigation obj = null;
						this.data.TryGetValue(_pk, out obj);
						return obj;
				}

				/*OTROS*/
				public List<TrendInvestigation> Fill()
				{
						// The returned list is the cache itself, not a copy. A caller that adds to
						// it or sorts it changes what later list-based queries see, until the next
						// Save, Delete or Clean.
						if (this.dataList == null) {
								this.dataList = this.data.Values.ToList();
						}
						return this.dataList;
				}

				public List<int> GetIdsList(Predicate<TrendInvestigation> pred)
				{
						List<int> ids = new List<int>();
						this.Fill();
						List<TrendInvestigation> list = null;
						// A null predicate selects every row.
						if (pred == null) {
								list = this.dataList;
						} else {
								list = this.dataList.FindAll(pred);
						}
						foreach (TrendInvestigation item in list) {
								ids.Add(item.id);
						}

						return ids;
				}

				public TrendInvestigation GetData(Predicate<TrendInvestigation> pred, Comparison<TrendInvestigation> comp = null, bool isShuffle = false)
				{
						List<TrendInvestigation> datalist = this.FillData(pred, comp, 1, isShuffle);
						if (datalist.Count > 0) {
								return datalist[0];
						}
						return null;
				}

				public List<TrendInvestigation> FillData(Predicate<TrendInvestigation> pred, Comparison<TrendInvestigation> comp = null, int limit = -1, bool isShuffle = false)
				{
						List<TrendInvestigation> datalist = new List<TrendInvestigation>();
						if (pred != null) {
								this.Fill();
								// Fast path: when a single result is wanted and no ordering is
								// asked for, Find stops at the first match instead of collecting
								// all of them.
								if (limit == 1 && !isShuffle && comp == null) {
										TrendInvestigation data_found = this.dataList.Find(pred);
										if (data_found != null) {
												datalist.Add(data_found);
										}
								} else {
										datalist.AddRange(this.dataList.FindAll(pred));
								}
						} else {
								datalist.AddRange(this.Fill());
						}
						// Shuffle takes precedence over comp: when isShuffle is true, the
						// comparison is not applied.
						if (isShuffle) {
								datalist.Shuffle();
						} else if (comp != null) {
								datalist.Sort(comp);
						}
						// A limit of zero or below means no limit. For example, 5 matches with
						// limit 2 gives RemoveRange(2, 3), which keeps the first two after the
						// shuffle or sort.
						if (limit > 0 && limit < datalist.Count) {
								datalist.RemoveRange(limit, datalist.Count - limit);
						}
						return datalist;
				}

				public delegate void UpdateFunction(TrendInvestigation obj);

				public void UpdateData(UpdateFunction _updateFunc, Predicate<TrendInvestigation> pred)
				{
						this.Fill();
						List<TrendInvestigation> list = null;
						// With pred null, the callback runs over the cached list itself.
						if (pred == null) {
								list = this.dataList;
						} else {
								list = this.dataList.FindAll(pred);
						}
						if (_updateFunc != null) {
								foreach (TrendInvestigation item in list) {
										_updateFunc(item);
								}
						}
				}

				public void DeleteData(Predicate<TrendInvestigation> pred)
				{
						this.Fill();
						List<TrendInvestigation> list = null;
						if (pred == null) {
								list = this.dataList;
						} else {
								list = this.dataList.FindAll(pred);
						}
						// Each row goes through Delete, which resets the cache. The loop walks the
						// list captured earlier, so that reset does not disturb it.
						foreach (TrendInvestigation item in list) {
								this.Delete(item);
						}
				}

				/*GetByColumn*/
				public TrendInvestigation GetByTrend(TrendName _trend)
				{
						// Linear scan in the dictionary's enumeration order. Returns the first row
						// whose trend matches, or null.
						foreach (KeyValuePair<int, TrendInvestigation> item in this.data) {
								if (item.Value.trend == _trend) {
										return item.Value;
								}
						}
						return null;
				}

				public TrendInvestigation GetByLevel(TrendInvestigationLevel _level)
				{
						foreach (KeyValuePair<int, TrendInvestigation> item in this.data) {
								if (item.Value.level == _level) {
										return item.Value;
								}
						}
						return null;
				}

				public TrendInvestigation GetByCurrent_Value(int _current_value)
				{
						foreach (KeyValuePair<int, TrendInvestigation> item in this.data) {
								if (item.Value.current_value == _current_value) {
										return item.Value;
								}
						}
						return null;
				}

				/*GetLastByColumn*/
				public TrendInvestigation GetLastByTrend(TrendName _trend)
				{
						TrendInvestigation value = null;
						// The scan runs over every row and overwrites value at each match, so the
						// last match in enumeration order is returned.
						foreach (KeyValuePair<int, TrendInvestigation> item in this.data) {
								if (item.Value.trend == _trend) {
										value = item.Value;
								}
						}
						return value;
				}

				public TrendInvestigation GetLastByLevel(TrendInvestigationLevel _level)
				{
						TrendInvestigation value = null;
						foreach (KeyValuePair<int, TrendInvestigation> item in this.data) {
								if (item.Value.level == _level) {
										value = item.Value;
								}
						}
						return value;
				}

				public TrendInvestigation GetLastByCurrent_Value(int _current_value)
				{
						TrendInvestigation value = null;
						foreach (KeyValuePair<int, TrendInvestigation> item in this.data) {
								if (item.Value.current_value == _current_value) {
										value = item.Value;
								}
						}
						return value;
				}

				/*FillByColumn*/
				public List<TrendInvestigation> FillByTrend(TrendName _trend)
				{
						List<TrendInvestigation> list = new List<TrendInvestigation>();
						// Collects every match into a new list, which is empty when nothing
						// matches.
						foreach (KeyValuePair<int, TrendInvestigation> item in this.data) {
								if (item.Value.trend == _trend) {
										list.Add(item.Value);
								}
						}
						return list;
				}

				public List<TrendInvestigation> FillByLevel(TrendInvestigationLevel _level)
				{
						List<TrendInvestigation> list = new List<TrendInvestigation>();
						foreach (KeyValuePair<int, TrendInvestigation> item in this.data) {
								if (item.Value.level == _level) {
										list.Add(item.Value);
								}
						}
						return list;
				}

				public List<TrendInvestigation> FillByCurrent_Value(int _current_value)
				{
						List<TrendInvestigation> list = new List<TrendInvestigation>();
						foreach (KeyValuePair<int, TrendInvestigation> item in this.data) {
								if (item.Value.current_value == _current_value) {
										list.Add(item.Value);
								}
						}
						return list;
				}

		}
}
