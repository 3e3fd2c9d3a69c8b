using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using System.Text;
using DB;

namespace DB{
    [Serializable]
    public class YoutubersGift : DAOData
    {
		[SerializeField]
		private int _id;
		[SerializeField]
		private YoutuberID _id_youtuber;		
		[SerializeField]
		private string _item;
		[SerializeField]
		private GiftLevel _level;
		[SerializeField]
		private bool _discovered;



		public int id {
			get{ return _id; } 
			set{
				if (_id == 0) 
					_id = value;
				else
					throw new ArgumentException ("no puedes cambiar el id una vez establecido", "original");
			}
		}
	
		public YoutuberID id_youtuber { get { return _id_youtuber; } set { _id_youtuber = value; } }		
		public string item { get { return _item; } set { _item = value; } }
		public GiftLevel level { get { return _level; } set { _level = value; } }
		public bool discovered { get { return _discovered; } set { _discovered = value; } }

		public YoutubersGift()
		{
		}

        public YoutubersGift(YoutubersGift o)
        {
	
			_id=o.id;
			_id_youtuber=o.id_youtuber;
			_item=o.item;
			_level=o.level;
			_discovered=o.discovered;	
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
			var datas = tsv.Split('\t');
            if (datas.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data YoutubersGift "+datas.Length+" "+numberOfFields+"</color>");
                return false;
            }

            int k = 0;
            if (traductor[k] >= 0)
			{
				_id = parseint(datas[traductor[k]]);
            }
            k++;
            if (traductor[k] >= 0)
			{
				_id_youtuber = parseenum<YoutuberID>(datas[traductor[k]]);
            }
            k++;
            if (traductor[k] >= 0)
			{
				_item = parsestring(datas[traductor[k]]);
            }
            k++;
            if (traductor[k] >= 0)
			{
				_level = parseenum<GiftLevel>(datas[traductor[k]]);
            }
            k++;
            if (traductor[k] >= 0)
			{
				_discovered = parsebool(datas[traductor[k]]);
            }
            k++;
			return true;
        }

        public int AutoIncrement(int au)
		{
            if (_id == 0)
			{
                _id = ++au;
            }
			else if (_id >= au)
			{
				au = _id + 1;
			}
            return au;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            var nombres = new List<string>(campos.Trim().Split('\t'));
            for (int k = 0; k < translator.Length; k++)
            {
                translator[k] = -1;
            }
			int w = 0;
			translator[w++] = nombres.IndexOf("id");
			translator[w++] = nombres.IndexOf("id_youtuber");
			translator[w++] = nombres.IndexOf("item");
			translator[w++] = nombres.IndexOf("level");
			translator[w++] = nombres.IndexOf("discovered");
			return nombres.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder ();
			sb.Append (_id);sb.Append ('\t');
			sb.Append (_id_youtuber);sb.Append ('\t');
			sb.Append (_item==null?"":_item.Replace ("\n", "\\n"));sb.Append ('\t');
			sb.Append (_level);sb.Append ('\t');
			sb.Append (_discovered);sb.Append ('\t');
			return sb.ToString ();
        }

        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder ();
			sb.Append ("id");sb.Append ('\t');
			sb.Append ("id_youtuber");sb.Append ('\t');
			sb.Append ("item");sb.Append ('\t');
			sb.Append ("level");sb.Append ('\t');
			sb.Append ("discovered");sb.Append ('\t');
			return sb.ToString();
        }
    }
}


namespace DB{
    public class YoutubersGiftDAO : DAOTable<YoutubersGift>
    {
		private DAO db;
		private Dictionary<int, YoutubersGift> data;

		public YoutubersGiftDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int, YoutubersGift>();
			dataList = null;
			Init();
		}

