/*
 * Tracks research on one trend as a running score and the level that score has reached. AddScore
 * raises the score and looks up the matching level in the shared TrendInvestigationLevels table.
 * The other members read and write the record as a tab-separated row, with the same column order
 * in GetColumnNames, FillTranslator, ParseData and FormatData.
 */
using System;
using System.Text; 
using System.Linq; 
using UnityEngine; 
using System.Collections.Generic;
namespace DB{ 
[Serializable]
public class TrendInvestigation: DAOData
{

	[SerializeField] int _id;
	[SerializeField] TrendName _trend;
	[SerializeField] TrendInvestigationLevel _level;
	[SerializeField] int _current_value;

    public int id
    { 
        get  
        {
            return _id;
        } 
        // The id can be assigned only while it is still 0, so a second nonzero assignment throws;
        // ParseData and AutoIncrement write the field directly and skip this guard.
        set 
        { 
            if(_id == 0)
            {
            _id = value;
            }
            else
            {
                throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
            } 
        }
    }
    public TrendName trend
    { 
        get  
        {
            return _trend;
        } 
        set 
        { 
            _trend = value; 
        }
    }
    public TrendInvestigationLevel level
    { 
        get  
        {
            return _level;
        } 
        set 
        { 
            _level = value; 
        }
    }
    public int current_value
    { 
        get  
        {
            return _current_value;
        } 
        set 
        { 
            _current_value = value; 
        }
    }
	public TrendInvestigation()
	{
	}

	public void AddScore(int score)
	{
	    current_value += score;

	    // Picks the level row with the highest threshold not above the new score: rows with value
	    // at or below current_value are sorted in descending order and the first is taken.
	    // Example: thresholds 0, 100, 250 and a score of 120 select the 100 row. If no row
	    // qualifies, level stays unchanged; a negative score can move the level down.
	    TrendInvestigationLevels val = ManagerSingleton<DataManager>.get.db.TrendInvestigationLevels.GetData((TrendInvestigationLevels til) => { return til.value <= current_value; }, (TrendInvestigationLevels a, TrendInvestigationLevels b) => { return b.value.CompareTo(a.value); });

	    if (val != null)
	    {
	        level = val.id;
	    }
	}

	public TrendInvestigation(TrendInvestigation o)
	{
	   _id = o.id;
	   _trend = o.trend;
	   _level = o.level;
	   _current_value = o.current_value;
	}
	public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
	{
		string[] vals = tsv.Split('\t');
		if(vals.Length < numberOfFields)
		{
			Debug.Log("<color=yellow>Wrong parse data TrendInvestigation " + vals.Length.ToString() + " " + numberOfFields.ToString() + "</color>");

			return false;
		}
		int i = 0;

		// A translator slot of -1 means the column is absent from the header, and the field keeps
		// its current value.
		if(traductor[i] >= 0)
		{
		   _id = parseint(vals[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
		   _trend = parseenum<TrendName>(vals[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
		   _level = parseenum<TrendInvestigationLevel>(vals[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
		   _current_value = parseint(vals[traductor[i]]);
		}
		i++;
		return true;

	}

	public int AutoIncrement(int au)
	{
		//si el id es cero colocamos el autoincrmental
		if(_id == 0)
		{
			// Example: au 5 with id 0 sets the id to 6 and returns 6; an existing id 9 returns 10,
			// and an id below au leaves au unchanged.
			au = ++au;
			_id = au;		
		}
		else
		{
			//si el id es mayor a au, preservamos el mayor id mas uno
			//esto garantiza el autoincrmental incluso si intercambiamos tsv
			if(_id >= au)
			{
				au = _id+1;
			}
		}
		return au;
	}

	public override int FillTranslator(string campos, int[] translator)
	{
		// Trimming drops the trailing tab that GetColumnNames writes. Every slot is reset to -1
		// first, so absent columns stay marked.
		List<string> columnNames = new List<string>(campos.Trim().Split('\t'));
		for(int i = 0; i < translator.Length;i++)
		{
			translator[i] = -1;
		}
		int i1 = 0;
		translator[i1] = columnNames.IndexOf("id");
		i1++;
		translator[i1] = columnNames.IndexOf("trend");
		i1++;
		translator[i1] = columnNames.IndexOf("level");
		i1++;
		translator[i1] = columnNames.IndexOf("current_value");
		i1++;
		return columnNames.Count;
	}

	public override string FormatData()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(_id);
		sb.Append('\t');
		sb.Append(_trend);
		sb.Append('\t');
		sb.Append(_level);
		sb.Append('\t');
		sb.Append(_current_value);
		sb.Append('\t');
		return sb.ToString();
	}
	public override string GetColumnNames()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append("id");
		sb.Append('\t');
		sb.Append("trend");
		sb.Append('\t');
		sb.Append("level");
		sb.Append('\t');
		sb.Append("current_value");
		sb.Append('\t');
		return sb.ToString();
	}
}
/* fin de archivo */
} //namespace 
