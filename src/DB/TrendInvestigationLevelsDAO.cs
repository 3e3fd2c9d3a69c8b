/*
 * Holds the TrendInvestigationLevels table in memory, keyed by the TrendInvestigationLevel enum
 * id, and answers lookups over it. Rows come in through FillTranslator and then AddParseData for
 * each line. Init marks the table read-only, so Save, Delete and any DeleteData that selects rows
 * throw instead of changing data. A list cache, dataList, is built on first use, backs Fill and
 * the predicate queries, and is reset by Clean. Column lookups such as GetByValue scan the
 * dictionary linearly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DB
{
		public class TrendInvestigationLevelsDAO : DAOTable<TrendInvestigationLevels>
		{
				private DAO db;
				/// <summary>
				/// One entry per enum value; a later line with the same id replaces the earlier
				/// one.
				/// </summary>
				private Dictionary<TrendInvestigationLevel, TrendInvestigationLevels> data;

				public TrendInvestigationLevelsDAO(DAO _db)
				{
						db = _db;
						data = new Dictionary<TrendInvestigationLevel, TrendInvestigationLevels>();
						dataList = null;
						Init();
				}

				protected override void Init()
				{
						tableName = "TrendInvestigationLevels";
						// Save and Delete check this flag. AddParseData does not, so loading still
						// works.
						isReadOnly = true;
				}

				/**
				 * parse atributes and get translator
				 * param campos must be first line of file 
				 * @return number of values in atributes
				 */
				public override int FillTranslator(string campos, int[] translator)
				{
						return new TrendInvestigationLevels().FillTranslator(campos, translator);
				}

				public override void AddParseData(string lineData, int[] translator, int numberOfFields)
				{
						TrendInvestigationLevels obj = new TrendInvestigationLevels();
						// A line that fails ParseData is skipped. No id counter is kept because
						// the key is an enum.
						if (!obj.ParseData(lineData, translator, numberOfFields)) return;
						this.data[obj.id] = obj;
				}

				public override List<TrendInvestigationLevels> GetListData()
				{
						return this.data.Values.ToList();
				}

				public override string GetColumnNamesFormat()
				{
						return new TrendInvestigationLevels().GetColumnNames();
				}

				public override void Clean()
				{
						this.data.Clear();
						// Reset together with data, so Fill rebuilds from the now-empty
						// dictionary.
						dataList = null;
				}

				public override void FinishLoad()
				{
				}

				/// <summary>
				/// Empty because enum ids are never generated.
				/// </summary>
				private void AutoIncrement(TrendInvestigationLevels o)
				{
				}

				public virtual void Save(TrendInvestigationLevels o, bool autoinc = true)
				{
						// isReadOnly is set by Init, so this throws before anything is stored.
						if (isReadOnly) {
								throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
						}
						if (autoinc) {
								AutoIncrement(o);
						}
						this.data[o.id] = o;
						this.dataList = null;
				}

				public virtual bool Delete(TrendInvestigationLevels o)
				{
						if (isReadOnly) {
								throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
						}
						if (this.data.ContainsKey(o.id)) {
								this.data.Remove(o.id);
								this.dataList = null;
								return true;
						}
						return false;
				}

				/// <summary>
				/// Returns null when the level has no row.
				/// </summary>
				public TrendInvestigationLevels GetByID(TrendInvestigationLevel _pk)
				{
						TrendInvestigationLevels obj = null;
						this.data.TryGetValue(_pk, out obj);
						return obj;
				}

				/*OTROS*/
				public List<TrendInvestigationLevels> Fill()
				{
						// Returns the cache itself. A caller that modifies it changes later query
						// results until Clean runs.
						if (this.dataList == null) {
								this.dataList = this.data.Values.ToList();
						}
						return this.dataList;
				}

				public List<TrendInvestigationLevel> GetIdsList(Predicate<TrendInvestigationLevels> pred)
				{
						List<TrendInvestigationLevel> ids = new List<TrendInvestigationLevel>();
						this.Fill();
						List<TrendInvestigationLevels> list = null;
						if (pred == null) {
								list = this.dataList;
						} else {
								list = this.dataList.FindAll(pred);
						}
						foreach (TrendInvestigationLevels item in list) {
								ids.Add(item.id);
						}

						return ids;
				}

				public TrendInvestigationLevels GetData(Predicate<TrendInvestigationLevels> pred, Comparison<TrendInvestigationLevels> comp = null, bool isShuffle = false)
				{
						List<TrendInvestigationLevels> datalist = this.FillData(pred, comp, 1, isShuffle);
						if (datalist.Count > 0) {
								return datalist[0];
						}
						return null;
				}

				public List<TrendInvestigationLevels> FillData(Predicate<TrendInvestigationLevels> pred, Comparison<TrendInvestigationLevels> comp = null, int limit = -1, bool isShuffle = false)
				{
						List<TrendInvestigationLevels> datalist = new List<TrendInvestigationLevels>();
						if (pred != null) {
								this.Fill();
								// Single-result shortcut: Find stops at the first match in cache
								// order.
								if (limit == 1 && !isShuffle && comp == null) {
										TrendInvestigationLevels data_found = this.dataList.Find(pred);
										if (data_found != null) {
												datalist.Add(data_found);
										}
								} else {
										datalist.AddRange(this.dataList.FindAll(pred));
								}
						} else {
								datalist.AddRange(this.Fill());
						}
						// Shuffling replaces sorting, so comp is ignored when isShuffle is true.
						if (isShuffle) {
								datalist.Shuffle();
						} else if (comp != null) {
								datalist.Sort(comp);
						}
						// A limit of zero or below keeps everything. For example, 4 matches with
						// limit 1 after sorting keeps only the first.
						if (limit > 0 && limit < datalist.Count) {
								datalist.RemoveRange(limit, datalist.Count - limit);
						}
						return datalist;
				}

				public delegate void UpdateFunction(TrendInvestigationLevels obj);

				public void UpdateData(UpdateFunction _updateFunc, Predicate<TrendInvestigationLevels> pred)
				{
						this.Fill();
						List<TrendInvestigationLevels> list = null;
						if (pred == null) {
								list = this.dataList;
						} else {
								list = this.dataList.FindAll(pred);
						}
						// A null callback does nothing, but the cache has still been built.
						if (_updateFunc != null) {
								foreach (TrendInvestigationLevels item in list) {
										_updateFunc(item);
								}
						}
				}

				public void DeleteData(Predicate<TrendInvestigationLevels> pred)
				{
						this.Fill();
						List<TrendInvestigationLevels> list = null;
						if (pred == null) {
								list = this.dataList;
						} else {
								list = this.dataList.FindAll(pred);
						}
						foreach (TrendInvestigationLevels item in list) {
								// Delete throws on this read-only table, so the call fails at the
								// first selected row. When no row is selected, it returns quietly.
								this.Delete(item);
						}
				}

				/*GetByColumn*/
				public TrendInvestigationLevels GetByValue(int _value)
				{
						// Returns the first row with this value in dictionary enumeration order,
						// or null. Values need not be unique.
						foreach (KeyValuePair<TrendInvestigationLevel, TrendInvestigationLevels> item in this.data) {
								if (item.Value.value == _value) {
										return item.Value;
								}
						}
						return null;
				}

				public TrendInvestigationLevels GetByBonus_Orders(int _bonus_orders)
				{
						foreach (KeyValuePair<TrendInvestigationLevel, TrendInvestigationLevels> item in this.data) {
								if (item.Value.bonus_orders == _bonus_orders) {
										return item.Value;
								}
						}
						return null;
				}

				/*GetLastByColumn*/
				public TrendInvestigationLevels GetLastByValue(int _value)
				{
						TrendInvestigationLevels value = null;
						// Scans every row and keeps the last match.
						foreach (KeyValuePair<TrendInvestigationLevel, TrendInvestigationLevels> item in this.data) {
								if (item.Value.value == _value) {
										value = item.Value;
								}
						}
						return value;
				}

				public TrendInvestigationLevels GetLastByBonus_Orders(int _bonus_orders)
				{
						TrendInvestigationLevels value = null;
						foreach (KeyValuePair<TrendInvestigationLevel, TrendInvestigationLevels> item in this.data) {
								if (item.Value.bonus_orders == _bonus_orders) {
										value = item.Value;
								}
						}
						return value;
				}

				/*FillByColumn*/
				public List<TrendInvestigationLevels> FillByValue(int _value)
				{
						List<TrendInvestigationLevels> list = new List<TrendInvestigationLevels>();
						// Gathers all matches into a new list, which is empty when nothing
						// matches.
						foreach (KeyValuePair<TrendInvestigationLevel, TrendInvestigationLevels> item in this.data) {
								if (item.Value.value == _value) {
										list.Add(item.Value);
								}
						}
						return list;
				}

				public List<TrendInvestigationLevels> FillByBonus_Orders(int _bonus_orders)
				{
						List<TrendInvestigationLevels> list = new List<TrendInvestigationLevels>();
						foreach (KeyValuePair<TrendInvestigationLevel, TrendInvestigationLevels> item in this.data) {
								if (item.Value.bonus_orders == _bonus_orders) {
										list.Add(item.Value);
								}
						}
						return list;
				}

		}
}
