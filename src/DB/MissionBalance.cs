/*
 * Holds one tuning entry, made up of a string id, a float value and a description, which is read
 * from and written back to a tab-separated row. Its values can be set only by ParseData or the
 * copy constructor. FillTranslator maps header columns to the fixed field order that ParseData
 * reads.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

namespace DB {

[System.Serializable]
public class MissionBalance : DAOData {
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

	#region constructores

	public MissionBalance()  {}

	public MissionBalance(MissionBalance o)
	{
		_id = o.id;
		_value = o.value;
		_description = o.description;
	}

	#endregion

	public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
	{
		string[] values = tsv.Split('\t');
		if(values.Length < numberOfFields) 
		{
			Debug.Log("<color=yellow>Wrong parse data MissionBalance " + values.Length.ToString() + " " + numberOfFields.ToString() + "</color>");
			return false;
		}

		int i=0;

		// A translator slot of -1 means the column is absent, and the field keeps its default.
		if(traductor[i] >= 0)
		{
			_id = parsestring(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_value = parsefloat(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_description = parsestring(values[traductor[i]]);
		}
		i++;
		
		return true;
	}
	
	/// <summary>
	/// Returns the counter unchanged, since this type's id is a string.
	/// </summary>
	public int AutoIncrement(int au)
	{
		return au;
	}
	
	public override int FillTranslator(string campos, int[] translator)
	{
		// Trim drops the trailing tab that GetColumnNames writes. Example: a header of
		// description, id, value gives translator slots 1, 2, 0.
		List<string> fields = new List<string>(campos.Trim().Split('\t'));

		
		for(int i=0; i<translator.Length; i++)
		{
			translator[i] = -1;
		}
		int ii=0;
		translator[ii++] = fields.IndexOf("id");
			translator[ii++] = fields.IndexOf("value");
			translator[ii++] = fields.IndexOf("description");
		
		return fields.Count;
	}
	
	/// <summary>
	/// Each field is followed by a tab, the last one included, matching GetColumnNames. Newlines
	/// are escaped as a backslash and n so a record stays on one line.
	/// </summary>
	public override string FormatData()
	{
		StringBuilder sb = new StringBuilder();
		
		if(_id != null)
			sb.Append( _id.Replace("\n","\\n") );
			sb.Append('\t');
		sb.Append(_value);
			sb.Append('\t');
		if(_description != null)
			sb.Append( _description.Replace("\n","\\n") );
			sb.Append('\t');
			
		return sb.ToString();
	}
	
	public override string GetColumnNames()
	{
		StringBuilder sb = new StringBuilder();
		
		sb.Append("id");
		sb.Append('\t');sb.Append("value");
		sb.Append('\t');sb.Append("description");
		sb.Append('\t');
		return sb.ToString();
	}
}
}
