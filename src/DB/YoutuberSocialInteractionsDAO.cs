using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using DB;

namespace DB{
    public class YoutuberSocialInteractionsDAO : DAOTable<YoutuberSocialInteractions>
    {
		private DAO db;
		private Dictionary<int, YoutuberSocialInteractions> data;

		public YoutuberSocialInteractionsDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int, YoutuberSocialInteractions>();
			dataList = null;
			Init();
		}

		protected override void Init()
		{
			tableName = "YoutuberSocialInteractions";
			isReadOnly = false;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			return new YoutuberSocialInteractions().FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			YoutuberSocialInteractions obj = new YoutuberSocialInteractions();
			if (!obj.ParseData(lineData, translator, numberOfFields)) return;
			data[obj.id] = obj;
			if (obj.id > au) {
				au = obj.id;
			}
			
		}

		public override List<YoutuberSocialInteractions> GetListData()
		{
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			return new YoutuberSocialInteractions().GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad()
		{
		}

		private void AutoIncrement(YoutuberSocialInteractions o)
		{
			au = o.AutoIncrement(au);
		}


		

		public virtual void Save(YoutuberSocialInteractions o, bool autoinc = true)
		{
			if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if (autoinc)
			{
				AutoIncrement(o);
			}
			data[o.id] = o;

			dataList = null;
		}

		public virtual bool Delete(YoutuberSocialInteractions o)
		{
			if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if (data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			else
			{
				return false;
			}
		}

        #region main functions

		/// <summary>
		/// Devuelve un YoutuberSocialInteractions dado un id
		/// </summary>
		public YoutuberSocialInteractions GetByID(int _pk)
		{
			YoutuberSocialInteractions elem = null;
			data.TryGetValue(_pk, out elem);

#if UNITY_EDITOR
			if (printdao)
				Debug.LogFormat("GetByID YoutuberSocialInteractions ({0}) found {1} {2}", _pk, (elem != null), this.GetType().Name);
#endif

			return elem;
		}

		public delegate void UpdateFunction(YoutuberSocialInteractions obj);
		public List<YoutuberSocialInteractions> Fill()
		{
			if (dataList == null)
			{
				dataList = data.Values.ToList();
			}
#if UNITY_EDITOR
			if (printdao)
				Debug.LogFormat("Fill YoutuberSocialInteractions size {0} {1}", dataList.Count , this.GetType().Name);
#endif
			return dataList;
		}

		public List<int> GetIdsList(Predicate<YoutuberSocialInteractions> pred)
		{
			List<int> idlist = new List<int>();
			Fill();

			List<YoutuberSocialInteractions> dataFiltered = null;
			if (pred == null)
			{
				dataFiltered = dataList;
			}
			else
			{
				dataFiltered = dataList.FindAll(pred);
			}

			foreach (var i in dataFiltered)
			{
				idlist.Add(i.id);
			}

			return idlist;
		}

		public YoutuberSocialInteractions GetData(Predicate<YoutuberSocialInteractions> pred, Comparison<YoutuberSocialInteractions> comp = null, bool isShuffle = false)
		{
			List<YoutuberSocialInteractions> l = FillData(pred, comp, 1, isShuffle);
			if (l.Count > 0)
			{
#if UNITY_EDITOR
				if (printdao)
					Debug.LogFormat("GetData YoutuberSocialInteractions {0}", l[0]);
#endif
				return l[0];
			}
			else
			{
				return null;
			}
		
			
		}


        /// <summary>
        /// Devuelve los YoutuberSocialInteractions que cumplen pred, hasta
        ///     limit elementos; sin especificar limit devuelve todos
        /// </summary>
        public List<YoutuberSocialInteractions> FillData(Predicate<YoutuberSocialInteractions> pred, Comparison<YoutuberSocialInteractions> comp = null, int limit = -1
			, bool isShuffle = false)
		{
			List<YoutuberSocialInteractions> result = new List<YoutuberSocialInteractions>();
			if (pred != null)
			{
				Fill();
				if (limit == 1 && !isShuffle && comp == null)
				{
					//pues el Find ya es como FirstOrDefault y mas rapido
					YoutuberSocialInteractions r = dataList.Find(pred);
					if (r != null)
					{
						result.Add(r);
					}
				}
				else
				{
					result.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				result.AddRange(Fill());
			}

			if(isShuffle)
			{
				result.Shuffle();
			}
			else if (comp != null)
			{
				result.Sort(comp);
			}

            //paginacion
            if (limit >= 1 && limit < result.Count)
            {
				result.RemoveRange(limit, (result.Count - limit));
            }

            return result;
		}

		public void UpdateData(UpdateFunction _updateFunc, Predicate<YoutuberSocialInteractions> pred)
		{
			Fill();
			List<YoutuberSocialInteractions> dataFiltered = null;
			if (pred == null)
			{
				dataFiltered = dataList;
			}
			else
			{
				dataFiltered = dataList.FindAll(pred);
			}
			if (_updateFunc != null)
			{
				foreach (var i in dataFiltered)
				{
					_updateFunc(i);
				}
			}
		}

		public void DeleteData(Predicate<YoutuberSocialInteractions> pred)
		{
			Fill();
			List<YoutuberSocialInteractions> dataFiltered = null;
			if (pred == null)
			{
				dataFiltered = dataList;
			}
			else
			{
				dataFiltered = dataList.FindAll(pred);
			}

			foreach (var i in dataFiltered)
			{
				Delete(i);
			}
		}

        #endregion
        #region get by unique rows

		/// <summary>
		/// Devuelve uno solo de los YoutuberSocialInteractions con el id_youtuber dado
		/// </summary>
		public YoutuberSocialInteractions GetById_Youtuber(YoutuberID _id_youtuber)
		{
			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.id_youtuber == _id_youtuber)
				{
					return dProd.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Devuelve uno solo de los YoutuberSocialInteractions con el social_interaction dado
		/// </summary>
		public YoutuberSocialInteractions GetBySocial_Interaction(SocialInteraction _social_interaction)
		{
			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.social_interaction == _social_interaction)
				{
					return dProd.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Devuelve uno solo de los YoutuberSocialInteractions con el weekly_repetitions dado
		/// </summary>
		public YoutuberSocialInteractions GetByWeekly_Repetitions(int _weekly_repetitions)
		{
			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.weekly_repetitions == _weekly_repetitions)
				{
					return dProd.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Devuelve uno solo de los YoutuberSocialInteractions con el daily_repetitions dado
		/// </summary>
		public YoutuberSocialInteractions GetByDaily_Repetitions(int _daily_repetitions)
		{
			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.daily_repetitions == _daily_repetitions)
				{
					return dProd.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Devuelve el ultimo YoutuberSocialInteractions con el id_youtuber dado
		/// </summary>
		public YoutuberSocialInteractions GetLastById_Youtuber(YoutuberID _id_youtuber)
		{
			YoutuberSocialInteractions last = null;
			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.id_youtuber == _id_youtuber)
				{
					last = dProd.Value;
				}
			}
			return last;
		}

		/// <summary>
		/// Devuelve el ultimo YoutuberSocialInteractions con el social_interaction dado
		/// </summary>
		public YoutuberSocialInteractions GetLastBySocial_Interaction(SocialInteraction _social_interaction)
		{
			YoutuberSocialInteractions last = null;
			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.social_interaction == _social_interaction)
				{
					last = dProd.Value;
				}
			}
			return last;
		}

		/// <summary>
		/// Devuelve el ultimo YoutuberSocialInteractions con el weekly_repetitions dado
		/// </summary>
		public YoutuberSocialInteractions GetLastByWeekly_Repetitions(int _weekly_repetitions)
		{
			YoutuberSocialInteractions last = null;
			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.weekly_repetitions == _weekly_repetitions)
				{
					last = dProd.Value;
				}
			}
			return last;
		}

		/// <summary>
		/// Devuelve el ultimo YoutuberSocialInteractions con el daily_repetitions dado
		/// </summary>
		public YoutuberSocialInteractions GetLastByDaily_Repetitions(int _daily_repetitions)
		{
			YoutuberSocialInteractions last = null;
			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.daily_repetitions == _daily_repetitions)
				{
					last = dProd.Value;
				}
			}
			return last;
		}
        #endregion
        #region get lists

		/// <summary>
		/// Devuelve todos los YoutuberSocialInteractions con el id_youtuber dado
		/// </summary>
		public List<YoutuberSocialInteractions> FillById_Youtuber(YoutuberID _id_youtuber)
		{
			List<YoutuberSocialInteractions> lpSocial = new List<YoutuberSocialInteractions>();

			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.id_youtuber == _id_youtuber)
				{
					lpSocial.Add(dProd.Value);
				}
			}
			return lpSocial;
		}

		/// <summary>
		/// Devuelve todos los YoutuberSocialInteractions con el social_interaction dado
		/// </summary>
		public List<YoutuberSocialInteractions> FillBySocial_Interaction(SocialInteraction _social_interaction)
		{
			List<YoutuberSocialInteractions> lpSocial = new List<YoutuberSocialInteractions>();

			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.social_interaction == _social_interaction)
				{
					lpSocial.Add(dProd.Value);
				}
			}
			return lpSocial;
		}

		/// <summary>
		/// Devuelve todos los YoutuberSocialInteractions con el weekly_repetitions dado
		/// </summary>
		public List<YoutuberSocialInteractions> FillByWeekly_Repetitions(int _weekly_repetitions)
		{
			List<YoutuberSocialInteractions> lpSocial = new List<YoutuberSocialInteractions>();

			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.weekly_repetitions == _weekly_repetitions)
				{
					lpSocial.Add(dProd.Value);
				}
			}
			return lpSocial;
		}

		/// <summary>
		/// Devuelve todos los YoutuberSocialInteractions con el daily_repetitions dado
		/// </summary>
		public List<YoutuberSocialInteractions> FillByDaily_Repetitions(int _daily_repetitions)
		{
			List<YoutuberSocialInteractions> lpSocial = new List<YoutuberSocialInteractions>();

			foreach (KeyValuePair<int, YoutuberSocialInteractions> dProd in data)
			{
				if (dProd.Value.daily_repetitions == _daily_repetitions)
				{
					lpSocial.Add(dProd.Value);
				}
			}
			return lpSocial;
		}

		public void AddInteraction(YoutuberID id_youtuber, SocialInteraction interaction)
		{
			YoutuberSocialInteractions data =  GetInteractionData(id_youtuber,interaction);
			data.daily_repetitions += 1;
			data.weekly_repetitions += 1;
		}
		public YoutuberSocialInteractions GetInteractionData(YoutuberID id_youtuber, SocialInteraction interaction)
		{
			var elements = FillData(o => o.id_youtuber == id_youtuber && o.social_interaction == interaction, null, -1);
			if(elements.Count==0)
			{
				YoutuberSocialInteractions data = new YoutuberSocialInteractions();
				data.id = 0;
				data.id_youtuber = id_youtuber;						
				data.social_interaction = interaction;
				data.daily_repetitions = 0;
				data.weekly_repetitions = 0;				
				
				Save(data);

				return data;
			}
			return elements[0];
		}
		public int GetNumInteractionsToday(YoutuberID id_youtuber)
		{
			int cnt = 0;
			var elements = FillData(o => o.id_youtuber == id_youtuber, null, -1);
			elements.ForEach(o => cnt += o.daily_repetitions);
			return cnt;
		}
		public int GetNumInteractionsToday(YoutuberID id_youtuber, SocialInteraction interaction)
		{
			int cnt = 0;
			var elements = FillData(o => o.id_youtuber == id_youtuber && o.social_interaction == interaction, null, -1);
			elements.ForEach(o => cnt += o.daily_repetitions);
			return cnt;
		}
		public int GetNumInteractionsWeek(YoutuberID id_youtuber, SocialInteraction interaction)
		{
			int cnt = 0;
			var elements = FillData(o => o.id_youtuber == id_youtuber && o.social_interaction == interaction, null, -1);
			elements.ForEach(o => cnt += o.weekly_repetitions);
			return cnt;
		}
		public void ResetInteractionsToday(YoutuberID id_youtuber)
		{			
			var elements = FillData(o => o.id_youtuber == id_youtuber, null, -1);
			elements.ForEach(o => o.daily_repetitions = 0);
		}
		public void ResetInteractionsWeek(YoutuberID id_youtuber)
		{			
			var elements = FillData(o => o.id_youtuber == id_youtuber, null, -1);
			elements.ForEach(o => o.weekly_repetitions = 0);
		}
        #endregion
    }
}