		protected override void Init()
		{
			tableName = "YoutubersGift";
			isReadOnly = false;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			return new YoutubersGift().FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			YoutubersGift obj = new YoutubersGift();
			if (!obj.ParseData(lineData, translator, numberOfFields))
			{
				return;
			}
			data[obj.id] = obj;
			if (obj.id > au) {
				au = obj.id;
			}
			
		}

		public override List<YoutubersGift> GetListData()
		{
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			return new YoutubersGift().GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad()
		{
		}

		private void AutoIncrement(YoutubersGift o)
		{
			au = o.AutoIncrement(au);
		}


		

		public virtual void Save(YoutubersGift o, bool autoinc = true)
		{
			if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if (autoinc)
			{
				AutoIncrement(o);
			}
			data[o.id] = o;

			dataList = null;
		}

		public virtual bool Delete(YoutubersGift o)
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
		/// Devuelve un YoutubersGift dado un id
		/// </summary>
		public YoutubersGift GetByID(int _pk)
		{
			YoutubersGift elem = null;
			data.TryGetValue(_pk, out elem);

#if UNITY_EDITOR
			if (printdao)
				Debug.LogFormat("GetByID YoutubersGift ({0}) found {1} {2}", _pk, (elem != null), this.GetType().Name);
#endif

			return elem;
		}

		public delegate void UpdateFunction(YoutubersGift obj);
		public List<YoutubersGift> Fill()
		{
			if (dataList == null)
			{
				dataList = data.Values.ToList();
			}
#if UNITY_EDITOR
			if (printdao)
				Debug.LogFormat("Fill YoutubersGift size {0} {1}", dataList.Count , this.GetType().Name);
#endif
			return dataList;
		}

		public List<int> GetIdsList(Predicate<YoutubersGift> pred)
		{
			List<int> idlist = new List<int>();
			Fill();

			List<YoutubersGift> dataFiltered = null;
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

		public YoutubersGift GetData(Predicate<YoutubersGift> pred, Comparison<YoutubersGift> comp = null, bool isShuffle = false)
		{
			List<YoutubersGift> l = FillData(pred, comp, 1, isShuffle);
			if (l.Count > 0)
			{
#if UNITY_EDITOR
				if (printdao)
					Debug.LogFormat("GetData YoutubersGift {0}", l[0]);
#endif
				return l[0];
			}
			else
			{
				return null;
			}
		
			
		}


        /// <summary>
        /// Devuelve los YoutubersGift que cumplen pred, hasta
        ///     limit elementos; sin especificar limit devuelve todos
        /// </summary>
        public List<YoutubersGift> FillData(Predicate<YoutubersGift> pred, Comparison<YoutubersGift> comp = null, int limit = -1
			, bool isShuffle = false)
		{
			List<YoutubersGift> result = new List<YoutubersGift>();
			if (pred != null)
			{
				Fill();
				if (limit == 1 && !isShuffle && comp == null)
				{
					//pues el Find ya es como FirstOrDefault y mas rapido
					YoutubersGift r = dataList.Find(pred);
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
            if (limit > 0 && limit < result.Count)
            {
				result.RemoveRange(limit, (result.Count - limit));
            }

            return result;
		}

		public void UpdateData(UpdateFunction _updateFunc, Predicate<YoutubersGift> pred)
		{
			Fill();
			List<YoutubersGift> dataFiltered = null;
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

		public void DeleteData(Predicate<YoutubersGift> pred)
		{
			Fill();
			List<YoutubersGift> dataFiltered = null;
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
		/// Devuelve uno solo de los YoutubersGift con el id_youtuber dado
		/// </summary>
		public YoutubersGift GetById_Youtuber(YoutuberID _id_youtuber)
		{
			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.id_youtuber == _id_youtuber)
				{
					return dProd.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Devuelve uno solo de los YoutubersGift con el item dado
		/// </summary>
		public YoutubersGift GetByItem(string _item)
		{
			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.item == _item)
				{
					return dProd.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Devuelve uno solo de los YoutubersGift con el level dado
		/// </summary>
		public YoutubersGift GetByLevel(GiftLevel _level)
		{
			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.level == _level)
				{
					return dProd.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Devuelve uno solo de los YoutubersGift con el discovered dado
		/// </summary>
		public YoutubersGift GetByDiscovered(bool _discovered)
		{
			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.discovered == _discovered)
				{
					return dProd.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Devuelve el ultimo YoutubersGift con el id_youtuber dado
		/// </summary>
		public YoutubersGift GetLastById_Youtuber(YoutuberID _id_youtuber)
		{
			YoutubersGift last = null;
			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.id_youtuber == _id_youtuber)
				{
					last = dProd.Value;
				}
			}
			return last;
		}

		/// <summary>
		/// Devuelve el ultimo YoutubersGift con el item dado
		/// </summary>
		public YoutubersGift GetLastByItem(string _item)
		{
			YoutubersGift last = null;
			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.item == _item)
				{
					last = dProd.Value;
				}
			}
			return last;
		}

		/// <summary>
		/// Devuelve el ultimo YoutubersGift con el level dado
		/// </summary>
		public YoutubersGift GetLastByLevel(GiftLevel _level)
		{
			YoutubersGift last = null;
			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.level == _level)
				{
					last = dProd.Value;
				}
			}
			return last;
		}

		/// <summary>
		/// Devuelve el ultimo YoutubersGift con el discovered dado
		/// </summary>
		public YoutubersGift GetLastByDiscovered(bool _discovered)
		{
			YoutubersGift last = null;
			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.discovered == _discovered)
				{
					last = dProd.Value;
				}
			}
			return last;
		}
        #endregion
        #region get lists

		/// <summary>
		/// Devuelve todos los YoutubersGift con el id_youtuber dado
		/// </summary>
		public List<YoutubersGift> FillById_Youtuber(YoutuberID _id_youtuber)
		{
			List<YoutubersGift> lpSocial = new List<YoutubersGift>();

			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.id_youtuber == _id_youtuber)
				{
					lpSocial.Add(dProd.Value);
				}
			}
			return lpSocial;
		}

