/*
 * Keeps the GoalsBalance rows in memory, keyed by string id, and serves them as minimum and
 * maximum bounds per goal kind. The table is marked read-only, so rows arrive only through
 * FillTranslator and then AddParseData per line. Save and Delete throw, and so does DeleteData
 * when any row matches. FinishLoad copies eight rows, looked up by fixed ids, into public fields
 * that GetMinVal and GetMaxVal read. Queries share the cached-list and scan behaviour of
 * GlitchStreamersDAO.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
namespace DB
{
	public class GoalsBalanceDAO : DAOTable<GoalsBalance>
	{
		private DAO db;
		//para acceder a los datos por la clave primaria
		private Dictionary<string,GoalsBalance> data;
		
		/// <summary>
		/// These fields stay null until FinishLoad runs, and remain null for any id missing from
		/// the loaded rows.
		/// </summary>
		public GoalsBalance Min_trend_rank_level;
		public GoalsBalance Max_trend_rank_level;
		public GoalsBalance Min_setup_worth;
		public GoalsBalance Max_setup_worth;
		public GoalsBalance Min_subs;
		public GoalsBalance Max_subs;
		public GoalsBalance Min_network_worth;
		public GoalsBalance Max_network_worth;
		
		public GoalsBalanceDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<string,GoalsBalance>();
			dataList = null;
			Init();
		}

		
		protected override void Init()
		{
			tableName = "GoalsBalance";
			// Read-only only blocks Save and Delete; AddParseData still loads rows because it
			// writes the dictionary directly.
			isReadOnly = true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			GoalsBalance x = new GoalsBalance();
			return x.FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			GoalsBalance o = new GoalsBalance();
			// Rejected lines are skipped and a repeated id replaces the earlier row; unlike
			// GlitchStreamersDAO, au is not touched here.
			if (!o.ParseData(lineData, translator, numberOfFields)) return;

			//añadimos el orden
			data[o.id] = o;
		}

		public override List<GoalsBalance> GetListData()
		{
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			GoalsBalance x = new GoalsBalance();
			return x.GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		/// <summary>
		/// Must run after every row has been added, because each field is a single GetByID lookup
		/// taken at that moment; after a reload it has to run again to refresh the fields.
		/// </summary>
		public override void FinishLoad()
		{
			
			Min_trend_rank_level = GetByID("Min_trend_rank_level");
			Max_trend_rank_level = GetByID("Max_trend_rank_level");
			Min_setup_worth = GetByID("Min_setup_worth");
			Max_setup_worth = GetByID("Max_setup_worth");
			Min_subs = GetByID("Min_subs");
			Max_subs = GetByID("Max_subs");
			Min_network_worth = GetByID("Min_network_worth");
			Max_network_worth = GetByID("Max_network_worth");
		}

		/// <summary>
		/// Empty because string ids are never generated; while isReadOnly is true, Save throws
		/// before reaching it anyway.
		/// </summary>
		private void AutoIncrement(GoalsBalance o)
		{
			
		}

		public virtual void Save(GoalsBalance o, bool autoinc=true)
		{
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if (autoinc)
				AutoIncrement(o);

			data[o.id] = o;
			//por si tenemos la lista rellenada
			dataList = null;
			
		}

		public virtual bool Delete(GoalsBalance o)
		{
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			//puede que solo te interese borrar la referecia en la base de datos
			if (data.ContainsKey(o.id))
			{
				data.Remove(o.id);

				//por si tenemos la lista rellenada
				dataList = null;

				return true;
			}
			

			return false;
		}

		/// <summary>
		/// Returns null for an unknown id; a null _pk throws, because Dictionary keys cannot be
		/// null.
		/// </summary>
		public GoalsBalance GetByID(string _pk)
		{
			GoalsBalance o = null;
			data.TryGetValue(_pk, out o);

			return o;
		}

		public List<GoalsBalance> Fill()
		{
			if (dataList == null)
				dataList = data.Values.ToList();

			return dataList;
		}

		public List<string> GetIdsList(Predicate<GoalsBalance> pred)
		{
			List<string> ids = new List<string>();
			//tenemos que rellenar pq necesitamos llamar a los datos
			Fill();

			List<GoalsBalance> auxData = null;
		
			if (pred == null)
			{
				auxData = dataList;
			}
			else
			{
				auxData = dataList.FindAll(pred);
			}

			foreach (GoalsBalance o in auxData)
			{
				ids.Add(o.id);
			}
			return ids;
		}

		public GoalsBalance GetData(Predicate<GoalsBalance> pred, Comparison<GoalsBalance> comp = null, bool isShuffle = false)
		{
			List<GoalsBalance> auxData = FillData(pred, comp, 1, isShuffle);
			if (auxData.Count > 0)
				return auxData[0];
			
			return null;
		}
		/// <summary>
		/// Same selection rules as in GlitchStreamersDAO: a new list, shuffle winning over comp,
		/// and a limit at or below zero meaning all matches.
		/// </summary>
		public List<GoalsBalance> FillData(Predicate<GoalsBalance> pred, Comparison<GoalsBalance> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<GoalsBalance> auxData = new List<GoalsBalance>();
			
			if (pred != null)
			{
				//tenemos que rellenar pq necesitamos llamar a los datos
				Fill();

				//comprobamos si hace falta buscar todo el array o con la primera val vale
				if (limit == 1 && !isShuffle && comp == null)
				{
					GoalsBalance val = dataList.Find(pred);
					if (val != null)
						auxData.Add(val);
				}
				else
				{
					auxData.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				auxData.AddRange(Fill());
			}
			
			if (isShuffle)
			{
				auxData.Shuffle();	
			}
			else if (comp != null)
			{
				auxData.Sort(comp);	
			}
		
			// Example: 8 matches with limit 5 drop the last 3, keeping the first 5 after any sort.
			if (limit > 0 && limit < auxData.Count)
			{
				auxData.RemoveRange(limit, auxData.Count - limit);
			}
			
			return auxData;
		}

		public void UpdateData(UpdateFunction _updateFunc, Predicate<GoalsBalance> pred)
		{
			//tenemos que rellenar pq necesitamos llamar a los datos
			Fill();
			
			List<GoalsBalance> auxData = null;
		
			if (pred == null)
			{
				auxData = dataList;
			}
			else
			{
				auxData = dataList.FindAll(pred);
			}

			if (_updateFunc != null)
			{
				foreach (GoalsBalance o in auxData)
				{
					_updateFunc(o);
				}
			}
		}

		public void DeleteData(Predicate<GoalsBalance> pred)
		{
			//tenemos que rellenar pq necesitamos llamar a los datos
			Fill();
			
			List<GoalsBalance> auxData = null;
		
			if (pred == null)
			{
				auxData = dataList;
			}
			else
			{
				auxData = dataList.FindAll(pred);
			}

			// On this read-only table the first match makes Delete throw, so nothing is removed
			// while isReadOnly is true; with no matches the call returns quietly.
			foreach (GoalsBalance o in auxData)
			{
				Delete(o);
			}
		}
		
		public GoalsBalance GetByValue(float _value)
		{
			foreach (KeyValuePair<string,GoalsBalance> pair in data)
			{
				// Exact float equality, so only a value identical to the stored one matches.
				if (pair.Value.value == _value)
					return pair.Value;
			}
			
			return null;
		}

		public GoalsBalance GetByDescription(string _description)
		{
			foreach (KeyValuePair<string,GoalsBalance> pair in data)
			{
				// String == compares content, and a null _description matches rows whose
				// description is null.
				if (pair.Value.description == _description)
					return pair.Value;
			}
			
			return null;
		}


		//really bad performance
		public GoalsBalance GetLastByValue(float _value)
		{
			// Last match in the dictionary's enumeration order, found after visiting every row.
			GoalsBalance _data = null;
			
			foreach (KeyValuePair<string,GoalsBalance> pair in data)
			{
                if (pair.Value.value == _value)
                    _data = pair.Value;
			}
			
			return _data;
		}
		
		//really bad performance
		public GoalsBalance GetLastByDescription(string _description)
		{
			GoalsBalance _data = null;
			
			foreach (KeyValuePair<string,GoalsBalance> pair in data)
			{
                if (pair.Value.description == _description)
                    _data = pair.Value;
			}
			
			return _data;
		}
		

		/// <summary>
		/// Returns a new list of all matches, which is empty when none match.
		/// </summary>
		public List<GoalsBalance> FillByValue(float _value)
		{
			List<GoalsBalance> tdata = new List<GoalsBalance>();

			foreach (KeyValuePair<string,GoalsBalance> pair in data)
			{
				if (pair.Value.value == _value)
					tdata.Add(pair.Value);
			}
			
			return tdata;
		}
	
		
		public List<GoalsBalance> FillByDescription(string _description)
		{
			List<GoalsBalance> tdata = new List<GoalsBalance>();

			foreach (KeyValuePair<string,GoalsBalance> pair in data)
			{
				if (pair.Value.description == _description)
					tdata.Add(pair.Value);
			}
			
			return tdata;
		}
	

        /// <summary>
        /// Reads the bound cached by FinishLoad and truncates it toward zero, so 12.9 gives 12 and
        /// -0.5 gives 0. Any GoalMilestone value not listed returns 0.
        /// </summary>
        public int GetMinVal(GoalMilestone goalMilestone)
        {
            switch (goalMilestone)
            {
                case GoalMilestone.Subs:
                    return (int)Min_subs.value;
                case GoalMilestone.RankTrend:
                    return (int)Min_trend_rank_level.value;
                case GoalMilestone.Network:
                    return (int)Min_network_worth.value;
                case GoalMilestone.SetupWorth:
                    return (int)Min_setup_worth.value;
            }
            return 0;
        }

        /// <summary>
        /// Mirrors GetMinVal for the upper bounds, with the same truncation and the same 0
        /// fallback.
        /// </summary>
        public int GetMaxVal(GoalMilestone goalMilestone)
        {
            switch (goalMilestone)
            {
                case GoalMilestone.Subs:
                    return (int)Max_subs.value;
                case GoalMilestone.RankTrend:
                    return (int)Max_trend_rank_level.value;
                case GoalMilestone.Network:
                    return (int)Max_network_worth.value;
                case GoalMilestone.SetupWorth:
                    return (int)Max_setup_worth.value;
            }
            return 0;
        }
        
		/// <summary>
		/// Callback type for UpdateData, which calls it once for each selected record.
		/// </summary>
		public delegate void UpdateFunction(GoalsBalance obj);
    }
	
}
