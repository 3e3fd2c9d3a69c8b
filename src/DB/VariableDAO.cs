using System.Collections.Generic;
using System.Linq;
using System;

namespace DB
{
	/// <summary>
	/// Data for table Variable
	/// </summary>
	public class VariableDAO : DAOTable<Variable>
	{
		/// <summary>
		/// Reference to DB
		/// </summary>
		private DAO db;
		/// <summary>
		/// Dictionay of data with pk key
		/// </summary>
		private Dictionary<string, Variable> data;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_db"></param>
		public VariableDAO(DAO _db) : base()
		{
			db = _db;
			data = new Dictionary<string, Variable>();
			dataList = null;
			Init();
		}
		
		/// <summary>
		/// Init Variable values
		/// </summary>
		protected override void Init()
		{
			tableName = "Variable";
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
			Variable o = new Variable();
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
			Variable  o = new Variable();
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			data[o.id] = o;
		}
			
		/// <summary>
		/// Get data list
		/// </summary>
		/// <returns></returns>
		public override List<Variable> GetListData()
		{
			return data.Values.ToList();
		}

		/// <summary>
		/// Get column names format
		/// </summary>
		/// <returns></returns>
		public override string GetColumnNamesFormat()
		{
			Variable o = new Variable();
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
		private void AutoIncrement(Variable o)
		{
		}
		/// <summary>
		/// Save
		/// </summary>
		/// <param name="o"></param>
		/// <param name="autoinc"></param>
		public virtual void Save(Variable o, bool autoinc = true)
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
		public virtual bool Delete(Variable o)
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
		public Variable GetByID(string _pk)
		{
			Variable o = null;
			data.TryGetValue(_pk, out o);
			
			return o;
		}
		
		/// <summary>
		/// Fill Data List
		/// </summary>
		public List<Variable> Fill()
		{
			if(dataList == null)
			{
				dataList = data.Values.ToList();
			}
			return dataList;
		}
		
		/// <summary>
		/// Fill Data List with ids of Variable
		/// </summary>
		public List<string> GetIdsList(Predicate<Variable> pred)
		{
			List<string> list = new List<string>();

			Fill();
			
			List<Variable> template = null;
			
			if(pred == null)
			{
				template = dataList;
			}
			else
			{
				template = dataList.FindAll(pred);
			}
				
			foreach(Variable o in template)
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
		public Variable GetData(Predicate<Variable> pred, Comparison<Variable> comp = null, bool isShuffle = false)
		{
			List<Variable> list = FillData(pred, comp, 1, isShuffle);
			if(list.Count > 0)
				return list[0];
			return null;
		}
		
		/// <summary>
		/// Fill Data List
		/// </summary>
		public List<Variable> FillData(Predicate<Variable> pred, Comparison<Variable> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<Variable> resultList = new List<Variable>();
			if(pred != null)
			{   
				Fill();
				
				
				if (limit == 1 && !isShuffle && comp == null)
				{
					Variable o = dataList.Find(pred);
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
		public void UpdateData(UpdateFunction _updateFunc, Predicate<Variable> pred)
		{
			Fill();
			
			List<Variable> template = null;
			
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
				foreach(Variable o in template)
				{
					_updateFunc(o);
				}
			}
		}
		
		public delegate void UpdateFunction(Variable obj);
		
		/// <summary>
		/// Delete  with filter predicate
		/// </summary>
		public void DeleteData(Predicate<Variable> pred)
		{
			Fill();
			
			List<Variable> template = null;
			
			if(pred == null)
			{
				template = dataList;
			}
			else
			{
				template = dataList.FindAll(pred);
			}
			
			foreach(Variable o in template)
			{
				Delete(o);
			}
		}

		#endregion
			
		#region NORMAL FIELDS FILTERS

		/// <summary>
		/// Get first ocurrence of _value field
		/// </summary>
		/// <param name="_value"></param>
		/// <returns></returns>
		public Variable GetByValue(int _value)
		{
			foreach (KeyValuePair<string, Variable> iterator in data )
			{
				if (iterator.Value.value == _value)
				{
					return iterator.Value;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Get last occurrence of _value field
		/// </summary>
		/// <param name="_value"></param>
		/// <returns></returns>
		public Variable GetLastByValue(int _value)
		{
			Variable result = null;
			foreach (KeyValuePair<string, Variable> iterator in data )
			{
				if (iterator.Value.value == _value)
				{
					result = iterator.Value;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Fill a list with the value
		/// </summary>
		/// <param name="_value"></param>
		/// <returns></returns>
		public List<Variable> FillByValue(int _value)
		{
			List<Variable> list = new List<Variable>();
			foreach (KeyValuePair<string, Variable> iterator in data )
			{
				if (iterator.Value.value == _value)
				{
					list.Add(iterator.Value);
				}
			}
			return list;
		}

		#endregion

		public void SetVariable(string id, int _value) 
		{
			Variable obj = GetByID(id);
			
			if(obj != null)
			{
				obj.value = _value;
			}
			else
			{
				obj = new Variable();
				
				obj.id = id;
				obj.value = _value;
				
				Save(obj);
			}
			
			ModifiedVariableEventData data = new ModifiedVariableEventData();
			data.key = id;
			data.value = _value;
			
			ManagerSingleton<DataManager>.get.modifiedVariableEvent._modifiedVariableData = data;
			ManagerSingleton<DataManager>.get.modifiedVariableEvent.Broadcast();
				
		}
		
		public int GetVariable(string id, int default_value = 0)
		{
			if(string.IsNullOrEmpty(id) || string.IsNullOrWhiteSpace(id))
			{
				return default_value;
			}
				
			Variable variable = GetByID(id);
			if (variable == null)
			{
				SetVariable(id, default_value);
				return default_value;
			}
			
			return variable.value;
		}
		
	}

}
