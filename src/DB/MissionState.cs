/*
 * Holds the saved state of one mission, covering progress, completion flags, timestamps stored as
 * floats and the rewards it grants, and converts it to and from a tab-separated row.
 * FillTranslator maps header columns to a fixed order of 21 fields, and ParseData reads a row
 * through that map. FormatData and GetColumnNames write the same order back. Integer ids come from
 * AutoIncrement using a counter the caller holds, and the id setter accepts only one assignment. A
 * constructor taking a MissionLogic builds a fresh, untracked state stamped with the current
 * TimeManager time.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

namespace DB {

[System.Serializable]
public class MissionState : DAOData {
	[SerializeField]
	private int _id;
	[SerializeField]
	private string _mission_name;
	[SerializeField]
	private int _value;
	[SerializeField]
	private float _progress;
	[SerializeField]
	private bool _complete;
	[SerializeField]
	private float _date_created;
	[SerializeField]
	private float _date_last_update;
	[SerializeField]
	private float _date_completed;
	[SerializeField]
	private bool _tracking;
	[SerializeField]
	private float _date_expiry;
	[SerializeField]
	private bool _nda;
	[SerializeField]
	private bool _successful;
	[SerializeField]
	private float _reward_xp;
	[SerializeField]
	private float _reward_karma_xp;
	[SerializeField]
	private float _reward_currency;
	[SerializeField]
	private BrandID _reward_brand_id;
	[SerializeField]
	private int _reward_brand_score;
	[SerializeField]
	private YoutuberID _reward_youtuber_id;
	[SerializeField]
	private float _reward_youtuber_xp;
	[SerializeField]
	private int _reward_relation_points;
	[SerializeField]
	private bool _mission_seen;

	/// <summary>
	/// The setter allows a change only while the id is 0. ParseData, the copy constructor and
	/// AutoIncrement write the field directly and skip this guard.
	/// </summary>
	public int id
	{
		get { return _id; }
		set { if( _id == 0 ) _id = value; else throw new ArgumentException("no puedes cambiar el id una vez establecido","original"); }
	}
	public string mission_name
	{
		get { return _mission_name; }
		set { _mission_name = value; }
	}
	public int value
	{
		get { return _value; }
		set { _value = value; }
	}
	public float progress
	{
		get { return _progress; }
		set { _progress = value; }
	}
	public bool complete
	{
		get { return _complete; }
		set { _complete = value; }
	}
	public float date_created
	{
		get { return _date_created; }
		set { _date_created = value; }
	}
	public float date_last_update
	{
		get { return _date_last_update; }
		set { _date_last_update = value; }
	}
	public float date_completed
	{
		get { return _date_completed; }
		set { _date_completed = value; }
	}
	public bool tracking
	{
		get { return _tracking; }
		set { _tracking = value; }
	}
	public float date_expiry
	{
		get { return _date_expiry; }
		set { _date_expiry = value; }
	}
	public bool nda
	{
		get { return _nda; }
		set { _nda = value; }
	}
	public bool successful
	{
		get { return _successful; }
		set { _successful = value; }
	}
	public float reward_xp
	{
		get { return _reward_xp; }
		set { _reward_xp = value; }
	}
	public float reward_karma_xp
	{
		get { return _reward_karma_xp; }
		set { _reward_karma_xp = value; }
	}
	public float reward_currency
	{
		get { return _reward_currency; }
		set { _reward_currency = value; }
	}
	public BrandID reward_brand_id
	{
		get { return _reward_brand_id; }
		set { _reward_brand_id = value; }
	}
	public int reward_brand_score
	{
		get { return _reward_brand_score; }
		set { _reward_brand_score = value; }
	}
	public YoutuberID reward_youtuber_id
	{
		get { return _reward_youtuber_id; }
		set { _reward_youtuber_id = value; }
	}
	public float reward_youtuber_xp
	{
		get { return _reward_youtuber_xp; }
		set { _reward_youtuber_xp = value; }
	}
	public int reward_relation_points
	{
		get { return _reward_relation_points; }
		set { _reward_relation_points = value; }
	}
	public bool mission_seen
	{
		get { return _mission_seen; }
		set { _mission_seen = value; }
	}

	#region constructores

	public MissionState()  {}

	/// <summary>
	/// Copies field by field, id included, so the copy carries the source's id.
	/// </summary>
	public MissionState(MissionState o)
	{
		_id = o.id;
		_mission_name = o.mission_name;
		_value = o.value;
		_progress = o.progress;
		_complete = o.complete;
		_date_created = o.date_created;
		_date_last_update = o.date_last_update;
		_date_completed = o.date_completed;
		_tracking = o.tracking;
		_date_expiry = o.date_expiry;
		_nda = o.nda;
		_successful = o.successful;
		_reward_xp = o.reward_xp;
		_reward_karma_xp = o.reward_karma_xp;
		_reward_currency = o.reward_currency;
		_reward_brand_id = o.reward_brand_id;
		_reward_brand_score = o.reward_brand_score;
		_reward_youtuber_id = o.reward_youtuber_id;
		_reward_youtuber_xp = o.reward_youtuber_xp;
		_reward_relation_points = o.reward_relation_points;
		_mission_seen = o.mission_seen;
	}

	#endregion

	/// <summary>
	/// values needs at least numberOfFields entries; a shorter row logs a warning and is rejected
	/// before any field is touched. traductor needs 21 slots, in the order FillTranslator fills
	/// them.
	/// </summary>
	public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
	{
		string[] values = tsv.Split('\t');
		if(values.Length < numberOfFields) 
		{
			Debug.Log("<color=yellow>Wrong parse data MissionState " + values.Length.ToString() + " " + numberOfFields.ToString() + "</color>");
			return false;
		}

		int i=0;

		// A slot of -1 skips the field, leaving it at its current value.
		if(traductor[i] >= 0)
		{
			_id = parseint(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_mission_name = parsestring(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_value = parseint(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_progress = parsefloat(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_complete = parsebool(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_date_created = parsefloat(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_date_last_update = parsefloat(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_date_completed = parsefloat(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_tracking = parsebool(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_date_expiry = parsefloat(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_nda = parsebool(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_successful = parsebool(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_reward_xp = parsefloat(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_reward_karma_xp = parsefloat(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_reward_currency = parsefloat(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			// Enum columns go through parseenum with the target enum type.
			_reward_brand_id = parseenum<BrandID>(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_reward_brand_score = parseint(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_reward_youtuber_id = parseenum<YoutuberID>(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_reward_youtuber_xp = parsefloat(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_reward_relation_points = parseint(values[traductor[i]]);
		}
		i++;
		if(traductor[i] >= 0)
		{
			_mission_seen = parsebool(values[traductor[i]]);
		}
		i++;
		
		return true;
	}
	
	/// <summary>
	/// Returns the counter to pass on the next call. Example: au 5 with id 0 gives the record id 6
	/// and returns 6; an existing id 10 with au 5 returns 11; id 3 with au 5 returns 5 unchanged.
	/// </summary>
	public int AutoIncrement(int au)
	{
		if(_id == 0)
			_id = ++au;
		else if( _id >= au)
		au = _id + 1;
		return au;
	}
	
	/// <summary>
	/// Every slot starts at -1, so slots beyond the 21 used here stay marked absent, and IndexOf
	/// also gives -1 for a column the header lacks. Returns the header's column count, which
	/// ParseData then requires of each row.
	/// </summary>
	public override int FillTranslator(string campos, int[] translator)
	{
		List<string> fields = new List<string>(campos.Trim().Split('\t'));

		
		for(int i=0; i<translator.Length; i++)
		{
			translator[i] = -1;
		}
		int ii=0;
		translator[ii++] = fields.IndexOf("id");
			translator[ii++] = fields.IndexOf("mission_name");
			translator[ii++] = fields.IndexOf("value");
			translator[ii++] = fields.IndexOf("progress");
			translator[ii++] = fields.IndexOf("complete");
			translator[ii++] = fields.IndexOf("date_created");
			translator[ii++] = fields.IndexOf("date_last_update");
			translator[ii++] = fields.IndexOf("date_completed");
			translator[ii++] = fields.IndexOf("tracking");
			translator[ii++] = fields.IndexOf("date_expiry");
			translator[ii++] = fields.IndexOf("nda");
			translator[ii++] = fields.IndexOf("successful");
			translator[ii++] = fields.IndexOf("reward_xp");
			translator[ii++] = fields.IndexOf("reward_karma_xp");
			translator[ii++] = fields.IndexOf("reward_currency");
			translator[ii++] = fields.IndexOf("reward_brand_id");
			translator[ii++] = fields.IndexOf("reward_brand_score");
			translator[ii++] = fields.IndexOf("reward_youtuber_id");
			translator[ii++] = fields.IndexOf("reward_youtuber_xp");
			translator[ii++] = fields.IndexOf("reward_relation_points");
			translator[ii++] = fields.IndexOf("mission_seen");
		
		return fields.Count;
	}
	
	/// <summary>
	/// Numbers, bools and enums go through StringBuilder.Append, so bools come out as True or
	/// False, enums as their names, and floats in the current culture's format. Each field is
	/// followed by a tab, the last one included.
	/// </summary>
	public override string FormatData()
	{
		StringBuilder sb = new StringBuilder();
		
		sb.Append(_id );
			sb.Append('\t');
		// The name is the only text field. Its newlines are escaped so the row stays on one line.
		if(_mission_name != null)
			sb.Append( _mission_name.Replace("\n","\\n") );
			sb.Append('\t');
		sb.Append(_value );
			sb.Append('\t');
		sb.Append(_progress );
			sb.Append('\t');
		sb.Append(_complete );
			sb.Append('\t');
		sb.Append(_date_created );
			sb.Append('\t');
		sb.Append(_date_last_update );
			sb.Append('\t');
		sb.Append(_date_completed );
			sb.Append('\t');
		sb.Append(_tracking );
			sb.Append('\t');
		sb.Append(_date_expiry );
			sb.Append('\t');
		sb.Append(_nda );
			sb.Append('\t');
		sb.Append(_successful );
			sb.Append('\t');
		sb.Append(_reward_xp );
			sb.Append('\t');
		sb.Append(_reward_karma_xp );
			sb.Append('\t');
		sb.Append(_reward_currency );
			sb.Append('\t');
		sb.Append(_reward_brand_id );
			sb.Append('\t');
		sb.Append(_reward_brand_score );
			sb.Append('\t');
		sb.Append(_reward_youtuber_id );
			sb.Append('\t');
		sb.Append(_reward_youtuber_xp );
			sb.Append('\t');
		sb.Append(_reward_relation_points );
			sb.Append('\t');
		sb.Append(_mission_seen );
			sb.Append('\t');
			
		return sb.ToString();
	}
	
	/// <summary>
	/// The column order here must match FillTranslator and FormatData, or a saved row reads back
	/// into the wrong fields.
	/// </summary>
	public override string GetColumnNames()
	{
		StringBuilder sb = new StringBuilder();
		
		sb.Append("id");
		sb.Append('\t');sb.Append("mission_name");
		sb.Append('\t');sb.Append("value");
		sb.Append('\t');sb.Append("progress");
		sb.Append('\t');sb.Append("complete");
		sb.Append('\t');sb.Append("date_created");
		sb.Append('\t');sb.Append("date_last_update");
		sb.Append('\t');sb.Append("date_completed");
		sb.Append('\t');sb.Append("tracking");
		sb.Append('\t');sb.Append("date_expiry");
		sb.Append('\t');sb.Append("nda");
		sb.Append('\t');sb.Append("successful");
		sb.Append('\t');sb.Append("reward_xp");
		sb.Append('\t');sb.Append("reward_karma_xp");
		sb.Append('\t');sb.Append("reward_currency");
		sb.Append('\t');sb.Append("reward_brand_id");
		sb.Append('\t');sb.Append("reward_brand_score");
		sb.Append('\t');sb.Append("reward_youtuber_id");
		sb.Append('\t');sb.Append("reward_youtuber_xp");
		sb.Append('\t');sb.Append("reward_relation_points");
		sb.Append('\t');sb.Append("mission_seen");
		sb.Append('\t');
		return sb.ToString();
	}

	/// <summary>
	/// Starts a new mission state with its name taken from the logic, or empty when logic is null.
	/// The id stays 0 until AutoIncrement or the setter assigns one, and expiry, result flags and
	/// rewards keep their defaults.
	/// </summary>
	public MissionState(MissionLogic logic) : this()
	{
		mission_name = logic != null ? logic.name : string.Empty;
		progress = 0f;
		date_created = 0f;
		date_completed = 0f;
		// Only date_last_update gets the current time; date_created and date_completed are left at
		// 0.
		date_last_update = ManagerSingleton<TimeManager>.get.Time.Value;
		complete = false;
		tracking = false;
		value = 0;
	}
}
}
