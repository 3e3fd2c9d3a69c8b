/*
 * Holds one balance setting, a string id with an integer value and a description, and converts it
 * to and from a tab-separated line using the same translator scheme as the other table rows. The
 * properties are read-only, so values enter only through ParseData or the copy constructor.
 */
using System;
using System.Linq;
using System.Text;

namespace DB
{
	[System.Serializable]
    public class GameBalance : DAOData
	{
		[UnityEngine.SerializeField]
		private string _id;

		[UnityEngine.SerializeField]
		private int _value;

		[UnityEngine.SerializeField]
		private string _description;



		public string id
		{
			get { return _id; }
		}

		public int value
		{
			get { return _value; }
		}

		public string description
		{
			get { return _description; }
		}

		
		public GameBalance() { }

		public GameBalance(GameBalance o)
		{
			_id = o.id;
			_value = o.value;
			_description = o.description;
		}

		/// <summary>
		/// Translator slots are 0 for id, 1 for value and 2 for description. A slot of -1 leaves
		/// that field unchanged, and a row that is too short is rejected with false.
		/// </summary>
		public override bool ParseData(string tsv,int[] traductor,int numberOfFields)
		{
			string[] fields = tsv.Split('\t');

			if (fields.Length < numberOfFields)
			{
				UnityEngine.Debug.Log("<color=yellow>Wrong parse data GameBalance " + fields.Length + " " + numberOfFields + "</color>");
				return false;
			}

			int itab = 0;
			if (traductor[itab] >= 0)
			{
				_id = (parsestring(fields[traductor[itab]]));
			}
			itab++;
			if (traductor[itab] >= 0)
			{
				_value = (parseint(fields[traductor[itab]]));
			}
			itab++;
			if (traductor[itab] >= 0)
			{
				_description = (parsestring(fields[traductor[itab]]));
			}
			itab++;

			return true;
		}
		/// <summary>
		/// Ids here are strings, so the counter passes through unchanged.
		/// </summary>
		public int AutoIncrement(int au) {
			return au;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			var columns = campos.Trim().Split('\t').ToList();
			for(int i=0;i<translator.Length;i++)
			{
				translator[i]=-1;
			}
			int itab=0;
			translator[itab]=columns.IndexOf("id");
			itab++;
			translator[itab]=columns.IndexOf("value");
			itab++;
			translator[itab]=columns.IndexOf("description");
			itab++;
			return columns.Count;
		}

		public override string FormatData()
		{
			StringBuilder builder = new StringBuilder();

			// A null string is written as an empty column. Newlines are written as a backslash
			// followed by n, which keeps each record on a single line.
			if (_id!=null)
				builder.Append(_id.Replace("\n", "\\n"));
			builder.Append('\t');
			builder.Append(_value);
			builder.Append('\t');
			if (_description!=null)
				builder.Append(_description.Replace("\n", "\\n"));
			builder.Append('\t');


			return builder.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder builder = new StringBuilder();

			builder.Append("id");
			builder.Append('\t');
			builder.Append("value");
			builder.Append('\t');
			builder.Append("description");
			builder.Append('\t');


			return builder.ToString();

		}



	}
}
