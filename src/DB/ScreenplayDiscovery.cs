/*
 * Holds one row of the ScreenplayDiscovery table, an id plus five integer counters, and converts
 * it to and from tab-separated text. FillTranslator maps header column names to positions in a
 * translator array, which ParseData then uses to read each field from a data line. FormatData and
 * GetColumnNames write the fields back out in the same fixed order.
 */
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace DB
{

[Serializable]
public class ScreenplayDiscovery : DAOData 
{
	[SerializeField]
	private string _id;
	public string id 
	{ 
		get { return this._id; }
		set 
		{
			// id is write-once: assignment succeeds only while _id is null and throws afterwards,
			// though the copy constructor and ParseData set _id directly and bypass this check.
			if (this._id == null)
			{
				_id = value;
			} else {
				throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
			}
		}
	}
	[SerializeField]
	private int _level;
	public int level 
	{ 
		get { return this._level; }
		set { this._level = value;}
	}
	[SerializeField]
	private int _num_videos_total;
	public int num_videos_total 
	{ 
		get { return this._num_videos_total; }
		set { this._num_videos_total = value;}
	}
	[SerializeField]
	private int _num_videos_level;
	public int num_videos_level 
	{ 
		get { return this._num_videos_level; }
		set { this._num_videos_level = value;}
	}
	[SerializeField]
	private int _accum_score;
	public int accum_score 
	{ 
		get { return this._accum_score; }
		set { this._accum_score = value;}
	}
	[SerializeField]
	private int _tier;
	public int tier 
	{ 
		get { return this._tier; }
		set { this._tier = value;}
	}

public ScreenplayDiscovery()
{
}

public ScreenplayDiscovery(ScreenplayDiscovery o)
{
	this._id = o.id;
	this._level = o.level;
	this._num_videos_total = o.num_videos_total;
	this._num_videos_level = o.num_videos_level;
	this._accum_score = o.accum_score;
	this._tier = o.tier;
}

public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
{
	// split the line in fields and do the assignment
	string[] parts = tsv.Split('\t');
	// Lines with fewer fields than numberOfFields are logged and rejected, so the caller can skip
	// them.
	if (parts.Length < numberOfFields)
	{
		Debug.Log("<color=yellow>Wrong parse data ScreenplayDiscovery " + parts.Length + " " + numberOfFields + "</color>");
		return false;
	}
	// traductor holds, for each field in the fixed order id, level, num_videos_total,
	// num_videos_level, accum_score, tier, the column index into parts; -1 means the column is
	// absent and the field keeps its current value.
	int j = 0;if (traductor[j]>=0)
	{
		_id = parsestring(parts[traductor[j]]);
	}
	j++;if (traductor[j]>=0)
	{
		_level = parseint(parts[traductor[j]]);
	}
	j++;if (traductor[j]>=0)
	{
		_num_videos_total = parseint(parts[traductor[j]]);
	}
	j++;if (traductor[j]>=0)
	{
		_num_videos_level = parseint(parts[traductor[j]]);
	}
	j++;if (traductor[j]>=0)
	{
		_accum_score = parseint(parts[traductor[j]]);
	}
	j++;if (traductor[j]>=0)
	{
		_tier = parseint(parts[traductor[j]]);
	}
	j++;
	return true;
}

public int AutoIncrement(int au)
{
	return au;
}

public override int FillTranslator(string campos, int[] translator)
{
	// -1 is default
	List<string> cl = new List<string>(campos.Trim().Split('\t'));
	
	// Every slot starts at -1, so fields missing from the header, and any extra slots, read as
	// absent; translator must hold at least six entries.
	for (int i = 0; i<translator.Length; i++)
	{
		translator[i] = -1;
	}
	int j = 0;
	// IndexOf also gives -1 for a missing name; for example, a header of level then id,
	// tab-separated, yields translator[0]=1 and translator[1]=0.
	translator[j] = cl.IndexOf("id");
	j++;translator[j] = cl.IndexOf("level");
	j++;translator[j] = cl.IndexOf("num_videos_total");
	j++;translator[j] = cl.IndexOf("num_videos_level");
	j++;translator[j] = cl.IndexOf("accum_score");
	j++;translator[j] = cl.IndexOf("tier");
	j++;
	return cl.Count;
}

public override string FormatData()
{
	StringBuilder sb = new StringBuilder();

	if (_id != null)
	{
		// Only id escapes newlines, as a literal backslash-n; a null id becomes an empty field.
		// Every field, including the last, is followed by a tab.
		sb.Append(_id.Replace("\n","\\n"));
	}
	sb.Append('\t');
	sb.Append(_level);
	sb.Append('\t');
	sb.Append(_num_videos_total);
	sb.Append('\t');
	sb.Append(_num_videos_level);
	sb.Append('\t');
	sb.Append(_accum_score);
	sb.Append('\t');
	sb.Append(_tier);
	sb.Append('\t');
	return sb.ToString();
}

public override string GetColumnNames()
{
	StringBuilder sb = new StringBuilder();
	// Names and order match FillTranslator and FormatData, with the same trailing tab.
	sb.Append("id");
	sb.Append('\t');
	sb.Append("level");
	sb.Append('\t');
	sb.Append("num_videos_total");
	sb.Append('\t');
	sb.Append("num_videos_level");
	sb.Append('\t');
	sb.Append("accum_score");
	sb.Append('\t');
	sb.Append("tier");
	sb.Append('\t');
	return sb.ToString();
}


}

} // namespace
