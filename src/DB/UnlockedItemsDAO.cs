using System.Collections.Generic;
using System.Linq;
using System;

namespace DB
{
	/// <summary>
	/// Data for table UnlockedItems
	/// </summary>
	public class UnlockedItemsDAO : DAOTable<UnlockedItems>
	{
		/// <summary>
		/// Reference to DB
		/// </summary>
		private DAO db;
		/// <summary>
		/// Dictionay of data with pk key
		/// </summary>
		private Dictionary<int, UnlockedItems> data;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_db"></param>
		public UnlockedItemsDAO(DAO _db) : base()
		{
			db = _db;
			data = new Dictionary<int, UnlockedItems>();
			dataList = null;
			Init();
		}
		
		/// <summary>
		/// Init UnlockedItems values
		/// </summary>
		protected override void Init()
		{
			tableName = "UnlockedItems";
			isReadOnly = false;

		}

		/// <summary>
		/// Fill transloator
		/// </summary>
		/// <param name="campos"></param>
		/// <param name="translator"></param>
		/// <returns></returns>
		public override int FillTranslator(string campos, int[] translator)
		{
			UnlockedItems o = new UnlockedItems();
			return o.FillTranslator(campos, translator);
		}

		/// <summary>
		/// Add parse data
		/// </summary>
		/// <param name="lineData"></param>
		/// <param name="translator"></param>
		/// <param name="numberOfFields"></param>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			UnlockedItems  o = new UnlockedItems();
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			data[o.id] = o;
			if (o.id > au)
				au = o.id;
		}
			
		/// <summary>
		/// Get data list
		/// </summary>
		/// <returns></returns>
		public override List<UnlockedItems> GetListData()
		{
			return data.Values.ToList();
		}

		/// <summary>
		/// Get column names format
		/// </summary>
		/// <returns></returns>
		public override string GetColumnNamesFormat()
		{
			UnlockedItems o = new UnlockedItems();
			return o.GetColumnNames();
		}
		
