/*
 * Keeps the rows of the read-only FollowersBalance table in memory, keyed by id, and answers
 * queries on them. Loading calls FillTranslator once on the header to map columns to field slots,
 * then AddParseData for each line; Clean empties the table for another load. The generic queries
 * share one list that Fill builds lazily from the dictionary, and Save, Delete and Clean discard
 * it. Per-field lookups come in three forms (first match, last match and all matches), and each
 * scans the dictionary directly using exact equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;
using Sirenix.OdinInspector;

namespace DB
{	
		public class FollowersBalanceDAO : DAOTable<FollowersBalance> 
		{
			DAO db;
			/// <summary>
			/// Rows by id; this dictionary is the source of truth, and the cached list is rebuilt
			/// from it.
			/// </summary>
			Dictionary<int, FollowersBalance> data;
			
			public FollowersBalanceDAO(DAO _db)
			{
				db = _db;
				data = new Dictionary<int, FollowersBalance>();
				dataList = null;
				// Init runs after the dictionary exists and sets the table name and the read-only
				// flag.
				Init();
			}
			
			protected override void Init()
			{
				tableName = "FollowersBalance";
				isReadOnly = true;
			}
			
			public override int FillTranslator(string campos, int[] translator)
			{
				return (new FollowersBalance()).FillTranslator(campos, translator);
			}
			public override void AddParseData(string lineData, int[] translator, int numberOfFields)
			{
				FollowersBalance o = new FollowersBalance();
				if (!o.ParseData(lineData, translator, numberOfFields)) return;
				// When ids repeat, the row parsed last is kept.
				data[o.id] = o;
				// au ends as the largest loaded id, so a row saved with autoinc and id 0 would get
				// the next number.
				if (o.id > au) au = o.id;
			}
			public override List<FollowersBalance> GetListData()
			{
				// Returns a fresh list on each call, unlike Fill, which reuses its cache.
				return data.Values.ToList<FollowersBalance>();
			}
			public override string GetColumnNamesFormat()
			{
				return (new FollowersBalance()).GetColumnNames();
			}
			public override void Clean()
			{
				data.Clear();
				dataList = null;
			}
	        public override void FinishLoad() {}
			
			/// <summary>
			/// Threads au through the row's AutoIncrement: an id of 0 gets au+1, and a preset id at
			/// or above au moves au past it.
			/// </summary>
			private void AutoIncrement(FollowersBalance o)
			{	 
				au = o.AutoIncrement(au);
			}
			
			public virtual void Save(FollowersBalance o, bool autoinc=true)
			{
				// The read-only check comes first, so nothing is numbered or stored on a static
				// table.
				if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
				if (autoinc) AutoIncrement(o);
				data[o.id] = o;
				dataList = null;
			}
			
			public virtual bool Delete(FollowersBalance o)
			{
				if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
				// Matching is by id alone, so another object with the same id removes the stored
				// row; returns false when no row has that id.
				if (data.ContainsKey(o.id))
				{
					data.Remove(o.id);
					dataList = null;
					return true;
				}
				return false;
			}
			
			public FollowersBalance GetByID(int _pk)
			{
				FollowersBalance user = null;
				// TryGetValue leaves user null when the id is missing, so callers get null rather
				// than an exception.
				data.TryGetValue(_pk, out user);
				return user;
			}
			public List<FollowersBalance> Fill()
			{
				if (dataList == null) dataList = data.Values.ToList<FollowersBalance>();
				return dataList;
			}
			
			public delegate void UpdateFunction(FollowersBalance obj);
			/// <summary>
			/// Returns the ids of matching rows in cached-list order; with pred null, it returns
			/// every id.
			/// </summary>
			public List<int> GetIdsList(Predicate<FollowersBalance> pred)
			{
				List<int> auxList = new List<int>();
				Fill();
				List<FollowersBalance> lista = null;
				if (pred == null) lista = dataList;
				else lista = dataList.FindAll(pred);
				foreach(FollowersBalance o in lista) auxList.Add(o.id);
				return auxList;
			}
			/// <summary>
			/// Asks FillData for at most one row and returns it, or null when none match; when comp
			/// is given, that row is the first in the comparison's order.
			/// </summary>
			public FollowersBalance GetData(Predicate<FollowersBalance> pred, Comparison<FollowersBalance> comp = null, bool isShuffle = false)
			{
				var list = FillData(pred, comp, 1, isShuffle);
				if (list.Count > 0) return list[0];
				return null;
			}
			public List<FollowersBalance> FillData(Predicate<FollowersBalance> pred, Comparison<FollowersBalance> comp = null, int limit = -1, bool isShuffle = false)
			{
				List<FollowersBalance> auxList = new List<FollowersBalance>();
				// With no predicate, every row is copied; the fast single-match path below applies
				// only when a predicate is given.
				if (pred != null) 
				{
					Fill();
					// A single unsorted, unshuffled result needs only the first match, so Find
					// replaces the full FindAll scan.
					if (limit == 1 && isShuffle == false && comp == null)
					{
						var item = dataList.Find(pred);
						if (item != null) auxList.Add(item); // ya esta limitado
					}
					else auxList.AddRange(dataList.FindAll(pred));
				}
				else auxList.AddRange(Fill());
				// Shuffle runs instead of comp when both are set, so comp then has no effect.
				if (isShuffle) auxList.Shuffle<FollowersBalance>();
				else if (comp != null) auxList.Sort(comp); // limitar
				// Trimming after ordering keeps the first limit rows; a limit of -1 or 0 keeps
				// them all. Example: eight sorted rows with limit 3 drop the last five.
				if (limit > 0 && limit < auxList.Count) auxList.RemoveRange(limit, auxList.Count-limit);
				return auxList;
			}
			/// <summary>
			/// The update function runs on the stored objects themselves, so its effects show in
			/// the table without Save. With pred null it runs on every row, and a null function
			/// does nothing.
			/// </summary>
			public void UpdateData(UpdateFunction _updateFunc, Predicate<FollowersBalance> pred)
			{
				Fill();
				List<FollowersBalance> lista = null;
				if (pred == null) lista = dataList;
				else lista = dataList.FindAll(pred);
				if (_updateFunc != null)
				{
					foreach(FollowersBalance o in lista) _updateFunc(o);
				}
			}
			public void DeleteData(Predicate<FollowersBalance> pred)
			{
				Fill();
				List<FollowersBalance> lista = null;
				if (pred == null) lista = dataList;
				else lista = dataList.FindAll(pred);
				// Each row is passed to Delete, so while isReadOnly is set the first match throws.
				// With pred null the loop walks the cached list itself, and Delete only replaces
				// the dataList reference, so the loop is not disturbed.
				foreach(FollowersBalance o in lista) Delete(o);
			}
		
			public FollowersBalance GetByFollowers(long _followers)
			{
				// Compares the long exactly and returns the first match in dictionary enumeration
				// order, or null.
				foreach(var pair in data) if (pair.Value.followers == _followers) return pair.Value;
				return null;
			}
			public FollowersBalance GetByRating_S(float _rating_s)
			{
				// Float comparison is exact equality, so a value that differs only by rounding
				// finds nothing.
				foreach(var pair in data) if (pair.Value.rating_s == _rating_s) return pair.Value;
				return null;
			}
			public FollowersBalance GetByRating_A(float _rating_a)
			{
				foreach(var pair in data) if (pair.Value.rating_a == _rating_a) return pair.Value;
				return null;
			}
			public FollowersBalance GetByRating_B(float _rating_b)
			{
				foreach(var pair in data) if (pair.Value.rating_b == _rating_b) return pair.Value;
				return null;
			}
			public FollowersBalance GetByRating_C(float _rating_c)
			{
				foreach(var pair in data) if (pair.Value.rating_c == _rating_c) return pair.Value;
				return null;
			}
			public FollowersBalance GetByRating_D(float _rating_d)
			{
				foreach(var pair in data) if (pair.Value.rating_d == _rating_d) return pair.Value;
				return null;
			}
			public FollowersBalance GetByRating_E(float _rating_e)
			{
				foreach(var pair in data) if (pair.Value.rating_e == _rating_e) return pair.Value;
				return null;
			}
			public FollowersBalance GetByRating_F(float _rating_f)
			{
				foreach(var pair in data) if (pair.Value.rating_f == _rating_f) return pair.Value;
				return null;
			}
			public FollowersBalance GetByFollowers_Factor(float _followers_factor)
			{
				foreach(var pair in data) if (pair.Value.followers_factor == _followers_factor) return pair.Value;
				return null;
			}
			public FollowersBalance GetByMoney_Factor(float _money_factor)
			{
				foreach(var pair in data) if (pair.Value.money_factor == _money_factor) return pair.Value;
				return null;
			}
			public FollowersBalance GetLastByFollowers(long _followers)
			{
				FollowersBalance unit = null;
				// The last-match variants scan all rows and keep overwriting unit, returning the
				// final match in enumeration order.
				foreach(var pair in data) if (pair.Value.followers == _followers) unit = pair.Value;
				return unit;
			}
			public FollowersBalance GetLastByRating_S(float _rating_s)
			{
				FollowersBalance unit = null;
				foreach(var pair in data) if (pair.Value.rating_s == _rating_s) unit = pair.Value;
				return unit;
			}
			public FollowersBalance GetLastByRating_A(float _rating_a)
			{
				FollowersBalance unit = null;
				foreach(var pair in data) if (pair.Value.rating_a == _rating_a) unit = pair.Value;
				return unit;
			}
			public FollowersBalance GetLastByRating_B(float _rating_b)
			{
				FollowersBalance unit = null;
				foreach(var pair in data) if (pair.Value.rating_b == _rating_b) unit = pair.Value;
				return unit;
			}
			public FollowersBalance GetLastByRating_C(float _rating_c)
			{
				FollowersBalance unit = null;
				foreach(var pair in data) if (pair.Value.rating_c == _rating_c) unit = pair.Value;
				return unit;
			}
			public FollowersBalance GetLastByRating_D(float _rating_d)
			{
				FollowersBalance unit = null;
				foreach(var pair in data) if (pair.Value.rating_d == _rating_d) unit = pair.Value;
				return unit;
			}
			public FollowersBalance GetLastByRating_E(float _rating_e)
			{
				FollowersBalance unit = null;
				foreach(var pair in data) if (pair.Value.rating_e == _rating_e) unit = pair.Value;
				return unit;
			}
			public FollowersBalance GetLastByRating_F(float _rating_f)
			{
				FollowersBalance unit = null;
				foreach(var pair in data) if (pair.Value.rating_f == _rating_f) unit = pair.Value;
				return unit;
			}
			public FollowersBalance GetLastByFollowers_Factor(float _followers_factor)
			{
				FollowersBalance unit = null;
				foreach(var pair in data) if (pair.Value.followers_factor == _followers_factor) unit = pair.Value;
				return unit;
			}
			public FollowersBalance GetLastByMoney_Factor(float _money_factor)
			{
				FollowersBalance unit = null;
				foreach(var pair in data) if (pair.Value.money_factor == _money_factor) unit = pair.Value;
				return unit;
			}
			public List<FollowersBalance> FillByFollowers(long _followers)
			{
				List<FollowersBalance> list = new List<FollowersBalance>();
				// The fill-by variants return a new list that the caller may change freely; it is
				// empty when nothing matches.
				foreach(var pair in data) if (pair.Value.followers == _followers) list.Add(pair.Value);
				return list;
			}
			public List<FollowersBalance> FillByRating_S(float _rating_s)
			{
				List<FollowersBalance> list = new List<FollowersBalance>();
				foreach(var pair in data) if (pair.Value.rating_s == _rating_s) list.Add(pair.Value);
				return list;
			}
			public List<FollowersBalance> FillByRating_A(float _rating_a)
			{
				List<FollowersBalance> list = new List<FollowersBalance>();
				foreach(var pair in data) if (pair.Value.rating_a == _rating_a) list.Add(pair.Value);
				return list;
			}
			public List<FollowersBalance> FillByRating_B(float _rating_b)
			{
				List<FollowersBalance> list = new List<FollowersBalance>();
				foreach(var pair in data) if (pair.Value.rating_b == _rating_b) list.Add(pair.Value);
				return list;
			}
			public List<FollowersBalance> FillByRating_C(float _rating_c)
			{
				List<FollowersBalance> list = new List<FollowersBalance>();
				foreach(var pair in data) if (pair.Value.rating_c == _rating_c) list.Add(pair.Value);
				return list;
			}
			public List<FollowersBalance> FillByRating_D(float _rating_d)
			{
				List<FollowersBalance> list = new List<FollowersBalance>();
				foreach(var pair in data) if (pair.Value.rating_d == _rating_d) list.Add(pair.Value);
				return list;
			}
			public List<FollowersBalance> FillByRating_E(float _rating_e)
			{
				List<FollowersBalance> list = new List<FollowersBalance>();
				foreach(var pair in data) if (pair.Value.rating_e == _rating_e) list.Add(pair.Value);
				return list;
			}
			public List<FollowersBalance> FillByRating_F(float _rating_f)
			{
				List<FollowersBalance> list = new List<FollowersBalance>();
				foreach(var pair in data) if (pair.Value.rating_f == _rating_f) list.Add(pair.Value);
				return list;
			}
			public List<FollowersBalance> FillByFollowers_Factor(float _followers_factor)
			{
				List<FollowersBalance> list = new List<FollowersBalance>();
				foreach(var pair in data) if (pair.Value.followers_factor == _followers_factor) list.Add(pair.Value);
				return list;
			}
			public List<FollowersBalance> FillByMoney_Factor(float _money_factor)
			{
				List<FollowersBalance> list = new List<FollowersBalance>();
				foreach(var pair in data) if (pair.Value.money_factor == _money_factor) list.Add(pair.Value);
				return list;
			}
		}
}
