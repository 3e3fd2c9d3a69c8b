/*
 * Holds one row of the engagement table: an EngagementAction id with an integer value, a daily
 * limit, a comments key and a comments amount. FillTranslator maps the header columns to the five
 * field slots, and ParseData reads each line through that map. FormatData writes the fields back
 * in GetColumnNames order, so its output reads back through the same pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace DB {
	[System.Serializable]
	public class SubsEngagement : DAOData  {


		[SerializeField]
    	private EngagementAction _id;
    	[SerializeField]
    	private int _value;
    	[SerializeField]
    	private int _DailyLimit;
    	[SerializeField]
    	private string _comments_key;
    	[SerializeField]
    	private int _comments_amount;


    	public EngagementAction id { get { return _id; } }

    	public int value { get { return _value; } }

    	public int DailyLimit { get { return _DailyLimit; } }

    	public string comments_key { get { return _comments_key; } }

    	public int comments_amount { get { return _comments_amount; } }

    	public SubsEngagement() { }


    	/// <summary>
    	/// Copies all five values; strings and enum values are immutable, so the copy shares
    	/// nothing that can change.
    	/// </summary>
    	public SubsEngagement( SubsEngagement o) {
			_id = o.id;
			_value = o.value;
			_DailyLimit = o.DailyLimit;
			_comments_key = o.comments_key;
			_comments_amount = o.comments_amount;
		}


		/// <summary>
		/// Returns false, with the fields unchanged, when the line has fewer cells than
		/// numberOfFields. traductor needs five entries, and a negative entry leaves its field at
		/// its current value.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] dato = tsv.Split('\t');
			if (dato.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data SubsEngagement " + dato.Length + " " + numberOfFields + "</color>");
				return false;
			}

			int index = 0;
			if (traductor[index]>=0) { 
				// The id cell is read as an EngagementAction through parseenum rather than as a
				// plain number.
				this._id = parseenum<EngagementAction>(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._value = parseint(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._DailyLimit = parseint(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._comments_key = parsestring(dato[traductor[index]]); 
			}
			index++;
			if (traductor[index]>=0) { 
				this._comments_amount = parseint(dato[traductor[index]]); 
			}
			index++;
			


			return true;
		}
		
		/// <summary>
		/// Returns the counter unchanged and never assigns an id, so ids here come only from parsed
		/// data.
		/// </summary>
		public int AutoIncrement(int au) {
			return au;
		}

		


		public override int FillTranslator(string campos, int[] translator)
		{
			
        	// Trim removes the trailing tab that GetColumnNames writes, and any name missing from
        	// the header stays -1.
        	List<string> campo = new List<string>(campos.Trim().Split('\t'));
			for (int i = 0; i < translator.Length; i++) { translator[i] = -1; }

			int index = 0;
			translator[index] = campo.IndexOf("id");
			index++;			translator[index] = campo.IndexOf("value");
			index++;			translator[index] = campo.IndexOf("DailyLimit");
			index++;			translator[index] = campo.IndexOf("comments_key");
			index++;			translator[index] = campo.IndexOf("comments_amount");
			index++;			

			return campo.Count;
		}


		public override string FormatData()
		{
			StringBuilder tsv = new StringBuilder();
			// Append writes the enum through its ToString text and the integers in decimal.
			tsv.Append(_id);
			tsv.Append('\t');
			
			tsv.Append(_value);
			tsv.Append('\t');
			
			tsv.Append(_DailyLimit);
			tsv.Append('\t');
			
			// A null key becomes an empty cell, and newlines are written as backslash-n. A tab
			// follows every field, the last one too.
			if (_comments_key!=null) { 
				tsv.Append(_comments_key.Replace("\n","\\n"));
				}
			tsv.Append('\t');
			
			tsv.Append(_comments_amount);
			tsv.Append('\t');

			return tsv.ToString();
		}


		public override string GetColumnNames()
		{
			StringBuilder tsv = new StringBuilder();
			tsv.Append("id");
			tsv.Append('\t');
			tsv.Append("value");
			tsv.Append('\t');
			tsv.Append("DailyLimit");
			tsv.Append('\t');
			tsv.Append("comments_key");
			tsv.Append('\t');
			tsv.Append("comments_amount");
			tsv.Append('\t');

			return tsv.ToString();
		}








	}// SubsEngagement class

}// namespace
