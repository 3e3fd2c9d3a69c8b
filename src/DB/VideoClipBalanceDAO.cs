/*
 * Holds VideoClipBalance rows in memory, keyed by their VideoClipQuality id, and answers lookups
 * by id, predicate, name or points. Rows arrive one text line at a time through AddParseData into
 * the dictionary. Fill builds a cached list copy of the dictionary values in dataList, and every
 * change to the dictionary resets that cache to null. Init marks the table read-only, so while
 * that flag holds, Save and Delete throw. The query methods return the stored row objects
 * themselves, so changes made to them are visible to later lookups.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace DB
{
	public class VideoClipBalanceDAO : DAOTable<VideoClipBalance>
	{
		DAO db;
		private Dictionary<VideoClipQuality, VideoClipBalance> data;

		public VideoClipBalanceDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<VideoClipQuality, VideoClipBalance>();
			dataList = null;
			Init();
		}

		protected override void Init()
		{
			tableName = "VideoClipBalance";
			isReadOnly = true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			return new VideoClipBalance().FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			VideoClipBalance tmp = new VideoClipBalance();
			if (!tmp.ParseData(lineData, translator, numberOfFields)) return;
			// Lines that fail to parse are skipped without notice, and a later line with the same
			// id replaces the earlier row.
			data[tmp.id] = tmp;
		}

		public override List<VideoClipBalance> GetListData()
		{
			// Unlike Fill, this builds a new list on every call and does not touch the dataList
			// cache.
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			return new VideoClipBalance().GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			// The cache is reset together with the dictionary so that Fill does not return rows
			// that were cleared.
			dataList = null;
		}

		public override void FinishLoad()
		{

		}

		void AutoIncrement(VideoClipBalance o)
		{

		}

		public virtual void Save(VideoClipBalance o, bool autoinc = true)
		{
			if (isReadOnly)
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if (autoinc)
				AutoIncrement(o);

			data[o.id] = o;
			// Resetting the cache makes the next Fill rebuild the list and include the saved row.
			dataList = null;
		}

		public virtual bool Delete(VideoClipBalance o)
		{
			if (isReadOnly)
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if (data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		public VideoClipBalance GetByID(VideoClipQuality _pk)
		{
			VideoClipBalance result = null;
			// TryGetValue leaves result null when the id is absent, so an unknown id returns null
			// instead of throwing.
			data.TryGetValue(_pk, out result);
			return result;
		}

		public List<VideoClipBalance> Fill()
		{
			// The list is rebuilt only after a reset, so repeated queries share one list until the
			// dictionary changes.
			if (dataList == null)
			{
				dataList = data.Values.ToList();

			}
			return dataList;
		}

		public List<VideoClipQuality> GetIdsList(Predicate<VideoClipBalance> pred)
		{
			List<VideoClipQuality> lstTmp = new List<VideoClipQuality>();
			Fill();
			List<VideoClipBalance> lstVideoClipBalance = null;
			// A null predicate selects every row, so every id is returned.
			if (pred == null)
				lstVideoClipBalance = dataList;
			else
				lstVideoClipBalance = dataList.FindAll(pred);

			foreach (VideoClipBalance d in lstVideoClipBalance)
			{
				lstTmp.Add(d.id);
			}

			return lstTmp;
		}


		public VideoClipBalance GetData(Predicate<VideoClipBalance> pred, Comparison<VideoClipBalance> comp = null, bool isShuffle = false)
		{
			// Asking for a limit of 1 lets FillData take its single-Find fast path when no sort or
			// shuffle is requested.
			List<VideoClipBalance> result = FillData(pred, comp, 1, isShuffle);
			if (result.Count > 0)
				return result[0];
			else
				return null;
		}

		public List<VideoClipBalance> FillData(Predicate<VideoClipBalance> pred, Comparison<VideoClipBalance> comp = null, int limit = -1, bool isShuffle = false)
		{

			List<VideoClipBalance> result = new List<VideoClipBalance>();
			if (pred != null)
			{
				Fill();
				// With no ordering requested, the first match in dictionary order is enough, which
				// avoids collecting every match.
				if (limit == 1 && !isShuffle && comp == null)
				{
					VideoClipBalance tmp = dataList.Find(pred);
					if (tmp != null)
						result.Add(tmp);
				}
				else
					result.AddRange(dataList.FindAll(pred));
			}
			else
				result.AddRange(Fill());

			// Shuffle takes precedence, so any comparison passed along with isShuffle is ignored.
			if (isShuffle)
				result.Shuffle();
			else if (comp != null)
				result.Sort(comp);

			// For example, limit 2 with 5 results removes 3 items starting at index 2 and keeps
			// the first two. A limit of zero or less keeps everything.
			if (limit > 0 && limit < result.Count)
				result.RemoveRange(limit, result.Count - limit);

			return result;
		}

		public delegate void UpdateFunction(VideoClipBalance obj);
		/// <summary>
		/// With a null predicate every row is updated, and the edits act on the stored objects
		/// themselves.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<VideoClipBalance> pred)
		{
			Fill();
			List<VideoClipBalance> lstVideoClipBalance = null;
			if (pred == null)
				lstVideoClipBalance = dataList;
			else
				lstVideoClipBalance = dataList.FindAll(pred);

			if (_updateFunc != null)
			{
				foreach (VideoClipBalance d in lstVideoClipBalance)
				{
					_updateFunc(d);

				}
			}
		}

		public void DeleteData(Predicate<VideoClipBalance> pred)
		{
			Fill();
			List<VideoClipBalance> lstVideoClipBalance = null;
			if (pred == null)
				lstVideoClipBalance = dataList;
			else
				lstVideoClipBalance = dataList.FindAll(pred);

			// The loop walks a local list reference, so Delete resetting dataList to null does not
			// disturb it.
			foreach (VideoClipBalance d in lstVideoClipBalance)
			{
				Delete(d);

			}
		}

		public VideoClipBalance GetByName(string _name)
		{
			// This returns the first match in dictionary enumeration order, while GetLastByName
			// keeps the final match. With two rows named "a", each method can return a different
			// row.
			foreach (KeyValuePair<VideoClipQuality, VideoClipBalance> element in data)
			{
				if (element.Value.name == _name)
					return element.Value;
			}
			return null;
		}

		public VideoClipBalance GetByPoints(int _points)
		{
			foreach (KeyValuePair<VideoClipQuality, VideoClipBalance> element in data)
			{
				if (element.Value.points == _points)
					return element.Value;
			}
			return null;
		}

		public VideoClipBalance GetLastByName(string _name)
		{
			VideoClipBalance tmp = null;
			foreach (KeyValuePair<VideoClipQuality, VideoClipBalance> element in data)
			{
				if (element.Value.name == _name)
					tmp = element.Value;
			}
			return tmp;
		}

		public VideoClipBalance GetLastByPoints(int _points)
		{
			VideoClipBalance tmp = null;
			foreach (KeyValuePair<VideoClipQuality, VideoClipBalance> element in data)
			{
				if (element.Value.points == _points)
					tmp = element.Value;
			}
			return tmp;
		}

		public List<VideoClipBalance> FillByName(string _name)
		{
			List<VideoClipBalance> lst = new List<VideoClipBalance>();
			foreach (KeyValuePair<VideoClipQuality, VideoClipBalance> element in data)
			{
				if (element.Value.name == _name)
					lst.Add(element.Value);
			}
			return lst;
		}

		public List<VideoClipBalance> FillByPoints(int _points)
		{
			List<VideoClipBalance> lst = new List<VideoClipBalance>();
			foreach (KeyValuePair<VideoClipQuality, VideoClipBalance> element in data)
			{
				if (element.Value.points == _points)
					lst.Add(element.Value);
			}
			return lst;
		}

	}
}
