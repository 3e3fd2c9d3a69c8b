/*
 * Keeps NetworkVideo rows in memory, keyed by id, and answers queries over them. Rows come in two
 * ways. AddParseData parses one tab-separated line per call, using a translator filled by
 * FillTranslator. Save stores an object and can give it a fresh id through the shared counter au.
 * Query methods read either the dictionary directly or a cached list built by Fill; Save, Delete
 * and Clean drop that cache so the next Fill rebuilds it. The field lookups scan every entry and
 * compare with exact equality.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using System;
using DB;

namespace DB
{
	public class NetworkVideoDAO : DAOTable<NetworkVideo>
	{
		DAO db= null;
		/// <summary>
		/// Primary store with one entry per id, so a later row or save with the same id replaces
		/// the earlier object.
		/// </summary>
		Dictionary<int, NetworkVideo> data = null;

		public NetworkVideoDAO(DAO _db)
		{
			this.db = _db;
			this.data = new Dictionary<int, NetworkVideo>();
			dataList = null;
			Init();
		}
		
		protected override void Init()
		{
			tableName = "NetworkVideo";
			isReadOnly = false;
		}

		public override int FillTranslator(String campos, int[] translator)
		{
			return new NetworkVideo().FillTranslator(campos, translator);
		}
		
		/// <summary>
		/// Called once per data line; lines the row type rejects are skipped without touching the
		/// table.
		/// </summary>
		public override void AddParseData(String lineData, int[] translator, int numberOfFields)
		{
			NetworkVideo o = new NetworkVideo();
			// A stored row raises au to the highest id seen, so ids handed out later by Save start
			// above every loaded id.
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			data[o.id] = o;
			if(o.id > au)
				au = o.id;
		}

		public override List<NetworkVideo> GetListData()
		{
			return data.Values.ToList();
		}
		
		
		public override string GetColumnNamesFormat()
		{
			return new NetworkVideo().GetColumnNames();
		}
		
		public override void Clean()
		{
			this.data.Clear();
			this.dataList = null;
		}
		
		public override void FinishLoad()
		{
		}
		
		void AutoIncrement(NetworkVideo o)
		{
			// au is passed by value and replaced with what the row returns, so the row decides its
			// own id and also advances the shared counter.
			au = o.AutoIncrement(au);
		}
		
		public virtual void Save(NetworkVideo o, bool autoinc=true)
		{
			if(isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
				
			// With autoinc false the object is stored under whatever id it already has, and au is
			// left as it was.
			if(autoinc)
				AutoIncrement(o);
			
			data[o.id] = o;
			// Drop the cached list so the next Fill includes the new or replaced object.
			dataList = null;
		}
		
		public virtual bool Delete(NetworkVideo o)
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

		public NetworkVideo GetByID(int _pk)
		{
			NetworkVideo o = null;
			this.data.TryGetValue(_pk, out o);
			return o;
		}
		
		/// <summary>
		/// Snapshot of data.Values built on demand by Fill, where null means stale. Every caller of
		/// Fill gets this same list instance until the next Save, Delete or Clean clears it.
		/// </summary>
		List<NetworkVideo> dataList = null;
		public List<NetworkVideo> Fill()
		{
			if(dataList == null)
				dataList = data.Values.ToList();
			return dataList;
		}
		public List<int> GetIdsList(Predicate<NetworkVideo> pred)
		{
			List<int> txidlist = new List<int>();
			// With no predicate the cached list itself is enumerated, so ids come out in the
			// dictionary's enumeration order.
			Fill();
			List<NetworkVideo> txlist = null;
			if(pred == null)
				txlist = dataList;
			else
				txlist = dataList.FindAll(pred);
			foreach(NetworkVideo o in txlist)
				txidlist.Add(o.id);
			return txidlist;
		}

		public NetworkVideo GetData(Predicate<NetworkVideo> pred, Comparison<NetworkVideo> comp = null, System.Boolean isShuffle = false)
		{
			List<NetworkVideo> l = this.FillData(pred, comp, 1, isShuffle);
			if(l.Count>0)
				return l[0];
			return null;
		}

		public List<NetworkVideo> FillData(Predicate<NetworkVideo> pred, Comparison<NetworkVideo> comp = null, int limit = -1, System.Boolean isShuffle = false)
		{
			List<NetworkVideo> l = new List<NetworkVideo>();
			if(pred!=null)
			{
				Fill();
				// Fast path for a single unsorted, unshuffled result: Find stops at the first
				// match instead of collecting all of them.
				if(limit == 1 && isShuffle==false && comp==null)
				{
					NetworkVideo ret = dataList.Find(pred);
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
				// Copying into l means the sorting and trimming below never change the cached
				// list.
				l.AddRange(this.Fill());
			}
				
			// Shuffling takes precedence, so when isShuffle is true the comparer is ignored.
			if(isShuffle)
				l.Shuffle();
			else if(comp!=null)
				l.Sort(comp);
				
			// A limit of zero or less means no limit. Example: 5 matches with limit 2 give
			// RemoveRange(2, 3), which keeps the first two.
			if(limit>0 && limit < l.Count)
				l.RemoveRange(limit, l.Count-limit);
				
			return l;
		}



		public void UpdateData(UpdateFunction _updateFunc, Predicate<NetworkVideo> pred)
		{
			Fill();
			List<NetworkVideo> txlist = null;
			
			if(pred == null)
				txlist = dataList;
			else
				txlist = dataList.FindAll(pred);
			
			// Objects are changed in place, and the dictionary and cache hold the same references,
			// so the changes show in GetByID and later queries.
			if(_updateFunc!=null)
				foreach(NetworkVideo obj in txlist)
					_updateFunc(obj);
		}
		
		public void DeleteData(Predicate<NetworkVideo> pred)
		{
			Fill();
			List<NetworkVideo> txlist = null;
			
			if(pred == null)
				txlist = dataList;
			else
				txlist = dataList.FindAll(pred);
			
			// With a null predicate this enumerates the cached list while Delete nulls the
			// dataList field. The loop keeps its own reference to the old list, which Delete never
			// modifies, so enumeration is not disturbed.
			foreach(NetworkVideo obj in txlist)
				Delete(obj);
		}
		
		/// <summary>
		/// Returns the first entry in dictionary enumeration order whose youtuber equals the
		/// argument, or null if there is none.
		/// </summary>
		public NetworkVideo GetByYoutuber(YoutuberID _youtuber)
		{
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.youtuber == _youtuber)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		/// <summary>
		/// Float fields are matched with exact ==, so a value that differs even slightly does not
		/// match.
		/// </summary>
		public NetworkVideo GetByStart_Time(System.Single _start_time)
		{
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.start_time == _start_time)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		public NetworkVideo GetByFinish_Time(System.Single _finish_time)
		{
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.finish_time == _finish_time)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		public NetworkVideo GetByPlayer_Xp(System.Single _player_xp)
		{
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.player_xp == _player_xp)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		public NetworkVideo GetByYoutuber_Xp(System.Single _youtuber_xp)
		{
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.youtuber_xp == _youtuber_xp)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		public NetworkVideo GetByFollowers(System.Single _followers)
		{
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.followers == _followers)
				{ 
					return pair.Value; 
				}
			}
			return null;
		}
		/// <summary>
		/// Unlike GetByYoutuber, this keeps scanning and returns the last match in enumeration
		/// order, or null.
		/// </summary>
		public NetworkVideo GetLastByYoutuber(YoutuberID _youtuber)
		{
            NetworkVideo ret = null;
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.youtuber == _youtuber)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public NetworkVideo GetLastByStart_Time(System.Single _start_time)
		{
            NetworkVideo ret = null;
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.start_time == _start_time)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public NetworkVideo GetLastByFinish_Time(System.Single _finish_time)
		{
            NetworkVideo ret = null;
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.finish_time == _finish_time)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public NetworkVideo GetLastByPlayer_Xp(System.Single _player_xp)
		{
            NetworkVideo ret = null;
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.player_xp == _player_xp)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public NetworkVideo GetLastByYoutuber_Xp(System.Single _youtuber_xp)
		{
            NetworkVideo ret = null;
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.youtuber_xp == _youtuber_xp)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		public NetworkVideo GetLastByFollowers(System.Single _followers)
		{
            NetworkVideo ret = null;
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.followers == _followers)
				{ 
					ret = pair.Value; 
				}
			}
			return ret;
		}
		/// <summary>
		/// Collects every match and returns an empty list, not null, when nothing matches.
		/// </summary>
		public List<NetworkVideo> FillByYoutuber(YoutuberID _youtuber)
		{
			List<NetworkVideo> ret = new List<NetworkVideo>();
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.youtuber == _youtuber)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<NetworkVideo> FillByStart_Time(System.Single _start_time)
		{
			List<NetworkVideo> ret = new List<NetworkVideo>();
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.start_time == _start_time)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<NetworkVideo> FillByFinish_Time(System.Single _finish_time)
		{
			List<NetworkVideo> ret = new List<NetworkVideo>();
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.finish_time == _finish_time)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<NetworkVideo> FillByPlayer_Xp(System.Single _player_xp)
		{
			List<NetworkVideo> ret = new List<NetworkVideo>();
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.player_xp == _player_xp)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<NetworkVideo> FillByYoutuber_Xp(System.Single _youtuber_xp)
		{
			List<NetworkVideo> ret = new List<NetworkVideo>();
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.youtuber_xp == _youtuber_xp)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}
		public List<NetworkVideo> FillByFollowers(System.Single _followers)
		{
			List<NetworkVideo> ret = new List<NetworkVideo>();
			foreach(KeyValuePair<int, NetworkVideo> pair in data)
			{
				if(pair.Value.followers == _followers)
				{ 
					ret.Add(pair.Value); 
				}
			}
			return ret;
		}

        /// <summary>
        /// Callback for UpdateData, called once for each selected row.
        /// </summary>
        public delegate void UpdateFunction(NetworkVideo obj);
	}
}
