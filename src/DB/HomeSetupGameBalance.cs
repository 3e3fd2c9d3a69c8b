/*
 * Defines one row of the HomeSetupGameBalance table and converts it to and from tab-separated
 * text. FillTranslator maps header names to column positions, and ParseData uses that map to read
 * a line into the six fields. FormatData and GetColumnNames write the fields back in one fixed
 * order, and all four methods must keep that same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using DB;
namespace DB
{
	[Serializable]
	public class HomeSetupGameBalance: DAOData
	{
		[SerializeField]
		string _id;
		public string id => _id;

		[SerializeField]
		SetupBonusID _bonus_id;
		public SetupBonusID bonus_id => _bonus_id;

		[SerializeField]
		int _min_amount;
		public int min_amount => _min_amount;

		[SerializeField]
		int _max_amount;
		public int max_amount => _max_amount;

		[SerializeField]
		float _bonus_value;
		public float bonus_value => _bonus_value;

		[SerializeField]
		string _target;
		public string target => _target;

		public HomeSetupGameBalance(){}                
		/// <summary>
		/// Copies each of the six fields from another row.
		/// </summary>
		public HomeSetupGameBalance(HomeSetupGameBalance o){
			_id = o.id;
			_bonus_id = o.bonus_id;
			_min_amount = o.min_amount;
			_max_amount = o.max_amount;
			_bonus_value = o.bonus_value;
			_target = o.target;
		}

		public override bool ParseData(string tsv, int[] traductor , int numberOfFields)
		{
			const char sep = '\t';
			string[] fields = tsv.Split(sep);
			// A line with fewer tab-separated fields than expected is logged and rejected, leaving
			// this object unchanged.
			if (fields.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data HomeSetupGameBalance "+fields.Length.ToString()+" "+numberOfFields.ToString()+"</color>");		
				return false;
			}
			int i = 0;
			// Slot i of traductor belongs to the i-th field in FillTranslator's order. A value of
			// -1 means the column is absent, and the field keeps its default.
			if( traductor[i]>=0 ) { _id = parsestring(fields[traductor[i]]); } i++;
			if( traductor[i]>=0 ) { _bonus_id = parseenum<SetupBonusID>(fields[traductor[i]]); } i++;
			if( traductor[i]>=0 ) { _min_amount = parseint(fields[traductor[i]]); } i++;
			if( traductor[i]>=0 ) { _max_amount = parseint(fields[traductor[i]]); } i++;
			if( traductor[i]>=0 ) { _bonus_value = parsefloat(fields[traductor[i]]); } i++;
			if( traductor[i]>=0 ) { _target = parsestring(fields[traductor[i]]); } i++;
			return true;
		}

		//autoincrement int
		public int AutoIncrement(int au)
		{
			// Returns its argument unchanged.
			return au;
		}

		//traductor from string columnname to fieldindex
		public override int FillTranslator(string campos, int[] translator)
		{
			// For example, a header with the columns bonus_id, id, min_amount gives translator [1,
			// 0, 2, -1, -1, -1] and returns 3. A duplicated name resolves to its first position.
			List<string> translatorString = new List<string>(campos.Trim().Split('\t'));
			// Every slot starts at -1, so unnamed slots read as absent; translator needs at least
			// six slots.
			for(int i =0 ; i < translator.Length ;i++)
			{
				 translator[i]=-1;
			}
			int index = 0;
				translator[index] = translatorString.IndexOf("id"); index++; 
				translator[index] = translatorString.IndexOf("bonus_id"); index++; 
				translator[index] = translatorString.IndexOf("min_amount"); index++; 
				translator[index] = translatorString.IndexOf("max_amount"); index++; 
				translator[index] = translatorString.IndexOf("bonus_value"); index++; 
				translator[index] = translatorString.IndexOf("target"); index++; 
			return translatorString.Count;
		}
		//turn to string with format to save
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
		// Newlines in strings are written as a backslash followed by n, so a row stays on one
		// line. Each field, including the last, is followed by a tab.
		if(_id!= null){ sb.Append(_id.Replace("\n","\\n"));}sb.Append('\t');
		// The enum is written by its name, and the numbers are formatted with the current culture.
		sb.Append(_bonus_id); sb.Append('\t');
		sb.Append(_min_amount); sb.Append('\t');
		sb.Append(_max_amount); sb.Append('\t');
		sb.Append(_bonus_value); sb.Append('\t');
		if(_target!= null){ sb.Append(_target.Replace("\n","\\n"));}sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			// Same column order and trailing tab as FormatData, so a header and its rows line up.
			sb.Append("id");sb.Append('\t');
			sb.Append("bonus_id");sb.Append('\t');
			sb.Append("min_amount");sb.Append('\t');
			sb.Append("max_amount");sb.Append('\t');
			sb.Append("bonus_value");sb.Append('\t');
			sb.Append("target");sb.Append('\t');
			return sb.ToString();
		}
	}
}
