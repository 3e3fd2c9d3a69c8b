/*
 * Holds one GoalsBalance row (a string id, a float value and a description) and converts it to and
 * from tab-separated text. FillTranslator reads a header line into a column map, which ParseData
 * then uses for each data line. FormatData and GetColumnNames write the same three columns back in
 * one fixed order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Linq;
namespace DB
{
	[Serializable]
	public class GoalsBalance : DAOData
	{
		[SerializeField]
		private string _id;
		[SerializeField]
		private float _value;
		[SerializeField]
		private string _description;

		public string id
		{
			get { return _id; }
		}
		public float value
		{
			get { return _value; }
		}
		public string description
		{
			get { return _description; }
		}

		//dummycontructor
		public GoalsBalance()
		{
		}
		
		//copy contructor
		public GoalsBalance(GoalsBalance o)
		{
			_id = o.id;
			_value = o.value;
			_description = o.description;
		}

		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] campos = tsv.Split('\t');
			if (campos.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data GoalsBalance " +
								   campos.Length.ToString() + " " + numberOfFields.ToString() + "</color>");
				return false;
			}

			int cont=0;
			// Slot 0 of traductor is id, slot 1 value and slot 2 description; a -1 slot means the
			// column is absent, and the field keeps its default.
			if (traductor[cont] >= 0)
				_id = parsestring(campos[traductor[cont]]); 
			cont++;
			if (traductor[cont] >= 0)
				_value = parsefloat(campos[traductor[cont]]); 
			cont++;
			if (traductor[cont] >= 0)
				_description = parsestring(campos[traductor[cont]]); 
			cont++;
			
			return true;
		}
		
		/// <summary>
		/// The id is a string, so nothing is assigned and au comes back unchanged.
		/// </summary>
		public int AutoIncrement(int au)
		{
			return au;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			// Example: the header "description\tid\tvalue" gives translator [1, 2, 0] and returns
			// 3, the cell count ParseData later requires per line.
			List<string> fields = new List<string>(campos.Trim().Split('\t'));
			
			for (int cont = 0; cont < translator.Length; cont++)
				translator[cont] = -1;
			
			int cont2 = 0;
			translator[cont2] = fields.IndexOf("id");cont2++;
			translator[cont2] = fields.IndexOf("value");cont2++;
			translator[cont2] = fields.IndexOf("description");cont2++;
			
			return fields.Count;
		}

		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			
			// Null strings become empty cells, and newlines are written as a backslash followed by
			// n so each row stays on one line. Every column, the last one included, is followed by
			// a tab.
			if (_id != null)
				sb.Append(_id.Replace("\n", "\\n"));
			sb.Append('\t');
			sb.Append(_value);
			sb.Append('\t');
			if (_description != null)
				sb.Append(_description.Replace("\n", "\\n"));
			sb.Append('\t');
			
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append("id");
			sb.Append('\t');
			sb.Append("value");
			sb.Append('\t');
			sb.Append("description");
			sb.Append('\t');
			
			return sb.ToString();
		}
	}
}
