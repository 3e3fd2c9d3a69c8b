/*
 * Defines a serializable row of streaming score data: an integer id, a float score, a score name
 * and an xp amount. A header line first goes through FillTranslator to map each field to its
 * column, and ParseData then reads each data row through that mapping. FormatData writes the row
 * back in the same column order that GetColumnNames lists.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB
{
	[Serializable]
	public class FameStreaming : DAOData
	{
		#region campos basicos
		[SerializeField]
		private int _id;
		[SerializeField]
		private float _score;
		[SerializeField]
		private string _score_name;
		[SerializeField]
		private int _xp;
		#endregion

		#region campos publicos
		public int id
		{
			get {return _id;}
		}

		public float score
		{
			get {return _score;}
		}

		public string score_name
		{
			get {return _score_name;}
		}

		public int xp
		{
			get {return _xp;}
		}
		#endregion

		#region constructor
		public FameStreaming()
		{
		}

		public FameStreaming(FameStreaming o)
		{

			this._id = o.id;
			this._score = o.score;
			this._score_name = o.score_name;
			this._xp = o.xp;
		}
		#endregion

		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{

			string[] st = tsv.Split('\t');
			// A row shorter than the header's field count is logged and rejected.
			if (st.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data FameStreaming " + st.Length + " " + numberOfFields + "</color>");
				return false;
			}

			int traslateIndex = 0;
			// Slots 0 to 3 map id, score, score_name and xp; a -1 slot leaves that field at its
			// default.
			if (traductor[traslateIndex] >= 0)
			{
				_id = parseint(st[traductor[traslateIndex]]);
			}
			++traslateIndex;
			if (traductor[traslateIndex] >= 0)
			{
				_score = parsefloat(st[traductor[traslateIndex]]);
			}
			++traslateIndex;
			if (traductor[traslateIndex] >= 0)
			{
				_score_name = parsestring(st[traductor[traslateIndex]]);
			}
			++traslateIndex;
			if (traductor[traslateIndex] >= 0)
			{
				_xp = parseint(st[traductor[traslateIndex]]);
			}
			++traslateIndex;
			return true;
		}

		/// <summary>
		/// Gives a row without an id the next number and returns the counter for the following row.
		/// Example: au 4 with _id 0 sets _id to 5 and returns 5; au 4 with _id 7 keeps 7 and
		/// returns 8; au 9 with _id 7 returns 9.
		/// </summary>
		public int AutoIncrement(int au)
		{
            if (_id == 0)
            {
                _id = au = ++au;
            }
            else if (_id >= au) { au = _id + 1; }
			return au;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			List<string> fields = new List<string>(campos.Trim().Split('\t'));
			for (int i = 0; i < translator.Length; ++i)
			{
				translator[i] = -1;
			}

			int index = 0;
			translator[index] = fields.IndexOf("id");
			++index;
			translator[index] = fields.IndexOf("score");
			++index;
			translator[index] = fields.IndexOf("score_name");
			++index;
			translator[index] = fields.IndexOf("xp");
			++index;
			return fields.Count;
		}

		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);
			sb.Append('\t');
			sb.Append(_score);
			sb.Append('\t');
			// Newlines become a backslash followed by n, so the name stays inside one line of
			// output; a null name leaves the cell empty.
			if(_score_name != null) {sb.Append(_score_name.Replace("\n", "\\n"));}
			sb.Append('\t');
			sb.Append(_xp);
			sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("score");
			sb.Append('\t');
			sb.Append("score_name");
			sb.Append('\t');
			sb.Append("xp");
			sb.Append('\t');
			return sb.ToString();
		}
	}
}
