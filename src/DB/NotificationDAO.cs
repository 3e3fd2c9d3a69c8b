/*
 * Defines the Notification row and the in-memory table that holds Notification rows. A
 * Notification converts itself to and from a tab-separated line. FillTranslator maps header names
 * to column positions, ParseData reads a line through that map, and FormatData and GetColumnNames
 * write a line and a header in the same eight-field order. NotificationDAO keeps parsed or saved
 * rows in a dictionary keyed by id and hands out a cached list from Fill for predicate queries. It
 * uses the counter au together with Notification.AutoIncrement to give new rows ids above every id
 * it has seen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System;
using DB;

namespace DB
{
	/// <summary>
	/// Serializable so that Unity can persist the private fields marked SerializeField.
	/// </summary>
	[System.Serializable]
	public class Notification : DAOData
	{
		[SerializeField]
		private int _id;
		[SerializeField]
		private NotificationQueueType _notification_queue; 
		[SerializeField]
		private float _expiry_date; 
		[SerializeField]
		private string _text; 
		[SerializeField]
		private string _extra_data; 
		[SerializeField]
		private string _param1; 
		[SerializeField]
		private string _param2; 
		[SerializeField]
		private YoutuberID _owner; 

		/// <summary>
		/// The id can be set once. Assignment succeeds only while it is still 0, and any later
		/// assignment throws, even with the same value.
		/// </summary>
		public int id
		{
			get { return this._id; }
			set 
			{
				if(this._id == 0)
				{
					this._id = value;
				}
				else
				{
					throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
				}
			}
		}
		public NotificationQueueType notification_queue
		{
			get { return this._notification_queue; }
			set { this._notification_queue = value; }
		}
		public float expiry_date
		{
			get { return this._expiry_date; }
			set { this._expiry_date = value; }
		}
		public string text
		{
			get { return this._text; }
			set { this._text = value; }
		}
		public string extra_data
		{
			get { return this._extra_data; }
			set { this._extra_data = value; }
		}
		public string param1
		{
			get { return this._param1; }
			set { this._param1 = value; }
		}
		public string param2
		{
			get { return this._param2; }
			set { this._param2 = value; }
		}
		public YoutuberID owner
		{
			get { return this._owner; }
			set { this._owner = value; }
		}

		public Notification()
		{
		}
		
		/// <summary>
		/// Writes the backing fields directly, so the id is copied without the set-once check.
		/// </summary>
		public Notification(Notification o)
		{
			this._id = o.id;
			this._notification_queue = o.notification_queue;
			this._expiry_date = o.expiry_date;
			this._text = o.text;
			this._extra_data = o.extra_data;
			this._param1 = o.param1;
			this._param2 = o.param2;
			this._owner = o.owner;
		}

       	/// <summary>
       	/// Each call parses one line: the line is split on tabs and rejected, with a log message,
       	/// when it has fewer columns than numberOfFields.
       	/// </summary>
       	public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] valores = tsv.Split('\t');
			
			if(valores.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data Notification " + valores.Length + " " + numberOfFields + "</color>");
				return false;
			}

			// i walks the fields in the fixed order id, notification_queue, expiry_date, text,
			// extra_data, param1, param2, owner. traductor[i] gives that field's column in the
			// line, or -1 when the header lacks it, and then the field keeps its current value.
			// traductor needs at least eight entries, and this order must match FillTranslator.
			int i = 0;
			
			//id
			if(traductor[i]>=0)
				this._id = this.parseint(valores[traductor[i]]);

			++i;
			
			//notification_queue
			if(traductor[i]>=0)
				this._notification_queue = this.parseenum<NotificationQueueType>(valores[traductor[i]]);

			++i;
			
			//expiry_date
			if(traductor[i]>=0)
				this._expiry_date = this.parsefloat(valores[traductor[i]]);

			++i;
			
			//text
			if(traductor[i]>=0)
				this._text = this.parsestring(valores[traductor[i]]);

			++i;
			
			//extra_data
			if(traductor[i]>=0)
				this._extra_data = this.parsestring(valores[traductor[i]]);

			++i;
			
			//param1
			if(traductor[i]>=0)
				this._param1 = this.parsestring(valores[traductor[i]]);

			++i;
			
			//param2
			if(traductor[i]>=0)
				this._param2 = this.parsestring(valores[traductor[i]]);

			++i;
			
			//owner
			if(traductor[i]>=0)
				this._owner = this.parseenum<YoutuberID>(valores[traductor[i]]);

			++i;

			return true;
		}
		
		/// <summary>
		/// Returns the new counter value. Example: au 5 with id 0 gives id 6 and returns 6; au 5
		/// with id 9 keeps the id and returns 10; au 12 with id 9 returns 12 unchanged.
		/// </summary>
		public int AutoIncrement(int au)
		{
			if(this._id == 0)
			{
				au++;
				this._id = au;
			}
			else if(this._id >= au)
			{
				au = this._id + 1;
			}
			
			return au;
		}
		
		/// <summary>
		/// Trim removes the trailing tab that GetColumnNames writes, so a saved header gives no
		/// empty last name. Example: the header "owner\tid" gives translator[0]=1 and
		/// translator[7]=0, every other slot -1, and a return of 2.
		/// </summary>
		public override int FillTranslator(String campos, int[] translator)
		{
			List<String> buscados = new List<String>(campos.Trim().Split('\t'));
			// Every slot starts at -1, so slots beyond the eight fields also read as absent.
			for(int i=0; i< translator.Length; ++i)
				translator[i] = -1;
			int i2 = 0;

			//id
			translator[i2] = buscados.IndexOf("id");
			++i2;
			
			//notification_queue
			translator[i2] = buscados.IndexOf("notification_queue");
			++i2;
			
			//expiry_date
			translator[i2] = buscados.IndexOf("expiry_date");
			++i2;
			
			//text
			translator[i2] = buscados.IndexOf("text");
			++i2;
			
			//extra_data
			translator[i2] = buscados.IndexOf("extra_data");
			++i2;
			
			//param1
			translator[i2] = buscados.IndexOf("param1");
			++i2;
			
			//param2
			translator[i2] = buscados.IndexOf("param2");
			++i2;
			
			//owner
			translator[i2] = buscados.IndexOf("owner");
			++i2;
			
			// Returns the number of header columns, not the number of fields that were found.
			return buscados.Count;
		}
		
		/// <summary>
		/// Writes the fields in the order ParseData reads them, with a tab after each one including
		/// the last. Enums go through ToString and null strings become empty columns. Line breaks
		/// in strings become a backslash followed by n, so the row stays on one line.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();

			//id
			sb.Append(this._id);
			sb.Append('\t');
			
			//notification_queue
			sb.Append(this.notification_queue);
			sb.Append('\t');
			
			//expiry_date
			sb.Append(this.expiry_date);
			sb.Append('\t');
			
			//text
			if(this.text != null)				
				sb.Append(this.text.Replace("\n","\\n"));
			sb.Append('\t');
			
			//extra_data
			if(this.extra_data != null)				
				sb.Append(this.extra_data.Replace("\n","\\n"));
			sb.Append('\t');
			
			//param1
			if(this.param1 != null)				
				sb.Append(this.param1.Replace("\n","\\n"));
			sb.Append('\t');
			
			//param2
			if(this.param2 != null)				
				sb.Append(this.param2.Replace("\n","\\n"));
			sb.Append('\t');
			
			//owner
			sb.Append(this.owner);
			sb.Append('\t');

			return sb.ToString();
		}
		
		/// <summary>
		/// Header with the same names, in the same order, that FillTranslator looks for. It also
		/// ends in a tab.
		/// </summary>
		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();

			//id
			sb.Append("id");
			sb.Append('\t');
			
			//notification_queue
			sb.Append("notification_queue");
			sb.Append('\t');
			
			//expiry_date
			sb.Append("expiry_date");
			sb.Append('\t');
			
			//text
			sb.Append("text");
			sb.Append('\t');
			
			//extra_data
			sb.Append("extra_data");
			sb.Append('\t');
			
			//param1
			sb.Append("param1");
			sb.Append('\t');
			
			//param2
			sb.Append("param2");
			sb.Append('\t');
			
			//owner
			sb.Append("owner");
			sb.Append('\t');

			return sb.ToString();
		}
	}

	public class NotificationDAO : DAOTable<Notification>
	{
		DAO db= null;
		/// <summary>
		/// One entry per id, so the same id from a later line or from Save replaces the earlier
		/// row.
		/// </summary>
		Dictionary<int, Notification> data = null;

		public NotificationDAO(DAO _db)
		{
			this.db = _db;
			this.data = new Dictionary<int, Notification>();
			dataList = null;
			Init();
		}
		
		protected override void Init()
		{
			tableName = "Notification";
			isReadOnly = false;
		}

		public override int FillTranslator(String campos, int[] translator)
		{
			return new Notification().FillTranslator(campos, translator);
		}
		
		/// <summary>
		/// Rows with too few columns are skipped. A row that has no id column keeps id 0 and is
		/// stored under key 0, so such rows replace one another.
		/// </summary>
		public override void AddParseData(String lineData, int[] translator, int numberOfFields)
		{
			Notification o = new Notification();
			if(!o.ParseData(lineData, translator, numberOfFields))
				return;
			data[o.id] = o;
			if(o.id > au)
				au = o.id;
		}

		public override List<Notification> GetListData()
		{
			return data.Values.ToList();
		}
		
		
		public override string GetColumnNamesFormat()
		{
			return new Notification().GetColumnNames();
		}
		
		public override void Clean()
		{
			this.data.Clear();
			this.dataList = null;
		}
		
		public override void FinishLoad()
		{
		}
		
		void AutoIncrement(Notification o)
		{
			// Lets the row pick its id from au and stores the counter the row returns.
			au = o.AutoIncrement(au);
		}
		
		/// <summary>
		/// With autoinc true, a row with id 0 gets the next id, and a row with an id already set
		/// keeps it and only pushes au above it. Saving an object whose id is already stored
		/// replaces the stored object.
		/// </summary>
		public virtual void Save(Notification o, bool autoinc=true)
		{
			if(isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
				
			if(autoinc)
				AutoIncrement(o);
			
			data[o.id] = o;
			dataList = null;
		}
		
		/// <summary>
		/// Matches by id only, so a different object with the same id also removes the stored one.
		/// Returns false when the id is absent.
		/// </summary>
		public virtual bool Delete(Notification o)
		{
			if(isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
				
			if(this.data.ContainsKey(o.id))
			{
				this.data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null for an unknown id instead of throwing.
		/// </summary>
		public Notification GetByID(int _pk)
		{
			Notification o = null;
			this.data.TryGetValue(_pk, out o);
			return o;
		}
		
		/// <summary>
		/// Lazily built copy of data.Values that Fill shares with all callers; null marks it as
		/// stale after a change.
		/// </summary>
		List<Notification> dataList = null;
		public List<Notification> Fill()
		{
			if(dataList == null)
				dataList = data.Values.ToList();
			return dataList;
		}
		/// <summary>
		/// With a null predicate every stored id is returned, in the cached list's order.
		/// </summary>
		public List<int> GetIdsList(Predicate<Notification> pred)
		{
			List<int> txidlist = new List<int>();
			Fill();
			List<Notification> txlist = null;
			if(pred == null)
				txlist = dataList;
			else
				txlist = dataList.FindAll(pred);
			foreach(Notification o in txlist)
				txidlist.Add(o.id);
			return txidlist;
		}

		/// <summary>
		/// Asks FillData for at most one row. The result is the first match, the first after
		/// sorting by comp, or the first after Shuffle; it is null when nothing matches.
		/// </summary>
		public Notification GetData(Predicate<Notification> pred, Comparison<Notification> comp = null, System.Boolean isShuffle = false)
		{
			List<Notification> l = this.FillData(pred, comp, 1, isShuffle);
			if(l.Count>0)
				return l[0];
			return null;
		}

		public List<Notification> FillData(Predicate<Notification> pred, Comparison<Notification> comp = null, int limit = -1, System.Boolean isShuffle = false)
		{
			List<Notification> l = new List<Notification>();
			if(pred!=null)
			{
				Fill();
				// Single-result fast path: Find returns the first match in list order without
				// building the full match list.
				if(limit == 1 && isShuffle==false && comp==null)
				{
					Notification ret = dataList.Find(pred);
					if(ret!=null)
						l.Add(ret);
				}
				else
				{
					l.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				// Copied into l, so the sort and trim below leave the shared cache intact.
				l.AddRange(this.Fill());
			}
				
			// When isShuffle is true the comparer is not applied.
			if(isShuffle)
				l.Shuffle();
			else if(comp!=null)
				l.Sort(comp);
				
			// Example: 3 matches with a comparer and limit 1 are sorted, then RemoveRange(1, 2)
			// keeps only the first under comp. A limit of 0 or -1 keeps all matches.
			if(limit>0 && limit < l.Count)
				l.RemoveRange(limit, l.Count-limit);
				
			return l;
		}



		/// <summary>
		/// Rows are edited in place through the callback, and the dictionary holds the same
		/// objects, so the edits persist.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<Notification> pred)
		{
			Fill();
			List<Notification> txlist = null;
			
			if(pred == null)
				txlist = dataList;
			else
				txlist = dataList.FindAll(pred);
			
			// A null callback leaves every row untouched; only the cache gets built.
			if(_updateFunc!=null)
				foreach(Notification obj in txlist)
					_updateFunc(obj);
		}
		
		/// <summary>
		/// A null predicate removes every row.
		/// </summary>
		public void DeleteData(Predicate<Notification> pred)
		{
			Fill();
			List<Notification> txlist = null;
			
			if(pred == null)
				txlist = dataList;
			else
				txlist = dataList.FindAll(pred);
			
			// Delete nulls the dataList field but never edits the list being enumerated here, so
			// the loop finishes over the original selection.
			foreach(Notification obj in txlist)
				Delete(obj);
		}
		
		/// <summary>
		/// Returns the first match in dictionary enumeration order, or null.
		/// </summary>
		public Notification GetByNotification_Queue(NotificationQueueType _notification_queue)
		{
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.notification_queue == _notification_queue)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		public Notification GetByExpiry_Date(System.Single _expiry_date)
		{
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.expiry_date == _expiry_date)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		/// <summary>
		/// Strings compare by value with ==, and a null argument matches rows whose text is null.
		/// </summary>
		public Notification GetByText(System.String _text)
		{
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.text == _text)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		public Notification GetByExtra_Data(System.String _extra_data)
		{
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.extra_data == _extra_data)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		public Notification GetByParam1(System.String _param1)
		{
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.param1 == _param1)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		public Notification GetByParam2(System.String _param2)
		{
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.param2 == _param2)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		public Notification GetByOwner(YoutuberID _owner)
		{
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.owner == _owner)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		/// <summary>
		/// Scans all entries and returns the last match in enumeration order, or null.
		/// </summary>
		public Notification GetLastByNotification_Queue(NotificationQueueType _notification_queue)
		{
            Notification ret = null;
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.notification_queue == _notification_queue)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public Notification GetLastByExpiry_Date(System.Single _expiry_date)
		{
            Notification ret = null;
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.expiry_date == _expiry_date)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public Notification GetLastByText(System.String _text)
		{
            Notification ret = null;
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.text == _text)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public Notification GetLastByExtra_Data(System.String _extra_data)
		{
            Notification ret = null;
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.extra_data == _extra_data)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public Notification GetLastByParam1(System.String _param1)
		{
            Notification ret = null;
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.param1 == _param1)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public Notification GetLastByParam2(System.String _param2)
		{
            Notification ret = null;
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.param2 == _param2)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public Notification GetLastByOwner(YoutuberID _owner)
		{
            Notification ret = null;
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.owner == _owner)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		/// <summary>
		/// Returns every match in enumeration order, as an empty list rather than null when none
		/// match.
		/// </summary>
		public List<Notification> FillByNotification_Queue(NotificationQueueType _notification_queue)
		{
			List<Notification> ret = new List<Notification>();
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.notification_queue == _notification_queue)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<Notification> FillByExpiry_Date(System.Single _expiry_date)
		{
			List<Notification> ret = new List<Notification>();
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.expiry_date == _expiry_date)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<Notification> FillByText(System.String _text)
		{
			List<Notification> ret = new List<Notification>();
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.text == _text)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<Notification> FillByExtra_Data(System.String _extra_data)
		{
			List<Notification> ret = new List<Notification>();
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.extra_data == _extra_data)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<Notification> FillByParam1(System.String _param1)
		{
			List<Notification> ret = new List<Notification>();
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.param1 == _param1)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<Notification> FillByParam2(System.String _param2)
		{
			List<Notification> ret = new List<Notification>();
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.param2 == _param2)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<Notification> FillByOwner(YoutuberID _owner)
		{
			List<Notification> ret = new List<Notification>();
			foreach(KeyValuePair<int, Notification> pair in data)
			{
				if(pair.Value.owner == _owner)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}

        /// <summary>
        /// Callback for UpdateData, called once for each selected Notification.
        /// </summary>
        public delegate void UpdateFunction(Notification obj);
	}
}