		/// <summary>
		/// Clean data
		/// </summary>
		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}
		
		/// <summary>
		/// After load all DB data
		/// </summary>
		public override void FinishLoad()
		{
			//Nothing to do by default
		}
		
		/// <summary>
		/// AUtoincreremt
		/// </summary>
		/// <param name="o"></param>
		private void AutoIncrement(UnlockedItems o)
		{
			au = o.AutoIncrement(au);
		}
		/// <summary>
		/// Save
		/// </summary>
		/// <param name="o"></param>
		/// <param name="autoinc"></param>
		public virtual void Save(UnlockedItems o, bool autoinc = true)
		{
			if(isReadOnly)
			{
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			
			if (autoinc)
				AutoIncrement(o);
			
			data[o.id] = o;
			
			dataList = null;
			
		}
		
		/// <summary>
		/// Delete
		/// </summary>
		/// <param name="o"></param>
		/// <returns></returns>
		public virtual bool Delete(UnlockedItems o)
		{
			if(isReadOnly)
			{
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			
			if(data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}
		
		
		#region GET
		
		/// <summary>
		/// Get by ID
		/// </summary>
		public UnlockedItems GetByID(int _pk)
		{
			UnlockedItems o = null;
			data.TryGetValue(_pk, out o);
			
			return o;
		}
		
		/// <summary>
		/// Fill Data List
		/// </summary>
		public List<UnlockedItems> Fill()
		{
			if(dataList == null)
			{
				dataList = data.Values.ToList();
			}
			return dataList;
		}
		
		/// <summary>
		/// Fill Data List with ids of UnlockedItems
		/// </summary>
		public List<int> GetIdsList(Predicate<UnlockedItems> pred)
		{
			List<int> list = new List<int>();

			Fill();
			
			List<UnlockedItems> template = null;
			
			if(pred == null)
			{
				template = dataList;
			}
			else
			{
				template = dataList.FindAll(pred);
			}
				
			foreach(UnlockedItems o in template)
			{
				list.Add(o.id);
			}
			
			return list;
		}
		
		/// <summary>
		/// Fill data
		/// </summary>
		/// <param name="pred"></param>
		/// <param name="comp"></param>
		/// <returns></returns>
		public UnlockedItems GetData(Predicate<UnlockedItems> pred, Comparison<UnlockedItems> comp = null, bool isShuffle = false)
		{
			List<UnlockedItems> list = FillData(pred, comp, 1, isShuffle);
			if(list.Count > 0)
				return list[0];
			return null;
		}
		
		/// <summary>
		/// Fill Data List
		/// </summary>
		public List<UnlockedItems> FillData(Predicate<UnlockedItems> pred, Comparison<UnlockedItems> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<UnlockedItems> resultList = new List<UnlockedItems>();
			if(pred != null)
			{   
				Fill();
				
				
				if (limit == 1 && !isShuffle && comp == null)
				{
					UnlockedItems o = dataList.Find(pred);
					if (o != null)
						resultList.Add(o);
				}
				else
					resultList.AddRange(dataList.FindAll(pred));
			}
			else
			{
				resultList.AddRange(Fill());
			}

			if (isShuffle)
			{
				resultList.Shuffle();
			}
			else if (comp != null)
			{
				resultList.Sort(comp);
			}
			
			if (limit > 0 && limit < resultList.Count)
			{
				resultList.RemoveRange(limit, resultList.Count-limit);
			}

			return resultList;
		}
		
		/// <summary>
		/// Update with rule in filter by predicate
		/// </summary>
		/// <param name="_updateFunc"></param>
		/// <param name="pred"></param>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<UnlockedItems> pred)
		{
			Fill();
			
			List<UnlockedItems> template = null;
			
			if(pred == null)
			{
				template = dataList;
			}
			else
			{
				template = dataList.FindAll(pred);
			}
			
			if (_updateFunc != null)
			{
				foreach(UnlockedItems o in template)
				{
					_updateFunc(o);
				}
			}
		}
		
		public delegate void UpdateFunction(UnlockedItems obj);
		
		/// <summary>
		/// Delete  with filter predicate
		/// </summary>
		public void DeleteData(Predicate<UnlockedItems> pred)
		{
			Fill();
			
			List<UnlockedItems> template = null;
			
			if(pred == null)
			{
				template = dataList;
			}
			else
			{
				template = dataList.FindAll(pred);
			}
			
			foreach(UnlockedItems o in template)
			{
				Delete(o);
			}
		}

		#endregion
			
		#region NORMAL FIELDS FILTERS

		/// <summary>
		/// Get first ocurrence of _item_id field
		/// </summary>
		/// <param name="_item_id"></param>
		/// <returns></returns>
		public UnlockedItems GetByItem_Id(string _item_id)
		{
			foreach (KeyValuePair<int, UnlockedItems> iterator in data )
			{
				if (iterator.Value.item_id == _item_id)
				{
					return iterator.Value;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Get last occurrence of _item_id field
		/// </summary>
		/// <param name="_item_id"></param>
		/// <returns></returns>
		public UnlockedItems GetLastByItem_Id(string _item_id)
		{
			UnlockedItems result = null;
			foreach (KeyValuePair<int, UnlockedItems> iterator in data )
			{
				if (iterator.Value.item_id == _item_id)
				{
					result = iterator.Value;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Fill a list with the item_id
		/// </summary>
		/// <param name="_item_id"></param>
		/// <returns></returns>
		public List<UnlockedItems> FillByItem_Id(string _item_id)
		{
			List<UnlockedItems> list = new List<UnlockedItems>();
			foreach (KeyValuePair<int, UnlockedItems> iterator in data )
			{
				if (iterator.Value.item_id == _item_id)
				{
					list.Add(iterator.Value);
				}
			}
			return list;
		}

		#endregion

	}

}
