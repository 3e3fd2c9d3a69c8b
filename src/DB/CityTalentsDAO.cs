/*
 * Keeps the rows that place talents in city scenes on given weekdays, in an id-keyed dictionary,
 * with query, edit and delete calls over them. AddParseData turns each tab-separated line into a
 * CityTalents row and raises au to the highest id seen. This lets Save number new rows after the
 * loaded ones. A cached list built by Fill serves the predicate queries. Every Save, Delete and
 * Clean drops that cache. This table is writable, so Save and Delete change the dictionary instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DB
{
	public class CityTalentsDAO : DAOTable<CityTalents>
	{
		private DAO db;
		private Dictionary<int, CityTalents> data;
		
		public CityTalentsDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int, CityTalents>();
			dataList = null;
			Init ();
		}
		
		protected override void Init()
		{
			tableName = "CityTalents";
			// Writable, so Save and Delete pass their isReadOnly checks and edit the dictionary.
			isReadOnly = false;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			return new CityTalents().FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			CityTalents tmp = new CityTalents();
			if(!tmp.ParseData(lineData, translator, numberOfFields))
			{
				return;
			}
			// A line ParseData rejects is skipped. When two lines share an id, the last one
			// wins.
			data[tmp.id] = tmp;
			if(tmp.id > au)
			{
				au = tmp.id;
			}
		}

		public override List<CityTalents> GetListData()
		{
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			return new CityTalents().GetColumnNames();
		}
		
		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad()
		{
		}

		private void AutoIncrement(CityTalents o)
		{
			// The row decides the numbering. Example: au 7 and id 0 gives the row id 8 and au 8. A
			// row already holding id 10 keeps it and moves au to 11.
			au = o.AutoIncrement(au);
		}

		public virtual void Save(CityTalents o, bool autoinc = true)
		{
			// This check never throws here because Init clears isReadOnly.
			if(isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if(autoinc)
			{
				AutoIncrement(o);
			}
			// By this point the row usually has an id from AutoIncrement. A stored row with the
			// same id is replaced.
			data[o.id] = o;
			dataList = null;
		}

		public virtual bool Delete(CityTalents o)
		{
			if(isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			// Matching is by id only, so any object carrying the same id removes the stored row.
			if(data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		public CityTalents GetByID(int _pk)
		{
			CityTalents res = null;
			data.TryGetValue(_pk, out res);
			return res;
		}

		public List<CityTalents> Fill()
		{
			// The cache stays valid until Save, Delete or Clean sets dataList to null. The
			// returned list is shared, not copied.
			if(dataList == null)
			{
				dataList = data.Values.ToList();
			}
			return dataList;
		}

		public List<int> GetIdsList(Predicate<CityTalents> pred)
		{
			var res = new List<int>();
			Fill();

			List<CityTalents> tmp = null;
			if(pred == null) tmp = dataList;
			else tmp = dataList.FindAll(pred);

			foreach(var it in tmp)
			{
				res.Add(it.id);
			}
			return res;
		}
		
		public CityTalents GetData(Predicate<CityTalents> pred, Comparison<CityTalents> comp = null, bool isShuffle = false)
		{
			var tmp = FillData(pred, comp, 1, isShuffle);
			if(tmp.Count > 0) return tmp[0];
			return null;
		}
		
		public List<CityTalents> FillData(Predicate<CityTalents> pred, Comparison<CityTalents> comp = null, int limit = -1, bool isShuffle = false)
		{
			var res = new List<CityTalents>();
			
			if(pred != null)
			{
				Fill();
				// A single unordered, unshuffled request takes the cheaper Find path and stops at
				// the first match.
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
			
			// When both isShuffle and comp are given, the list is shuffled and comp is ignored.
			if(isShuffle)
			{
				res.Shuffle();
			}
			else if(comp != null)
			{
				res.Sort(comp);
			}
			
			// Trimming happens only for positive limits. For example, limit 2 on 5 matches removes
			// the last 3 rows after the sort or shuffle.
			if(limit > 0 && limit < res.Count)
			{
				res.RemoveRange(limit, res.Count - limit);
			}
			
			return res;
		}

		public delegate void UpdateFunction(CityTalents obj);
		
		/// <summary>
		/// Edits the matching rows in place. Since the dictionary still holds the same objects, the
		/// cache is not reset. A null predicate applies the callback to every row.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<CityTalents> pred)
		{
			Fill();

			List<CityTalents> tmp = null;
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

		public void DeleteData(Predicate<CityTalents> pred)
		{
			Fill();

			List<CityTalents> tmp = null;
			if(pred == null) tmp = dataList;
			else tmp = dataList.FindAll(pred);

			// Delete only changes the dictionary and nulls the dataList field, so the list being
			// walked stays intact. A null predicate removes every row.
			foreach(var it in tmp)
			{
				Delete(it);
			}
		}		
		
		
		//GENERATE_FUNCTION

		//GENERATE_FUNCTION_GET_BY
		public CityTalents GetByTalent_Id(YoutuberID _talent_id)
		{
			// Returns the first matching row in the dictionary's enumeration order, or null when
			// none match.
			foreach(var it in data)
			{
				if(it.Value.talent_id == _talent_id)
				{
					return it.Value;
				}
			}
			return null;
		}

		public CityTalents GetByScene(SceneType _scene)
		{
			foreach(var it in data)
			{
				if(it.Value.scene == _scene)
				{
					return it.Value;
				}
			}
			return null;
		}

		public CityTalents GetByDay(EDayOfWeek _day)
		{
			foreach(var it in data)
			{
				if(it.Value.day == _day)
				{
					return it.Value;
				}
			}
			return null;
		}

		public CityTalents GetByCysania_Index(int _cysania_index)
		{
			foreach(var it in data)
			{
				if(it.Value.cysania_index == _cysania_index)
				{
					return it.Value;
				}
			}
			return null;
		}


		/// <summary>
		/// Scans every row and keeps the last match in enumeration order.
		/// </summary>
		public CityTalents GetLastByTalent_Id(YoutuberID _talent_id)
		{
			CityTalents ret = null;
			foreach(var it in data)
			{
				if(it.Value.talent_id == _talent_id)
				{
					ret = it.Value;
				}
			}
			return ret;
		}

		public CityTalents GetLastByScene(SceneType _scene)
		{
			CityTalents ret = null;
			foreach(var it in data)
			{
				if(it.Value.scene == _scene)
				{
					ret = it.Value;
				}
			}
			return ret;
		}

		public CityTalents GetLastByDay(EDayOfWeek _day)
		{
			CityTalents ret = null;
			foreach(var it in data)
			{
				if(it.Value.day == _day)
				{
					ret = it.Value;
				}
			}
			return ret;
		}

		public CityTalents GetLastByCysania_Index(int _cysania_index)
		{
			CityTalents ret = null;
			foreach(var it in data)
			{
				if(it.Value.cysania_index == _cysania_index)
				{
					ret = it.Value;
				}
			}
			return ret;
		}


		/// <summary>
		/// Collects every matching row into a new list, which is empty when none match.
		/// </summary>
		public List<CityTalents> FillByTalent_Id(YoutuberID _talent_id)
		{
			var ret = new List<CityTalents>();
			foreach(var it in data)
			{
				if(it.Value.talent_id == _talent_id)
				{
					ret.Add(it.Value);
				}
			}
			return ret;
		}

		public List<CityTalents> FillByScene(SceneType _scene)
		{
			var ret = new List<CityTalents>();
			foreach(var it in data)
			{
				if(it.Value.scene == _scene)
				{
					ret.Add(it.Value);
				}
			}
			return ret;
		}

		public List<CityTalents> FillByDay(EDayOfWeek _day)
		{
			var ret = new List<CityTalents>();
			foreach(var it in data)
			{
				if(it.Value.day == _day)
				{
					ret.Add(it.Value);
				}
			}
			return ret;
		}

		public List<CityTalents> FillByCysania_Index(int _cysania_index)
		{
			var ret = new List<CityTalents>();
			foreach(var it in data)
			{
				if(it.Value.cysania_index == _cysania_index)
				{
					ret.Add(it.Value);
				}
			}
			return ret;
		}


	}
}
