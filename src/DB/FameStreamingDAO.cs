/*
 * Keeps the rows of the read-only FameStreaming table in memory, keyed by id, and answers queries
 * on them. Loading runs FillTranslator on the header line to map columns to field slots, then
 * AddParseData once per data line. GetListData, GetColumnNamesFormat and Clean serve the same load
 * and dump cycle. Queries share one list that Fill builds lazily from the dictionary, and Save,
 * Delete and Clean drop that list by setting it to null. GetFameStreaming treats rows as score
 * thresholds and returns the highest one a given score has reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;
using Sirenix.OdinInspector;

namespace DB
{	
		public class FameStreamingDAO : DAOTable<FameStreaming> 
		{
			DAO db;
			/// <summary>
			/// Rows by id; a later line whose id is already present replaces the earlier row.
			/// </summary>
			Dictionary<int, FameStreaming> data;
			
			public FameStreamingDAO(DAO _db)
			{
				db = _db;
				data = new Dictionary<int, FameStreaming>();
				dataList = null;
				Init();
			}
			
			protected override void Init()
			{
				tableName = "FameStreaming";
				// With this flag set, Save and Delete throw instead of changing rows.
				isReadOnly = true;
			}
			
			public override int FillTranslator(string campos, int[] translator)
			{
				return (new FameStreaming()).FillTranslator(campos, translator);
			}
			public override void AddParseData(string lineData, int[] translator, int numberOfFields)
			{
				FameStreaming o = new FameStreaming();
				// A line with fewer fields than the header is dropped here without being stored.
				if (!o.ParseData(lineData, translator, numberOfFields)) return;
				data[o.id] = o;
				// Keeps au at the largest id loaded so far.
				if (o.id > au) au = o.id;
			}
			public override List<FameStreaming> GetListData()
			{
				return data.Values.ToList<FameStreaming>();
			}
			public override string GetColumnNamesFormat()
			{
				return (new FameStreaming()).GetColumnNames();
			}
			public override void Clean()
			{
				data.Clear();
				dataList = null;
			}
	        public override void FinishLoad() {}
			
			private void AutoIncrement(FameStreaming o)
			{	 
				au = o.AutoIncrement(au);
			}
			
			public virtual void Save(FameStreaming o, bool autoinc=true)
			{
				if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
				if (autoinc) AutoIncrement(o);
				data[o.id] = o;
				// Drops the cached list so the next Fill rebuilds it with this row included.
				dataList = null;
			}
			
			public virtual bool Delete(FameStreaming o)
			{
				if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
				if (data.ContainsKey(o.id))
				{
					data.Remove(o.id);
					dataList = null;
					return true;
				}
				return false;
			}
			
			public FameStreaming GetByID(int _pk)
			{
				FameStreaming user = null;
				data.TryGetValue(_pk, out user);
				return user;
			}
			public List<FameStreaming> Fill()
			{
				// Built only when null, and the same list object is returned until a change resets
				// it, so editing the returned list alters what later queries see.
				if (dataList == null) dataList = data.Values.ToList<FameStreaming>();
				return dataList;
			}
			
			public delegate void UpdateFunction(FameStreaming obj);
			public List<int> GetIdsList(Predicate<FameStreaming> pred)
			{
				List<int> auxList = new List<int>();
				Fill();
				List<FameStreaming> lista = null;
				if (pred == null) lista = dataList;
				else lista = dataList.FindAll(pred);
				foreach(FameStreaming o in lista) auxList.Add(o.id);
				return auxList;
			}
			public FameStreaming GetData(Predicate<FameStreaming> pred, Comparison<FameStreaming> comp = null, bool isShuffle = false)
			{
				var list = FillData(pred, comp, 1, isShuffle);
				if (list.Count > 0) return list[0];
				return null;
			}
			public List<FameStreaming> FillData(Predicate<FameStreaming> pred, Comparison<FameStreaming> comp = null, int limit = -1, bool isShuffle = false)
			{
				List<FameStreaming> auxList = new List<FameStreaming>();
				if (pred != null) 
				{
					Fill();
					// With no sort or shuffle, the first match in list order is already the
					// answer, so FindAll is skipped.
					if (limit == 1 && isShuffle == false && comp == null)
					{
						var item = dataList.Find(pred);
						if (item != null) auxList.Add(item); // ya esta limitado
					}
					else auxList.AddRange(dataList.FindAll(pred));
				}
				else auxList.AddRange(Fill());
				// Shuffle takes precedence: when both isShuffle and comp are given, comp is
				// ignored.
				if (isShuffle) auxList.Shuffle<FameStreaming>();
				else if (comp != null) auxList.Sort(comp); // limitar
				// Trimming comes after ordering, so limit keeps the first rows of the sorted list;
				// a limit of zero or less keeps them all. Example: five matches with limit 2 leave
				// items 0 and 1.
				if (limit > 0 && limit < auxList.Count) auxList.RemoveRange(limit, auxList.Count-limit);
				return auxList;
			}
			public void UpdateData(UpdateFunction _updateFunc, Predicate<FameStreaming> pred)
			{
				Fill();
				List<FameStreaming> lista = null;
				if (pred == null) lista = dataList;
				else lista = dataList.FindAll(pred);
				if (_updateFunc != null)
				{
					foreach(FameStreaming o in lista) _updateFunc(o);
				}
			}
			public void DeleteData(Predicate<FameStreaming> pred)
			{
				Fill();
				List<FameStreaming> lista = null;
				if (pred == null) lista = dataList;
				else lista = dataList.FindAll(pred);
				// Each match goes through Delete, so while isReadOnly is set the first match
				// throws and nothing after it is removed.
				foreach(FameStreaming o in lista) Delete(o);
			}
		
			public FameStreaming GetByScore(float _score)
			{
				// Exact float equality; the first match in dictionary enumeration order wins.
				foreach(var pair in data) if (pair.Value.score == _score) return pair.Value;
				return null;
			}
			public FameStreaming GetByScore_Name(string _score_name)
			{
				foreach(var pair in data) if (pair.Value.score_name == _score_name) return pair.Value;
				return null;
			}
			public FameStreaming GetByXp(int _xp)
			{
				foreach(var pair in data) if (pair.Value.xp == _xp) return pair.Value;
				return null;
			}
			public FameStreaming GetLastByScore(float _score)
			{
				FameStreaming unit = null;
				// There is no early exit: each match overwrites unit, so the last one in
				// enumeration order is returned.
				foreach(var pair in data) if (pair.Value.score == _score) unit = pair.Value;
				return unit;
			}
			public FameStreaming GetLastByScore_Name(string _score_name)
			{
				FameStreaming unit = null;
				foreach(var pair in data) if (pair.Value.score_name == _score_name) unit = pair.Value;
				return unit;
			}
			public FameStreaming GetLastByXp(int _xp)
			{
				FameStreaming unit = null;
				foreach(var pair in data) if (pair.Value.xp == _xp) unit = pair.Value;
				return unit;
			}
			public List<FameStreaming> FillByScore(float _score)
			{
				List<FameStreaming> list = new List<FameStreaming>();
				foreach(var pair in data) if (pair.Value.score == _score) list.Add(pair.Value);
				return list;
			}
			public List<FameStreaming> FillByScore_Name(string _score_name)
			{
				List<FameStreaming> list = new List<FameStreaming>();
				foreach(var pair in data) if (pair.Value.score_name == _score_name) list.Add(pair.Value);
				return list;
			}
			public List<FameStreaming> FillByXp(int _xp)
			{
				List<FameStreaming> list = new List<FameStreaming>();
				foreach(var pair in data) if (pair.Value.xp == _xp) list.Add(pair.Value);
				return list;
			}
		
			public FameStreaming GetFameStreaming(int score)
			{
				// Keeps rows whose score is at or below the argument and sorts them by score
				// descending, so the first is the highest threshold reached. Example: rows scored
				// 0, 100 and 500 with score 250 give the 100 row; a score below every row gives
				// null.
				return GetData(fs => fs.score <= score, (fa, fb) => fb.score.CompareTo(fa.score));
			}
		}
}