		/// <summary>
		/// Devuelve todos los YoutubersGift con el item dado
		/// </summary>
		public List<YoutubersGift> FillByItem(string _item)
		{
			List<YoutubersGift> lpSocial = new List<YoutubersGift>();

			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.item == _item)
				{
					lpSocial.Add(dProd.Value);
				}
			}
			return lpSocial;
		}

		/// <summary>
		/// Devuelve todos los YoutubersGift con el level dado
		/// </summary>
		public List<YoutubersGift> FillByLevel(GiftLevel _level)
		{
			List<YoutubersGift> lpSocial = new List<YoutubersGift>();

			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.level == _level)
				{
					lpSocial.Add(dProd.Value);
				}
			}
			return lpSocial;
		}

		/// <summary>
		/// Devuelve todos los YoutubersGift con el discovered dado
		/// </summary>
		public List<YoutubersGift> FillByDiscovered(bool _discovered)
		{
			List<YoutubersGift> lpSocial = new List<YoutubersGift>();

			foreach (KeyValuePair<int, YoutubersGift> dProd in data)
			{
				if (dProd.Value.discovered == _discovered)
				{
					lpSocial.Add(dProd.Value);
				}
			}
			return lpSocial;
		}

		public void DiscoverGift(YoutuberID id_youtuber, ItemID item, GiftLevel level)
		{
			var lista= GetData(o=> o.id_youtuber == id_youtuber && o.item == item.ToString(),null, false);
			if(lista==null)
			{
				YoutubersGift data=new YoutubersGift();
				data.id = 0;
				data.id_youtuber = id_youtuber;						
				data.item = item.ToString();
				data.level = level;			
				data.discovered = true;				
				Save(data);
			}
			else
			{
				lista.discovered = true;							
			}		
		}
        #endregion
    }
}
