/*
 * Holds one row of a per-day counter table (an id, an in-game day and an amount) and converts it
 * to and from a tab-separated line. FillTranslator runs once on the header line to map each field
 * to a column index. ParseData then uses that map for every data row. FormatData writes the fields
 * back in the same order that GetColumnNames lists them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace DB
{
	[System.Serializable]
	public class FountainAmount : DAOData
	{
		[SerializeField]
		private int _id;
		[SerializeField]
		private int _day;
		[SerializeField]
		private int _amount;

		public int  id
		{
			get{
				return _id;
			}

			set{
				// The id can be assigned only while it is still zero. ParseData and the copy
				// constructor write _id directly, so they can overwrite it.
				if(_id!=0) throw new System.ArgumentException("no puedes cambiar el id una vez establecido","original");
				_id = value;
			}

		}

		public int  day
		{
			get{
				return _day;
			}

			set{
				_day = value;
			}

		}

		public int  amount
		{
			get{
				return _amount;
			}

			set{
				_amount = value;
			}

		}
		public FountainAmount() {
		}

		public FountainAmount(FountainAmount o) {
			_id = o.id;
			_day = o.day;
			_amount = o.amount;
		}

		/// <summary>
		/// traductor holds slot 0 for id, 1 for day and 2 for amount, each giving a column index. A
		/// slot of -1 leaves that field unchanged. When a row is too short, nothing is assigned and
		/// false is returned.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor,int numberOfFields) {
			string[] fields = tsv.Split('\t');

			if (fields.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data FountainAmount " + fields.Length + " " + numberOfFields + "</color>");
				return false;
			}

			int itab = 0;
			if (traductor[itab] >= 0) {
				_id = (parseint(fields[traductor[itab]]));
			}
			itab++;
			if (traductor[itab] >= 0) {
				_day = (parseint(fields[traductor[itab]]));
			}
			itab++;
			if (traductor[itab] >= 0) {
				_amount = (parseint(fields[traductor[itab]]));
			}
			itab++;

			return true;
		}
		/// <summary>
		/// With au=5, an id of 0 becomes 6 and 6 is returned. An existing id of 9 returns 10, and
		/// an id below 5 returns 5 unchanged.
		/// </summary>
		public int AutoIncrement(int au) {
        
            if (_id==0) {
                _id = ++au;
            } else if (_id >= au) {
                au = _id+1;
            }
			return au;
        
		}

		public override int FillTranslator(string campos,int[] translator)
		{
			List<string> columns = new List<string>(campos.Trim().Split('\t'));
			// Every slot starts at -1, so a column missing from the header stays unmapped. The
			// translator needs at least three slots.
			for(int i=0;i<translator.Length;i++)
			{
				translator[i]=-1;
			}
			int itab=0;
			translator[itab]=columns.IndexOf("id");
			itab++;
			translator[itab]=columns.IndexOf("day");
			itab++;
			translator[itab]=columns.IndexOf("amount");
			itab++;
			return columns.Count;
		}

		public override string FormatData()
		{
			StringBuilder builder = new StringBuilder();

			builder.Append(_id);
			builder.Append('\t');
			builder.Append(_day);
			builder.Append('\t');
			builder.Append(_amount);
			// The line ends with a trailing tab, matching GetColumnNames.
			builder.Append('\t');


			return builder.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder builder = new StringBuilder();

			builder.Append("id");
			builder.Append('\t');
			builder.Append("day");
			builder.Append('\t');
			builder.Append("amount");
			builder.Append('\t');


			return builder.ToString();

		}



	}
}
