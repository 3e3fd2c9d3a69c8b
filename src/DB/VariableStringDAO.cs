using System.Collections.Generic;
using System.Linq;
using System;

namespace DB
{
	/// <summary>
	/// Data for table VariableString
	/// </summary>
	public class VariableStringDAO : DAOTable<VariableString>
	{
		/// <summary>
		/// Reference to DB
		/// </summary>
		private DAO db;
		/// <summary>
		/// Dictionay of data with pk key
		/// </summary>
		private Dictionary<string, VariableString> data;

		public const string currentInstallMobileAppVarName = "current_install_mobile_app";
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_db"></param>
		public VariableStringDAO(DAO _db) : base()
		{
			db = _db;
			data = new Dictionary<string, VariableString>();
			dataList = null;
			Init();
		}
		
		/// <summary>
		/// Init Variable values
		/// </summary>
		protected override void Init()
		{
			tableName = "VariableString";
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
			VariableString o = new VariableString();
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
			VariableString  o = new VariableString();
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			data[o.id] = o;
		}
			
		/// <summary>
		/// Get data list
		/// </summary>
		/// <returns></returns>
		public override List<VariableString> GetListData()
		{
			return data.Values.ToList();
		}

		/// <summary>
		/// Get column names format
		/// </summary>
		/// <returns></returns>
		public override string GetColumnNamesFormat()
		{
			VariableString o = new VariableString();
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
		private void AutoIncrement(VariableString o)
		{
		}
		/// <summary>
		/// Save
		/// </summary>
		/// <param name="o"></param>
		/// <param name="autoinc"></param>
		public virtual void Save(VariableString o, bool autoinc = true)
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
		public virtual bool Delete(VariableString o)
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
		public VariableString GetByID(string _pk)
		{
			VariableString o = null;
			data.TryGetValue(_pk, out o);
			
			return o;
		}
		
		/// <summary>
		/// Fill Data List
		/// </summary>
		public List<VariableString> Fill()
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
		public List<string> GetIdsList(Predicate<VariableString> pred)
		{
			List<string> list = new List<string>();

			Fill();
			
			List<VariableString> template = null;
			
			if(pred == null)
			{
				template = dataList;
			}
			else
			{
				template = dataList.FindAll(pred);
			}
				
			foreach(VariableString o in template)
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
		public VariableString GetData(Predicate<VariableString> pred, Comparison<VariableString> comp = null, bool isShuffle = false)
		{
			List<VariableString> list = FillData(pred, comp, 1, isShuffle);
			if(list.Count > 0)
				return list[0];
			return null;
		}
		
		/// <summary>
		/// Fill Data List
		/// </summary>
		public List<VariableString> FillData(Predicate<VariableString> pred, Comparison<VariableString> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<VariableString> resultList = new List<VariableString>();
			if(pred != null)
			{   
				Fill();
				
				
				if (limit == 1 && !isShuffle && comp == null)
				{
					VariableString o = dataList.Find(pred);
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
		public void UpdateData(UpdateFunction _updateFunc, Predicate<VariableString> pred)
		{
			Fill();
			
			List<VariableString> template = null;
			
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
				foreach(VariableString o in template)
				{
					_updateFunc(o);
				}
			}
		}
		
		public delegate void UpdateFunction(VariableString obj);
		
		/// <summary>
		/// Delete  with filter predicate
		/// </summary>
		public void DeleteData(Predicate<VariableString> pred)
		{
			Fill();
			
			List<VariableString> template = null;
			
			if(pred == null)
			{
				template = dataList;
			}
			else
			{
				template = dataList.FindAll(pred);
			}
			
			foreach(VariableString o in template)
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
		public VariableString GetByValue(string _value)
		{
			foreach (KeyValuePair<string, VariableString> iterator in data )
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
		public VariableString GetLastByValue(string _value)
		{
			VariableString result = null;
			foreach (KeyValuePair<string, VariableString> iterator in data )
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
		public List<VariableString> FillByValue(string _value)
		{
			List<VariableString> list = new List<VariableString>();
			foreach (KeyValuePair<string, VariableString> iterator in data )
			{
				if (iterator.Value.value == _value)
				{
					list.Add(iterator.Value);
				}
			}
			return list;
		}

		#endregion
		
		public void SetVariable(string id, string _value) 
		{
			VariableString variable = GetByID(id);
			
			if(variable != null)
			{
				if (id == currentInstallMobileAppVarName
					&& !string.IsNullOrEmpty(variable.value))
				{
				
					if (variable.value == "GameStateUIUTube")
					{
						db.Variable.SetVariable("intro_phone_app_newtube_installed",1);
					}
					else if (variable.value == "GameStateUIWorldmap")
					{
						db.Variable.SetVariable("intro_phone_app_map_installed",1);
					}
					else if (variable.value == "GameStateUIUSocial")
					{
						db.Variable.SetVariable("intro_phone_app_instalife_installed",1);
					}
					else if (variable.value == "GameStateUINetworkOrders")
					{
						db.Variable.SetVariable("intro_phone_app_delivery_installed",1);
					}
					else if (variable.value == "GameStateUIReactionsDeck")
					{
						db.Variable.SetVariable("intro_phone_app_album_installed",1);
					}
					else if (variable.value == "GameStateUIDroneMemory")
					{
						db.Variable.SetVariable("intro_phone_app_drone_installed",1);
					}
					else if (variable.value == "GameStateUIStreamingApp")
					{
						db.Variable.SetVariable("intro_phone_app_ulive_installed",1);
					}
					else if (variable.value == "GameStateUIOnlineStoreSelection")
					{
						db.Variable.SetVariable("intro_phone_app_amazingon_installed",1);
					}
					else if (variable.value == "GameStateUISkills")
					{
						db.Variable.SetVariable("intro_phone_app_skills_tree_installed",1);
					}
					else if (variable.value == "GameStateUIChallenges")
					{
						db.Variable.SetVariable("challenges_working",1);
					}
		        }
				
				variable.value = _value;
			}
			else
			{
				variable = new VariableString();
				
				variable.id = id;
				variable.value = _value;
				
				Save(variable);
			}
		}
		
		public string GetVariable(string id, string default_value = "")
		{
			if(string.IsNullOrEmpty(id) || string.IsNullOrWhiteSpace(id))
			{
				return default_value;
			}
			
			VariableString variable = GetByID(id);
			
			if (variable == null)
			{
				SetVariable(id, default_value);
				return default_value;
			}
			
			return variable.value;
		}
		
	}

}
