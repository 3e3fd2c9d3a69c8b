/*
 * Holds the clickbait effect rows, each with a text key, an engagement action and an int bonus,
 * keyed by id. Loading goes through AddParseData, one tab-separated line per call, which also
 * raises au to the highest id. The predicate queries share a list cached by Fill. Save, Delete and
 * Clean invalidate that cache. The table is marked read-only, so only loading fills it, and Save,
 * Delete and DeleteData throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DB
{
	public class ClickbaitEffectsDAO : DAOTable<ClickbaitEffects>
	{
		private DAO db;
		private Dictionary<int, ClickbaitEffects> data;
		
		public ClickbaitEffectsDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int, ClickbaitEffects>();
			dataList = null;
			Init ();
		}
		
		protected override void Init()
		{
			tableName = "ClickbaitEffects";
			// Read-only: any Save or Delete call throws ArgumentException.
			isReadOnly = true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			return new ClickbaitEffects().FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			ClickbaitEffects tmp = new ClickbaitEffects();
			if (!tmp.ParseData(lineData, translator, numberOfFields)) return;
			// A line ParseData rejects is skipped. Duplicate ids keep the last line read.
			data[tmp.id] = tmp;
			if(tmp.id > au)
			{
				au = tmp.id;
			}
		}

		public override List<ClickbaitEffects> GetListData()
		{
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			return new ClickbaitEffects().GetColumnNames();
		}
		
		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad()
		{
		}

		private void AutoIncrement(ClickbaitEffects o)
		{
			// Example: au 4 and id 0 gives the row id 5. A row with id 9 keeps it and moves au to
			// 10.
			au = o.AutoIncrement(au);
		}

		public virtual void Save(ClickbaitEffects o, bool autoinc = true)
		{
			if(isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if(autoinc)
			{
				AutoIncrement(o);
			}
			// Only reached for writable tables. A row with the same id replaces the stored one.
			data[o.id] = o;
			dataList = null;
		}

		public virtual bool Delete(ClickbaitEffects o)
		{
			if(isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			// Lookup is by id alone, not by object identity.
			if(data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		public ClickbaitEffects GetByID(int _pk)
		{
			ClickbaitEffects res = null;
			data.TryGetValue(_pk, out res);
			return res;
		}

		public List<ClickbaitEffects> Fill()
		{
			// Built once and reused until dataList is set to null. Callers receive the shared
			// list, not a copy.
			if(dataList == null)
			{
				dataList = data.Values.ToList();
			}
			return dataList;
		}

		public List<int> GetIdsList(Predicate<ClickbaitEffects> pred)
		{
			var res = new List<int>();
			Fill();

			List<ClickbaitEffects> tmp = null;
			if(pred == null) tmp = dataList;
			else tmp = dataList.FindAll(pred);

			foreach(var it in tmp)
			{
				res.Add(it.id);
			}
			return res;
		}
		
		public ClickbaitEffects GetData(Predicate<ClickbaitEffects> pred, Comparison<ClickbaitEffects> comp = null, bool isShuffle = false)
		{
			var tmp = FillData(pred, comp, 1, isShuffle);
			if(tmp.Count > 0) return tmp[0];
			return null;
		}
		
		public List<ClickbaitEffects> FillData(Predicate<ClickbaitEffects> pred, Comparison<ClickbaitEffects> comp = null, int limit = -1, bool isShuffle = false)
		{
			var res = new List<ClickbaitEffects>();
			
			if(pred != null)
			{
				Fill();
				// A single request with no shuffle or comparison uses Find and stops at the first
				// match.
				if(limit == 1 && false == isShuffle && comp == null)
				{
					var tmp = dataList.Find(pred);
					if(tmp!= null) res.Add(tmp);
					
				}
				else
				{
					res.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				res.AddRange(Fill());
			}
			
			// isShuffle takes precedence, so a comparison given together with it is not applied.
			if(isShuffle)
			{
				res.Shuffle();
			}
			else if(comp != null)
			{
				res.Sort(comp);
			}
			
			// Only positive limits trim the list. Example: limit 4 with 6 matches removes the final
			// 2 rows.
			if(limit > 0 && limit < res.Count)
			{
				res.RemoveRange(limit, res.Count - limit);
			}
			
			return res;
		}

		public delegate void UpdateFunction(ClickbaitEffects obj);
		
		/// <summary>
		/// Applies the callback to each matching row in place, or to every row when pred is null,
		/// without resetting the cache.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<ClickbaitEffects> pred)
		{
			Fill();

			List<ClickbaitEffects> tmp = null;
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

		public void DeleteData(Predicate<ClickbaitEffects> pred)
		{
			Fill();

			List<ClickbaitEffects> tmp = null;
			if(pred == null) tmp = dataList;
			else tmp = dataList.FindAll(pred);

			foreach(var it in tmp)
			{
				// Each call throws here while the table is read-only, so only an empty match set
				// completes.
				Delete(it);
			}
		}		
		
		
		//GENERATE_FUNCTION

		//GENERATE_FUNCTION_GET_BY
		public ClickbaitEffects GetByKey(string _key)
		{
			// Uses string ==, so the match is exact and case-sensitive. A null _key finds a row
			// whose key is null.
			foreach(var it in data)
			{
				if(it.Value.key == _key)
				{
					return it.Value;
				}
			}
			return null;
		}

		public ClickbaitEffects GetBySubs_Engagement(EngagementAction _subs_engagement)
		{
			foreach(var it in data)
			{
				if(it.Value.subs_engagement == _subs_engagement)
				{
					return it.Value;
				}
			}
			return null;
		}

		public ClickbaitEffects GetByViews_Bonus(int _views_bonus)
		{
			foreach(var it in data)
			{
				if(it.Value.views_bonus == _views_bonus)
				{
					return it.Value;
				}
			}
			return null;
		}


		/// <summary>
		/// Walks every row and keeps the last match in the dictionary's enumeration order, or null.
		/// </summary>
		public ClickbaitEffects GetLastByKey(string _key)
		{
			ClickbaitEffects ret = null;
			foreach(var it in data)
			{
				if(it.Value.key == _key)
				{
					ret = it.Value;
				}
			}
			return ret;
		}

		public ClickbaitEffects GetLastBySubs_Engagement(EngagementAction _subs_engagement)
		{
			ClickbaitEffects ret = null;
			foreach(var it in data)
			{
				if(it.Value.subs_engagement == _subs_engagement)
				{
					ret = it.Value;
				}
			}
			return ret;
		}

		public ClickbaitEffects GetLastByViews_Bonus(int _views_bonus)
		{
			ClickbaitEffects ret = null;
			foreach(var it in data)
			{
				if(it.Value.views_bonus == _views_bonus)
				{
					ret = it.Value;
				}
			}
			return ret;
		}


		/// <summary>
		/// Gathers every row whose key equals _key into a new list.
		/// </summary>
		public List<ClickbaitEffects> FillByKey(string _key)
		{
			var ret = new List<ClickbaitEffects>();
			foreach(var it in data)
			{
				if(it.Value.key == _key)
				{
					ret.Add(it.Value);
				}
			}
			return ret;
		}

		public List<ClickbaitEffects> FillBySubs_Engagement(EngagementAction _subs_engagement)
		{
			var ret = new List<ClickbaitEffects>();
			foreach(var it in data)
			{
				if(it.Value.subs_engagement == _subs_engagement)
				{
					ret.Add(it.Value);
				}
			}
			return ret;
		}

		public List<ClickbaitEffects> FillByViews_Bonus(int _views_bonus)
		{
			var ret = new List<ClickbaitEffects>();
			foreach(var it in data)
			{
				if(it.Value.views_bonus == _views_bonus)
				{
					ret.Add(it.Value);
				}
			}
			return ret;
		}


	}
}
