/*
 * Describes one world-map spot row read from tab-separated text: its enum id, scene, town, icon,
 * position, and text and asset fields. FillTranslator turns a header line into an array that maps
 * each field, in a fixed order, to its column index or to -1. ParseData then reads one data line
 * through that array. FormatData and GetColumnNames write the same fields back out in the same
 * order. Fields are serialized by Unity but exposed only through getters, so values change only
 * through parsing or the copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using DB;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


namespace DB
{
#region persistent data
		
[Serializable]
public class WorldMapSpot : DAOData
{
    /// <summary>
    /// The field order used in FillTranslator, ParseData, FormatData and GetColumnNames must stay
    /// in step across all four.
    /// </summary>
    [SerializeField]
		private EMapSpot _id;

[SerializeField]
		private SceneType _scene;

[SerializeField]
		private Town _town;

[SerializeField]
		private string _icon;

[SerializeField]
		private float _pos_x;

[SerializeField]
		private float _pos_y;

[SerializeField]
		private string _locale_name;

[SerializeField]
		private string _locale_subtitle;

[SerializeField]
		private string _locale_schedule;

[SerializeField]
		private string _photo_asset;

[SerializeField]
		private TrendName _trend;

//section auto-generated constructors
#region constructors
		public EMapSpot id
		{
			get { return _id; }
		}
		public SceneType scene
		{
			get { return _scene; }
		}
		public Town town
		{
			get { return _town; }
		}
		public string icon
		{
			get { return _icon; }
		}
		public float pos_x
		{
			get { return _pos_x; }
		}
		public float pos_y
		{
			get { return _pos_y; }
		}
		public string locale_name
		{
			get { return _locale_name; }
		}
		public string locale_subtitle
		{
			get { return _locale_subtitle; }
		}
		public string locale_schedule
		{
			get { return _locale_schedule; }
		}
		public string photo_asset
		{
			get { return _photo_asset; }
		}
		public TrendName trend
		{
			get { return _trend; }
		}
		public WorldMapSpot()
		{
		}
		
		/// <summary>
		/// Copies every field from o through its getters; o must not be null.
		/// </summary>
		public WorldMapSpot(WorldMapSpot o)
		{
			
			this._id	 = o.id ;
			this._scene	 = o.scene ;
			this._town	 = o.town ;
			this._icon	 = o.icon ;
			this._pos_x	 = o.pos_x ;
			this._pos_y	 = o.pos_y ;
			this._locale_name	 = o.locale_name ;
			this._locale_subtitle	 = o.locale_subtitle ;
			this._locale_schedule	 = o.locale_schedule ;
			this._photo_asset	 = o.photo_asset ;
			this._trend	 = o.trend ;
		}
#endregion

		/// <summary>
		/// A line with fewer than numberOfFields parts is rejected with a log line and false. A
		/// traductor entry of -1 leaves that field at its current value. Example: header
		/// "id\tpos_x" gives traductor[0]=0 and traductor[4]=1, so a line holding an EMapSpot name
		/// and then 2.5 sets _id and _pos_x and nothing else.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] parts = tsv.Split('\t');
			if(parts.Length < numberOfFields)
			{
	      UnityEngine.Debug.Log("<color=yellow>Wrong parse data "+ typeof(WorldMapSpot).Name + " " + parts.Length + " " + numberOfFields + "</color>"); 
				return false;
			}
			// n walks the fixed field order shared with FillTranslator, advancing even when a
			// column is absent.
			int n = 0;
			
			if(traductor[n]>=0) 
			{
				this._id = parseenum<EMapSpot>(parts[traductor[n]]);
			}
			n++;			
			if(traductor[n]>=0) 
			{
				this._scene = parseenum<SceneType>(parts[traductor[n]]);
			}
			n++;			
			if(traductor[n]>=0) 
			{
				this._town = parseenum<Town>(parts[traductor[n]]);
			}
			n++;			
			if(traductor[n]>=0) 
			{
				this._icon = parsestring(parts[traductor[n]]);
			}
			n++;			
			if(traductor[n]>=0) 
			{
				this._pos_x = parsefloat(parts[traductor[n]]);
			}
			n++;			
			if(traductor[n]>=0) 
			{
				this._pos_y = parsefloat(parts[traductor[n]]);
			}
			n++;			
			if(traductor[n]>=0) 
			{
				this._locale_name = parsestring(parts[traductor[n]]);
			}
			n++;			
			if(traductor[n]>=0) 
			{
				this._locale_subtitle = parsestring(parts[traductor[n]]);
			}
			n++;			
			if(traductor[n]>=0) 
			{
				this._locale_schedule = parsestring(parts[traductor[n]]);
			}
			n++;			
			if(traductor[n]>=0) 
			{
				this._photo_asset = parsestring(parts[traductor[n]]);
			}
			n++;			
			if(traductor[n]>=0) 
			{
				this._trend = parseenum<TrendName>(parts[traductor[n]]);
			}
			n++;
			return true;  
		}

		/// <summary>
		/// Returns au unchanged; the id is an enum read from data and is not assigned here.
		/// </summary>
		public int AutoIncrement(int au)
		{
			
			return au;
		}


		/// <summary>
		/// translator needs at least eleven slots. All are reset to -1 first so absent headers stay
		/// -1, and the return value is the header's column count.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator)
		{
			// Trim strips the trailing tab that GetColumnNames leaves, so it does not become an
			// empty key.
			List<string> keys = new List<string>(campos.Trim().Split('\t')); 
			for(int m = 0; m < translator.Length; m++)
			{
				translator[m] = -1; 
			}
			int n = 0; 			
			translator[n] = keys.IndexOf("id"); 
			n+=1;			translator[n] = keys.IndexOf("scene"); 
			n+=1;			translator[n] = keys.IndexOf("town"); 
			n+=1;			translator[n] = keys.IndexOf("icon"); 
			n+=1;			translator[n] = keys.IndexOf("pos_x"); 
			n+=1;			translator[n] = keys.IndexOf("pos_y"); 
			n+=1;			translator[n] = keys.IndexOf("locale_name"); 
			n+=1;			translator[n] = keys.IndexOf("locale_subtitle"); 
			n+=1;			translator[n] = keys.IndexOf("locale_schedule"); 
			n+=1;			translator[n] = keys.IndexOf("photo_asset"); 
			n+=1;			translator[n] = keys.IndexOf("trend"); 
			n+=1;				return keys.Count; 
		}
		
#region auto-generated methods


		/// <summary>
		/// Fields come out tab-separated in GetColumnNames order, each followed by a tab, the last
		/// one included. Null strings become empty, and newlines in strings become a backslash
		/// followed by n so the row stays on one line.
		/// </summary>
		public override string FormatData()
		{
		  StringBuilder sb = new StringBuilder();
						sb.Append(_id);			
			sb.Append('\t');
						sb.Append(_scene);			
			sb.Append('\t');
						sb.Append(_town);			
			sb.Append('\t');
						if(_icon!=null) sb.Append(_icon.Replace("\n", "\\n"));			
			sb.Append('\t');
						sb.Append(_pos_x);			
			sb.Append('\t');
						sb.Append(_pos_y);			
			sb.Append('\t');
						if(_locale_name!=null) sb.Append(_locale_name.Replace("\n", "\\n"));			
			sb.Append('\t');
						if(_locale_subtitle!=null) sb.Append(_locale_subtitle.Replace("\n", "\\n"));			
			sb.Append('\t');
						if(_locale_schedule!=null) sb.Append(_locale_schedule.Replace("\n", "\\n"));			
			sb.Append('\t');
						if(_photo_asset!=null) sb.Append(_photo_asset.Replace("\n", "\\n"));			
			sb.Append('\t');
						sb.Append(_trend);			
			sb.Append('\t');
			return sb.ToString(); 	
		}
		
		/// <summary>
		/// These names match the keys FillTranslator looks up, so this header can be read back to
		/// rebuild a translator.
		/// </summary>
		public override string GetColumnNames()
		{ 	  
		  StringBuilder sb = new StringBuilder();
						sb.Append("id"); 
			sb.Append('\t');
			sb.Append("scene"); 
			sb.Append('\t');
			sb.Append("town"); 
			sb.Append('\t');
			sb.Append("icon"); 
			sb.Append('\t');
			sb.Append("pos_x"); 
			sb.Append('\t');
			sb.Append("pos_y"); 
			sb.Append('\t');
			sb.Append("locale_name"); 
			sb.Append('\t');
			sb.Append("locale_subtitle"); 
			sb.Append('\t');
			sb.Append("locale_schedule"); 
			sb.Append('\t');
			sb.Append("photo_asset"); 
			sb.Append('\t');
			sb.Append("trend"); 
			sb.Append('\t');
			return sb.ToString(); 	  
		}

#endregion
}
#endregion
}
