/*
 * Holds the starting-channel settings rows in memory, keyed by id, and answers queries over them.
 * Rows arrive one tab-separated line at a time through AddParseData, which also raises au to the
 * highest id seen. Header handling goes to a fresh ChannelGeneration object. The predicate queries
 * read a cached list that Fill builds from the dictionary. Save, Delete and Clean drop that cache
 * by setting it to null. The table is marked read-only, so Save and Delete, and therefore
 * DeleteData, throw instead of changing rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DB
{
	public class ChannelGenerationDAO : DAOTable<ChannelGeneration>
	{
		private DAO db;
		private Dictionary<int, ChannelGeneration> data;
		
		public ChannelGenerationDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int, ChannelGeneration>();
			dataList = null;
			Init ();
		}
		
		protected override void Init()
		{
			tableName = "ChannelGeneration";
			// Setting this makes Save, Delete and DeleteData throw ArgumentException, so rows only
			// come in through AddParseData.
			isReadOnly = true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			return new ChannelGeneration().FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			ChannelGeneration tmp = new ChannelGeneration();
			if (!tmp.ParseData(lineData, translator, numberOfFields)) return;
			// A later line whose id is already loaded replaces the earlier row. A line ParseData
			// rejects is skipped. au keeps the largest id seen so AutoIncrement can number new
			// rows above the loaded ones.
			data[tmp.id] = tmp;
			if(tmp.id > au)
			{
				au = tmp.id;
			}
		}

		public override List<ChannelGeneration> GetListData()
		{
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			return new ChannelGeneration().GetColumnNames();
		}
		
		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad()
		{
		}

		private void AutoIncrement(ChannelGeneration o)
		{
			au = o.AutoIncrement(au);
		}

		public virtual void Save(ChannelGeneration o, bool autoinc = true)
		{
			if(isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if(autoinc)
			{
				AutoIncrement(o);
			}
			// With autoinc false the row is stored under the id it already has and replaces any
			// row with that id.
			data[o.id] = o;
			dataList = null;
		}

		public virtual bool Delete(ChannelGeneration o)
		{
			if(isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if(data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		public ChannelGeneration GetByID(int _pk)
		{
			ChannelGeneration res = null;
			data.TryGetValue(_pk, out res);
			return res;
		}

		public List<ChannelGeneration> Fill()
		{
			// The list is rebuilt only after Save, Delete or Clean has set dataList to null. It
			// returns the cached list itself, not a copy, so every caller shares it.
			if(dataList == null)
			{
				dataList = data.Values.ToList();
			}
			return dataList;
		}

		public List<int> GetIdsList(Predicate<ChannelGeneration> pred)
		{
			var res = new List<int>();
			Fill();

			List<ChannelGeneration> tmp = null;
			if(pred == null) tmp = dataList;
			else tmp = dataList.FindAll(pred);

			foreach(var it in tmp)
			{
				res.Add(it.id);
			}
			return res;
		}
		
		public ChannelGeneration GetData(Predicate<ChannelGeneration> pred, Comparison<ChannelGeneration> comp = null, bool isShuffle = false)
		{
			var tmp = FillData(pred, comp, 1, isShuffle);
			if(tmp.Count > 0) return tmp[0];
			return null;
		}
		
		public List<ChannelGeneration> FillData(Predicate<ChannelGeneration> pred, Comparison<ChannelGeneration> comp = null, int limit = -1, bool isShuffle = false)
		{
			var res = new List<ChannelGeneration>();
			
			if(pred != null)
			{
				Fill();
				// When one row is wanted with no shuffle or ordering, Find stops at the first
				// match instead of collecting them all.
				if(limit == 1 && false == isShuffle && comp == null)
				{
					var tmp = dataList.Find(pred);
					if(tmp!= null) res.Add(tmp);
					
				}
				else
				{
					// The matches are copied into res, so the later shuffle or sort never reorders
					// the shared cache.
					res.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				res.AddRange(Fill());
			}
			
			// isShuffle takes precedence over comp: when both are given, the comparison is not
			// applied.
			if(isShuffle)
			{
				res.Shuffle();
			}
			else if(comp != null)
			{
				res.Sort(comp);
			}
			
			// Only positive limits trim the list. With a limit of 1, the Find path already returns
			// at most one row, and the other paths are trimmed here to one row. Example: 10
			// matches with limit 3 removes 7 rows starting at index 3.
			if(limit > 0 && limit < res.Count)
			{
				res.RemoveRange(limit, res.Count - limit);
			}
			
			return res;
		}

		public delegate void UpdateFunction(ChannelGeneration obj);
		
		/// <summary>
		/// Runs the callback on each matching row in place, and a null predicate selects every row.
		/// The dictionary itself is not changed, so dataList is not reset.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<ChannelGeneration> pred)
		{
			Fill();

			List<ChannelGeneration> tmp = null;
			if(pred == null) tmp = dataList;
			else tmp = dataList.FindAll(pred);

			if(_updateFunc != null)
			{
				foreach(var it in tmp)
				{
					_updateFunc(it);
				}
			}
		}

		public void DeleteData(Predicate<ChannelGeneration> pred)
		{
			Fill();

			List<ChannelGeneration> tmp = null;
			if(pred == null) tmp = dataList;
			else tmp = dataList.FindAll(pred);

			// The loop walks tmp, which is either FindAll's separate list or the cache object.
			// Delete only edits the dictionary and nulls the dataList field, so the list being
			// walked is not modified under the loop.
			foreach(var it in tmp)
			{
				Delete(it);
			}
		}		
		
		
		//GENERATE_FUNCTION

		//GENERATE_FUNCTION_GET_BY
		public ChannelGeneration GetByMax_Init_Subs(int _max_init_subs)
		{
			// Returns the first match in the dictionary's enumeration order, or null. The
			// GetLastBy versions scan every row and keep the last match. The FillBy versions
			// collect every match.
			foreach(var it in data)
			{
				if(it.Value.max_init_subs == _max_init_subs)
				{
					return it.Value;
				}
			}
			return null;
		}

		public ChannelGeneration GetByNum_Youtubers(int _num_youtubers)
		{
			foreach(var it in data)
			{
				if(it.Value.num_youtubers == _num_youtubers)
				{
					return it.Value;
				}
			}
			return null;
		}


		public ChannelGeneration GetLastByMax_Init_Subs(int _max_init_subs)
		{
			ChannelGeneration ret = null;
			foreach(var it in data)
			{
				if(it.Value.max_init_subs == _max_init_subs)
				{
					ret = it.Value;
				}
			}
			return ret;
		}

		public ChannelGeneration GetLastByNum_Youtubers(int _num_youtubers)
		{
			ChannelGeneration ret = null;
			foreach(var it in data)
			{
				if(it.Value.num_youtubers == _num_youtubers)
				{
					ret = it.Value;
				}
			}
			return ret;
		}


		public List<ChannelGeneration> FillByMax_Init_Subs(int _max_init_subs)
		{
			var ret = new List<ChannelGeneration>();
			foreach(var it in data)
			{
				if(it.Value.max_init_subs == _max_init_subs)
				{
					ret.Add(it.Value);
				}
			}
			return ret;
		}

		public List<ChannelGeneration> FillByNum_Youtubers(int _num_youtubers)
		{
			var ret = new List<ChannelGeneration>();
			foreach(var it in data)
			{
				if(it.Value.num_youtubers == _num_youtubers)
				{
					ret.Add(it.Value);
				}
			}
			return ret;
		}


	}
}
