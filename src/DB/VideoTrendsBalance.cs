/*
 * Holds rows of an id and a trend score, parsed from tab-separated text through a column map and
 * written back out in a fixed column order. The table class keys rows by id in a dictionary and
 * keeps a cached list of its values in dataList. Every change resets dataList to null so the next
 * Fill rebuilds it. Loading reads the header through FillTranslator, then passes each row to
 * AddParseData. Because Init marks the table read-only, Save and Delete throw before changing
 * anything.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;

namespace DB
{
    [System.Serializable]
    public class VideoTrendsBalance:DAOData
    {

        [SerializeField] int _id;
        [SerializeField] int _trend_score;

        public int id { get { return _id; } }
        public int trend_score { get { return _trend_score; } }

        public VideoTrendsBalance()
		{
        }

        public VideoTrendsBalance(VideoTrendsBalance o)
        {
            _id = o.id;
            _trend_score = o.trend_score;
        }

        /// <summary>
        /// Fields are read through traductor: slot 0 holds the column index of id and slot 1 that
        /// of trend_score, and a slot of -1 leaves that field unchanged. A row with fewer fields
        /// than numberOfFields returns false before any field is set. Example: header
        /// "trend_score\tid" gives traductor {1,0}, so row "7\t3" sets id 3 and trend_score 7.
        /// </summary>
        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] valores = tsv.Split('\t');
            if (valores.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data VideoTrendsBalance " + valores.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if (traductor[index] >= 0)
            {
                _id = parseint(valores[traductor[index]]);
            }
            index++;
            if (traductor[index] >= 0)
            {
                _trend_score = parseint(valores[traductor[index]]);
            }
            index++;
            return true;
        }

        /// <summary>
        /// A zero id takes au + 1, and that same value is returned. A nonzero id raises the
        /// returned value to one past the id only when the id is not below au. Examples: au 5 and
        /// id 0 gives id 6 and returns 6; au 5 and id 9 returns 10; au 5 and id 3 returns 5.
        /// </summary>
        public int AutoIncrement (int au)
        {
            if (_id == 0)
            {
                _id = au = au + 1;
            }
            else
            if (_id >= au)
            {
                au = _id + 1;
            }
            return au;
        }

        public override int FillTranslator(string campos, int[] translator)
        {

            // Trim removes surrounding whitespace, including a trailing newline, so the last
            // header name still matches.
            List<string> columnas = new List<string>(campos.Trim().Split('\t'));

            // Resetting every slot first leaves any slot past the two known fields at -1. IndexOf
            // also gives -1 for a missing column, and ParseData skips that field. The translator
            // needs at least two slots.
            for (int i = 0; i < translator.Length; i++)
            {
                translator[i] = -1;
            }

            int index = 0;
            translator[index] = columnas.IndexOf("id");
            index++;
            translator[index] = columnas.IndexOf("trend_score");
            index++;
            // Returns the number of header columns, not the number of matched fields.
            return columnas.Count;
        }

        public override string FormatData()
        {
            // Each value is followed by a tab, including the last, so the output lines up with
            // GetColumnNames.
            var sb = new StringBuilder();
            sb.Append(_id);
            sb.Append('\t');
            sb.Append(_trend_score);
            sb.Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            var sb = new StringBuilder();
            sb.Append("id");
            sb.Append('\t');
            sb.Append("trend_score");
            sb.Append('\t');
            return sb.ToString();
        }
    }

    public class VideoTrendsBalanceDAO : DAOTable<VideoTrendsBalance>
    {
        public delegate void UpdateFunction (VideoTrendsBalance obj);
        DAO db;

        /// <summary>
        /// Rows are keyed by id, so a later row with the same id replaces the earlier one.
        /// </summary>
        Dictionary<int, VideoTrendsBalance> data;
        public VideoTrendsBalanceDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, VideoTrendsBalance>();
            dataList = null;
            Init();
        }

        protected override void Init()
        {
            tableName = "VideoTrendsBalance";
            isReadOnly = true;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            return new VideoTrendsBalance().FillTranslator(campos, translator);
        }

        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            // A short row, which ParseData rejects, is skipped.
            VideoTrendsBalance pnew = new VideoTrendsBalance();
            if (!pnew.ParseData(lineData, translator, numberOfFields)) return;
            data[pnew.id] = pnew;

            if (pnew.id > au)
            {
                au = pnew.id;
            }
        }

        /// <summary>
        /// Builds a new list on every call, whereas Fill returns the shared cached list.
        /// </summary>
        public override List<VideoTrendsBalance> GetListData()
        {
            return data.Values.ToList();
        }

        public override string GetColumnNamesFormat()
        {
            return new VideoTrendsBalance().GetColumnNames();
        }

        public override void Clean()
        {
            // The cache must be dropped as well, or Fill would keep returning the cleared rows.
            data.Clear();
            dataList = null;
        }

        public override void FinishLoad()
        {

        }

        void AutoIncrement(VideoTrendsBalance o)
        {
            au = o.AutoIncrement(au);
        }

        public virtual void Save(VideoTrendsBalance o, bool autoinc = true)
        {
            // This check comes before AutoIncrement, so on this table neither the object nor au is
            // changed before the throw.
            if (isReadOnly)
            {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }
            if (autoinc)
            {
                AutoIncrement(o);
            }
            data[o.id] = o;
            // Nulling the cache makes the next Fill include the saved row.
            dataList = null;
        }

        public virtual bool Delete(VideoTrendsBalance o)
        {
            if (isReadOnly)
            {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }

            if (data.ContainsKey(o.id))
            {
                data.Remove (o.id);
                dataList = null;
                return true;
            }
            return false;
        }

        public VideoTrendsBalance GetByID (int _pk)
        {
            VideoTrendsBalance o = null;
            data.TryGetValue(_pk, out o);
            return o;
        }

        /// <summary>
        /// Returns the cached instance itself, so a caller that edits this list changes what later
        /// queries see until the next rebuild.
        /// </summary>
        public List<VideoTrendsBalance> Fill ()
        {
            if (dataList == null)
            {
                dataList = data.Values.ToList();
            }
            return dataList;
        }

        public List<int> GetIdsList(System.Predicate<VideoTrendsBalance> pred)
        {
            List<int> result = new List<int>();
            Fill();
            List<VideoTrendsBalance> list = null;
            if (pred == null)
            {
                list = dataList;
            }
            else
            {
                list = dataList.FindAll(pred);
            }
            foreach (var o in list)
            {
                result.Add(o.id);
            }

            return result;
        }

        public VideoTrendsBalance GetData(System.Predicate<VideoTrendsBalance> pred, System.Comparison<VideoTrendsBalance> comp = null, bool isShuffle = false)
        {

            // Passes limit 1. With no comparison and no shuffle, FillData stops at the first
            // match. Otherwise it orders all matches and this method takes the first.
            List<VideoTrendsBalance> result = FillData(pred, comp, 1, isShuffle);
            if (result.Count > 0)
            {
                return result[0];
            }
            return null;
        }

		public List<VideoTrendsBalance> FillData (System.Predicate<VideoTrendsBalance> pred, System.Comparison<VideoTrendsBalance> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<VideoTrendsBalance> result = new List<VideoTrendsBalance>();
            if (pred != null)
            {
                Fill();
                // The fast path is taken only when the first match in cache order is already the
                // wanted answer.
                if (limit == 1 && !isShuffle && comp == null)
                {
                    VideoTrendsBalance o = dataList.Find(pred);
                    if (o != null)
                    {
                        result.Add(o);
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

			// Shuffle takes precedence: when both options are given, comp is ignored.
			if (isShuffle)
            {
				result.Shuffle ();
            }
			else
			if (comp != null)
            {
				result.Sort (comp);
            }

			// Trimming happens for limits above 0. Example: 10 matches with limit 3 calls
			// RemoveRange(3, 7) and keeps 3. A limit of 0 or -1 keeps the whole list.
			if (limit > 0 && limit < result.Count)
            {
				result.RemoveRange (limit, (result.Count - limit));
            }
			
			return result;
		}

        public void UpdateData (UpdateFunction _updateFunc, System.Predicate<VideoTrendsBalance> pred)
        {
            // The update function changes the stored objects in place. Changing an id this way
            // does not re-key the dictionary.
            Fill();
            List<VideoTrendsBalance> list = null;
            if (pred == null)
            {
                list = dataList;
            }
            else
            {
                list = dataList.FindAll(pred);
            }
            if (_updateFunc != null)
            {
                foreach (var o in list)
                {
                    _updateFunc(o);
                }
            }
        }

        public void DeleteData(System.Predicate<VideoTrendsBalance> pred)
        {
            Fill();
            List<VideoTrendsBalance> list = null;
            if (pred == null)
            {
                list = dataList;
            }
            else
            {
                list = dataList.FindAll(pred);
            }
            // Delete only resets the dataList field, so the list being iterated is not altered
            // during the loop. On this read-only table the first Delete throws.
            foreach (var o in list)
            {
                Delete(o);
            }
        }

        public VideoTrendsBalance GetByTrend_Score (int _trend_score)
        {
            // Returns the first match in dictionary enumeration order, checking entries one by
            // one.
            foreach (var kvp in data)
            {
                if (kvp.Value.trend_score == _trend_score)
                {
                    return kvp.Value;
                }
            }
            return null;
        }


        //Son metodos que devuelven o el ultimo de cierto valor o los que tienen cierto valor de un campo
        //se usan usualmente para llaves foraneas

        public VideoTrendsBalance GetLastByTrend_Score (int _trend_score)
        {
            VideoTrendsBalance result = null;
            // Every entry is visited, so each later match overwrites result and the last match in
            // enumeration order is returned.
            foreach (var kvp in data)
            {
                if (kvp.Value.trend_score == _trend_score)
                {
                    result = kvp.Value;
                }
            }
            return result;
        }

        public List<VideoTrendsBalance> FillByTrend_Score (int _trend_score)
        {
            // Collects every match into a new list in enumeration order; the list is empty when
            // nothing matches.
            List<VideoTrendsBalance> result = new List<VideoTrendsBalance>();
            foreach (var kvp in data)
            {
                if (kvp.Value.trend_score == _trend_score)
                {
                    result.Add (kvp.Value);
                }
            }
            return result;
        }


    }
}
