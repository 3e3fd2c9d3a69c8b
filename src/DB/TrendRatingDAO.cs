/*
 * Holds the TrendRating table in memory, keyed by TrendPopularity, and turns a popularity into a
 * numeric score through GetScore. Data comes in through FillTranslator and AddParseData. Init
 * marks the table read-only, so Save, Delete and any DeleteData that selects rows throw. Fill
 * builds and caches a list of the rows for predicate queries, and Clean clears both the dictionary
 * and that cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DB
{
		public class TrendRatingDAO : DAOTable<TrendRating>
		{
				private DAO db;
				/// <summary>
				/// At most one rating per popularity; with duplicate lines, the last one parsed is
				/// kept.
				/// </summary>
				private Dictionary<TrendPopularity, TrendRating> data;

				public TrendRatingDAO(DAO _db)
				{
						db = _db;
						data = new Dictionary<TrendPopularity, TrendRating>();
						dataList = null;
						Init();
				}

				protected override void Init()
				{
						tableName = "TrendRating";
						// Save and Delete check this flag; loading through AddParseData does not.
						isReadOnly = true;
				}

				/**
				 * parse atributes and get translator
				 * param campos must be first line of file 
				 * @return number of values in atributes
				 */
				public override int FillTranslator(string campos, int[] translator)
				{
						return new TrendRating().FillTranslator(campos, translator);
				}

				public override void AddParseData(string lineData, int[] translator, int numberOfFields)
				{
						TrendRating obj = new TrendRating();
						if (!obj.ParseData(lineData, translator, numberOfFields)) return;
						// A line rejected by ParseData never reaches the dictionary.
						this.data[obj.id] = obj;
				}

				public override List<TrendRating> GetListData()
				{
						return this.data.Values.ToList();
				}

				public override string GetColumnNamesFormat()
				{
						return new TrendRating().GetColumnNames();
				}

				public override void Clean()
				{
						this.data.Clear();
						dataList = null;
				}

				public override void FinishLoad()
				{
				}

				private void AutoIncrement(TrendRating o)
				{
				}

				public virtual void Save(TrendRating o, bool autoinc = true)
				{
						if (isReadOnly) {
								// The throw comes before AutoIncrement or storage, so nothing
								// changes.
								throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
						}
						if (autoinc) {
								AutoIncrement(o);
						}
						this.data[o.id] = o;
						this.dataList = null;
				}

				public virtual bool Delete(TrendRating o)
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

				public TrendRating GetByID(TrendPopularity _pk)
				{
						TrendRating obj = null;
						this.data.TryGetValue(_pk, out obj);
						return obj;
				}

				/*OTROS*/
				public List<TrendRating> Fill()
				{
						if (this.dataList == null) {
								// Built from the dictionary once and reused until Clean. The
								// cached list itself is what gets returned.
								this.dataList = this.data.Values.ToList();
						}
						return this.dataList;
				}

				public List<TrendPopularity> GetIdsList(Predicate<TrendRating> pred)
				{
						List<TrendPopularity> ids = new List<TrendPopularity>();
						this.Fill();
						List<TrendRating> list = null;
						if (pred == null) {
								list = this.dataList;
						} else {
								list = this.dataList.FindAll(pred);
						}
						foreach (TrendRating item in list) {
								ids.Add(item.id);
						}

						return ids;
				}

				public TrendRating GetData(Predicate<TrendRating> pred, Comparison<TrendRating> comp = null, bool isShuffle = false)
				{
						List<TrendRating> datalist = this.FillData(pred, comp, 1, isShuffle);
						if (datalist.Count > 0) {
								return datalist[0];
						}
						return null;
				}

				public List<TrendRating> FillData(Predicate<TrendRating> pred, Comparison<TrendRating> comp = null, int limit = -1, bool isShuffle = false)
				{
						List<TrendRating> datalist = new List<TrendRating>();
						if (pred != null) {
								this.Fill();
								// When one result is wanted and no ordering is asked for, Find
								// returns the first match without scanning the rest.
								if (limit == 1 && !isShuffle && comp == null) {
										TrendRating data_found = this.dataList.Find(pred);
										if (data_found != null) {
												datalist.Add(data_found);
										}
								} else {
										datalist.AddRange(this.dataList.FindAll(pred));
								}
						} else {
								datalist.AddRange(this.Fill());
						}
						if (isShuffle) {
								datalist.Shuffle();
						} else if (comp != null) {
								datalist.Sort(comp);
						}
						// For example, 3 matches with limit 2 removes one item at index 2. A limit
						// of -1 keeps all.
						if (limit > 0 && limit < datalist.Count) {
								datalist.RemoveRange(limit, datalist.Count - limit);
						}
						return datalist;
				}

				public delegate void UpdateFunction(TrendRating obj);

				public void UpdateData(UpdateFunction _updateFunc, Predicate<TrendRating> pred)
				{
						this.Fill();
						List<TrendRating> list = null;
						if (pred == null) {
								list = this.dataList;
						} else {
								list = this.dataList.FindAll(pred);
						}
						if (_updateFunc != null) {
								foreach (TrendRating item in list) {
										_updateFunc(item);
								}
						}
				}

				public void DeleteData(Predicate<TrendRating> pred)
				{
						this.Fill();
						List<TrendRating> list = null;
						if (pred == null) {
								list = this.dataList;
						} else {
								list = this.dataList.FindAll(pred);
						}
						// On this read-only table, Delete throws at the first selected row.
						foreach (TrendRating item in list) {
								this.Delete(item);
						}
				}

				/*GetByColumn*/
				public TrendRating GetByValue(int _value)
				{
						// Returns the first match in dictionary enumeration order, or null.
						foreach (KeyValuePair<TrendPopularity, TrendRating> item in this.data) {
								if (item.Value.value == _value) {
										return item.Value;
								}
						}
						return null;
				}

				/*GetLastByColumn*/
				public TrendRating GetLastByValue(int _value)
				{
						TrendRating value = null;
						foreach (KeyValuePair<TrendPopularity, TrendRating> item in this.data) {
								if (item.Value.value == _value) {
										value = item.Value;
								}
						}
						return value;
				}

				/*FillByColumn*/
				public List<TrendRating> FillByValue(int _value)
				{
						List<TrendRating> list = new List<TrendRating>();
						foreach (KeyValuePair<TrendPopularity, TrendRating> item in this.data) {
								if (item.Value.value == _value) {
										list.Add(item.Value);
								}
						}
						return list;
				}

				public float GetScore(TrendPopularity trendPopularity, int position)
				{
						// A popularity with no row scores 0. Otherwise its int value is returned
						// as a float, so a value of 40 gives 40f.
						TrendRating trendRating = GetByID(trendPopularity);
						return trendRating != null ? trendRating.value : 0;
				}
		}
}
