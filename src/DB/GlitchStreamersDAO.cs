/*
 * Keeps GlitchStreamers rows in memory, keyed by integer id, and answers lookups and filtered
 * queries over them. Rows enter through FillTranslator, which maps header columns, and then
 * AddParseData once per data line. At run time, Save and Delete change the dictionary. Most query
 * methods go through Fill, which builds a cached list of the dictionary values on first use; Save,
 * Delete and Clean drop that cache so the next Fill rebuilds it. The GetBy, GetLastBy and FillBy
 * helpers scan the dictionary directly and never touch the cache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
namespace DB
{
	public class GlitchStreamersDAO : DAOTable<GlitchStreamers>
	{
		private DAO db;
		//para acceder a los datos por la clave primaria
		private Dictionary<int,GlitchStreamers> data;
		

		public GlitchStreamersDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int,GlitchStreamers>();
			// Null marks the cached list as not built; Fill creates it on first use.
			dataList = null;
			// Init sets the table name and marks the table writable, which Save and Delete check
			// before changing anything.
			Init();
		}

		
		protected override void Init()
		{
			tableName = "GlitchStreamers";
			isReadOnly = false;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			GlitchStreamers x = new GlitchStreamers();
			// A throwaway record does the column mapping, since the mapping depends only on the
			// record type's column list and not on any row's values.
			return x.FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			GlitchStreamers o = new GlitchStreamers();
			// Lines the record rejects are skipped without error, and a row whose id is already
			// present replaces the earlier one.
			if (!o.ParseData(lineData, translator, numberOfFields)) return;

			//añadimos el orden
			data[o.id] = o;

			// After a load, au holds the largest id parsed; for example, ids 3, 7 and 5 leave it
			// at 7. Save later hands it to the record's AutoIncrement.
			if (o.id > au)
				au = o.id;
		}

		public override List<GlitchStreamers> GetListData()
		{
			// Builds a new list on every call, unlike Fill, which returns the shared cached one.
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			GlitchStreamers x = new GlitchStreamers();
			return x.GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad()
		{
			
		}

		private void AutoIncrement(GlitchStreamers o)
		{
			// The record's AutoIncrement decides about its own id and returns the value that
			// replaces au.
			au = o.AutoIncrement(au);
		}

		/// <summary>
		/// With autoinc true (the default) the record goes through AutoIncrement first. Throws
		/// ArgumentException when the table is read-only.
		/// </summary>
		public virtual void Save(GlitchStreamers o, bool autoinc=true)
		{
			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if (autoinc)
				AutoIncrement(o);

			// Stores under the id as it stands after AutoIncrement, overwriting any entry with
			// that id, so the record must carry its final id by this point.
			data[o.id] = o;
			//por si tenemos la lista rellenada
			dataList = null;
			
		}

		/// <summary>
		/// Removes by id only, so a stored record with the same id goes even if it is a different
		/// object. Returns false when the id is absent and throws on a read-only table.
		/// </summary>
		public virtual bool Delete(GlitchStreamers o)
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

		public GlitchStreamers GetByID(int _pk)
		{
			GlitchStreamers o = null;
			// An unknown key leaves o null, so GetByID returns null instead of throwing.
			data.TryGetValue(_pk, out o);

			return o;
		}

		/// <summary>
		/// The list returned is the shared cache itself. If a caller sorts it or adds to it, later
		/// FillData and GetIdsList calls see that change until the next Save, Delete or Clean.
		/// </summary>
		public List<GlitchStreamers> Fill()
		{
			if (dataList == null)
				dataList = data.Values.ToList();

			return dataList;
		}

		/// <summary>
		/// A null predicate returns every id, in the cached list's order.
		/// </summary>
		public List<int> GetIdsList(Predicate<GlitchStreamers> pred)
		{
			List<int> ids = new List<int>();
			//tenemos que rellenar pq necesitamos llamar a los datos
			Fill();

			List<GlitchStreamers> auxData = null;
		
			if (pred == null)
			{
				auxData = dataList;
			}
			else
			{
				auxData = dataList.FindAll(pred);
			}

			foreach (GlitchStreamers o in auxData)
			{
				ids.Add(o.id);
			}
			return ids;
		}

		/// <summary>
		/// Asks FillData for at most one row. With a comparison or shuffle, the whole match set is
		/// ordered before the first is taken, so the result is the smallest element under comp
		/// rather than the first one found. Returns null when nothing matches.
		/// </summary>
		public GlitchStreamers GetData(Predicate<GlitchStreamers> pred, Comparison<GlitchStreamers> comp = null, bool isShuffle = false)
		{
			List<GlitchStreamers> auxData = FillData(pred, comp, 1, isShuffle);
			if (auxData.Count > 0)
				return auxData[0];
			
			return null;
		}
		/// <summary>
		/// Always returns a new list, so sorting, shuffling or trimming it leaves the cached list
		/// untouched; a limit of zero or below means no limit.
		/// </summary>
		public List<GlitchStreamers> FillData(Predicate<GlitchStreamers> pred, Comparison<GlitchStreamers> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<GlitchStreamers> auxData = new List<GlitchStreamers>();
			
			if (pred != null)
			{
				//tenemos que rellenar pq necesitamos llamar a los datos
				Fill();

				//comprobamos si hace falta buscar todo el array o con la primera val vale
				if (limit == 1 && !isShuffle && comp == null)
				{
					GlitchStreamers val = dataList.Find(pred);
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
				// Shuffle takes priority: when isShuffle is true, comp is never applied.
				auxData.Shuffle();	
			}
			else if (comp != null)
			{
				auxData.Sort(comp);	
			}
		
			// Example: 10 matches with limit 3 call RemoveRange(3, 7) and keep the first 3; a
			// limit of -1, or of 10 or more, removes nothing.
			if (limit > 0 && limit < auxData.Count)
			{
				auxData.RemoveRange(limit, auxData.Count - limit);
			}
			
			return auxData;
		}

		/// <summary>
		/// The update function receives the stored objects themselves, so its changes show up in
		/// the dictionary without a Save. A null function leaves the call doing nothing but filling
		/// the cache.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<GlitchStreamers> pred)
		{
			//tenemos que rellenar pq necesitamos llamar a los datos
			Fill();
			
			List<GlitchStreamers> auxData = null;
		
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
				foreach (GlitchStreamers o in auxData)
				{
					_updateFunc(o);
				}
			}
		}

		/// <summary>
		/// A null predicate deletes every row.
		/// </summary>
		public void DeleteData(Predicate<GlitchStreamers> pred)
		{
			//tenemos que rellenar pq necesitamos llamar a los datos
			Fill();
			
			List<GlitchStreamers> auxData = null;
		
			if (pred == null)
			{
				auxData = dataList;
			}
			else
			{
				auxData = dataList.FindAll(pred);
			}

			// Delete nulls dataList but does not modify the list being walked, so the loop runs
			// over the snapshot taken before the first deletion.
			foreach (GlitchStreamers o in auxData)
			{
				Delete(o);
			}
		}
		
		public GlitchStreamers GetByChannel_Id(int _channel_id)
		{
			// Linear scan in the dictionary's enumeration order, returning the first match or
			// null.
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.channel_id == _channel_id)
					return pair.Value;
			}
			
			return null;
		}
		
		public GlitchStreamers GetByPerformance(float _performance)
		{
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				// Exact float equality, so only a value identical to the stored one matches.
				if (pair.Value.performance == _performance)
					return pair.Value;
			}
			
			return null;
		}

		public GlitchStreamers GetByTrend_0(TrendName _trend_0)
		{
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.trend_0 == _trend_0)
					return pair.Value;
			}
			
			return null;
		}

		public GlitchStreamers GetByTrend_1(TrendName _trend_1)
		{
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.trend_1 == _trend_1)
					return pair.Value;
			}
			
			return null;
		}

		public GlitchStreamers GetByTrend_2(TrendName _trend_2)
		{
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.trend_2 == _trend_2)
					return pair.Value;
			}
			
			return null;
		}

		public GlitchStreamers GetByScore(int _score)
		{
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.score == _score)
					return pair.Value;
			}
			
			return null;
		}

		//really bad performance
		public GlitchStreamers GetLastByChannel_Id(int _channel_id)
		{
			// Keeps overwriting _data while scanning, so the last match in enumeration order wins
			// and every row is visited even after a hit.
			GlitchStreamers _data = null;
			
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
                if (pair.Value.channel_id == _channel_id)
                    _data = pair.Value;
			}
			
			return _data;
		}
		
		//really bad performance
		public GlitchStreamers GetLastByPerformance(float _performance)
		{
			GlitchStreamers _data = null;
			
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
                if (pair.Value.performance == _performance)
                    _data = pair.Value;
			}
			
			return _data;
		}
		
		//really bad performance
		public GlitchStreamers GetLastByTrend_0(TrendName _trend_0)
		{
			GlitchStreamers _data = null;
			
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
                if (pair.Value.trend_0 == _trend_0)
                    _data = pair.Value;
			}
			
			return _data;
		}
		
		//really bad performance
		public GlitchStreamers GetLastByTrend_1(TrendName _trend_1)
		{
			GlitchStreamers _data = null;
			
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
                if (pair.Value.trend_1 == _trend_1)
                    _data = pair.Value;
			}
			
			return _data;
		}
		
		//really bad performance
		public GlitchStreamers GetLastByTrend_2(TrendName _trend_2)
		{
			GlitchStreamers _data = null;
			
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
                if (pair.Value.trend_2 == _trend_2)
                    _data = pair.Value;
			}
			
			return _data;
		}
		
		//really bad performance
		public GlitchStreamers GetLastByScore(int _score)
		{
			GlitchStreamers _data = null;
			
			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
                if (pair.Value.score == _score)
                    _data = pair.Value;
			}
			
			return _data;
		}
		

		/// <summary>
		/// Each FillBy method returns a new list of all matches, which is empty when none match.
		/// </summary>
		public List<GlitchStreamers> FillByChannel_Id(int _channel_id)
		{
			List<GlitchStreamers> tdata = new List<GlitchStreamers>();

			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.channel_id == _channel_id)
					tdata.Add(pair.Value);
			}
			
			return tdata;
		}
	
		
		public List<GlitchStreamers> FillByPerformance(float _performance)
		{
			List<GlitchStreamers> tdata = new List<GlitchStreamers>();

			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.performance == _performance)
					tdata.Add(pair.Value);
			}
			
			return tdata;
		}
	
		
		public List<GlitchStreamers> FillByTrend_0(TrendName _trend_0)
		{
			List<GlitchStreamers> tdata = new List<GlitchStreamers>();

			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.trend_0 == _trend_0)
					tdata.Add(pair.Value);
			}
			
			return tdata;
		}
	
		
		public List<GlitchStreamers> FillByTrend_1(TrendName _trend_1)
		{
			List<GlitchStreamers> tdata = new List<GlitchStreamers>();

			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.trend_1 == _trend_1)
					tdata.Add(pair.Value);
			}
			
			return tdata;
		}
	
		
		public List<GlitchStreamers> FillByTrend_2(TrendName _trend_2)
		{
			List<GlitchStreamers> tdata = new List<GlitchStreamers>();

			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.trend_2 == _trend_2)
					tdata.Add(pair.Value);
			}
			
			return tdata;
		}
	
		
		public List<GlitchStreamers> FillByScore(int _score)
		{
			List<GlitchStreamers> tdata = new List<GlitchStreamers>();

			foreach (KeyValuePair<int,GlitchStreamers> pair in data)
			{
				if (pair.Value.score == _score)
					tdata.Add(pair.Value);
			}
			
			return tdata;
		}

		/// <summary>
		/// Callback type for UpdateData, which calls it once for each selected record.
		/// </summary>
		public delegate void UpdateFunction(GlitchStreamers obj);
	}
	
}
