/*
 * Holds one mission-parameter record in Unity-serialisable private fields and converts it to and
 * from a tab-separated line. A loader first calls FillTranslator with the header to build a column
 * map, then ParseData with each data line and that map. FormatData writes fields in the order
 * GetColumnNames lists them, and AutoIncrement assigns or checks the id against a table-wide
 * counter.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB{[Serializable]
public class MissionStateParams: DAOData {

		[UnityEngine.SerializeField]
		private int _id ;
		/// <summary>
		/// Through this property the id can be set once; once non-zero, any further assignment
		/// throws. The copy constructor and ParseData write _id directly and bypass this rule.
		/// </summary>
		public int id {
			get { return _id; }
			set {
				if (_id == 0 )	_id= value;
				else throw new ArgumentException("no puedes cambiar el id una vez establecido", "original");
			}
		}
		[UnityEngine.SerializeField]
		private int _mission_id ;
		public int mission_id {
			get { return _mission_id; }
			set { _mission_id = value; }
		}
		[UnityEngine.SerializeField]
		private string _item_id ;
		public string item_id {
			get { return _item_id; }
			set { _item_id = value; }
		}
		[UnityEngine.SerializeField]
		private TrendName _trend ;
		public TrendName trend {
			get { return _trend; }
			set { _trend = value; }
		}
		[UnityEngine.SerializeField]
		private ChannelType _channel ;
		public ChannelType channel {
			get { return _channel; }
			set { _channel = value; }
		}
		[UnityEngine.SerializeField]
		private YoutuberID _youtuber ;
		public YoutuberID youtuber {
			get { return _youtuber; }
			set { _youtuber = value; }
		}
		[UnityEngine.SerializeField]
		private BrandID _brand ;
		public BrandID brand {
			get { return _brand; }
			set { _brand = value; }
		}
		[UnityEngine.SerializeField]
		private int _value ;
		public int value {
			get { return _value; }
			set { _value = value; }
		}
		[UnityEngine.SerializeField]
		private SceneType _scene ;
		public SceneType scene {
			get { return _scene; }
			set { _scene = value; }
		}

		public MissionStateParams(){
		}

		/// <summary>
		/// Copies every field, id included, into the new object.
		/// </summary>
		public MissionStateParams( MissionStateParams o ){
			_id = o.id;
			_mission_id = o.mission_id;
			_item_id = o.item_id;
			_trend = o.trend;
			_channel = o.channel;
			_youtuber = o.youtuber;
			_brand = o.brand;
			_value = o.value;
			_scene = o.scene;
		}
		public override  bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
				string[] campos_data = tsv.Split ('\t');
				// A line with fewer tab-separated parts than numberOfFields is logged and
				// rejected, leaving every field unchanged.
				if (campos_data.Length < numberOfFields) {
						Debug.Log ("<color=yellow>Wrong parse data MissionStateParams " + campos_data.Length + " " + numberOfFields + "</color>");
						return false;
				}
				int i = 0;
					// traductor[i] gives the column holding property slot i; -1 means the header
					// lacked that name, so the field keeps its current value. Slot order must
					// match FillTranslator.
					if(traductor[i]>=0) 
						_id = parseint(campos_data[traductor[i]]);
				i++;
					if(traductor[i]>=0) 
						_mission_id = parseint(campos_data[traductor[i]]);
				i++;
					if(traductor[i]>=0) 
						_item_id = parsestring(campos_data[traductor[i]]);
				i++;
					if(traductor[i]>=0) 
						_trend = parseenum<TrendName>(campos_data[traductor[i]]);
				i++;
					if(traductor[i]>=0) 
						_channel = parseenum<ChannelType>(campos_data[traductor[i]]);
				i++;
					if(traductor[i]>=0) 
						_youtuber = parseenum<YoutuberID>(campos_data[traductor[i]]);
				i++;
					if(traductor[i]>=0) 
						_brand = parseenum<BrandID>(campos_data[traductor[i]]);
				i++;
					if(traductor[i]>=0) 
						_value = parseint(campos_data[traductor[i]]);
				i++;
					if(traductor[i]>=0) 
						_scene = parseenum<SceneType>(campos_data[traductor[i]]);
				i++;
				return true;
		}

		/// <summary>
		/// Example with au 5: id 0 becomes 6 and 6 is returned; id 9 returns 10; id 3 returns 5
		/// unchanged.
		/// </summary>
		public int AutoIncrement(int au)
		{
			if(_id == 0)
			{
				_id = ++au;
			}
			else if(_id >= au)
			{
				au = _id+1;
			}
			return au;
			
		}
		public override int FillTranslator(string campos, int[] translator)
		{
				// Trim strips the trailing tab GetColumnNames writes, so that header yields nine
				// names and a map of 0 through 8.
				List<string> dbfields = new List<string>(campos.Trim().Split('\t')); 
				// translator needs at least nine slots; any extra slots stay -1.
				for ( int i = 0; i < translator.Length; i++) {
						translator[i] = -1;
				}
				int c=0;
					translator[c]= dbfields.IndexOf("id"); c++;
					translator[c]= dbfields.IndexOf("mission_id"); c++;
					translator[c]= dbfields.IndexOf("item_id"); c++;
					translator[c]= dbfields.IndexOf("trend"); c++;
					translator[c]= dbfields.IndexOf("channel"); c++;
					translator[c]= dbfields.IndexOf("youtuber"); c++;
					translator[c]= dbfields.IndexOf("brand"); c++;
					translator[c]= dbfields.IndexOf("value"); c++;
					translator[c]= dbfields.IndexOf("scene"); c++;
				return dbfields.Count;
		}

		public override string FormatData ()
		{
				StringBuilder sb = new StringBuilder();
				sb.Append(_id);
				sb.Append('\t');
				sb.Append(_mission_id);
				sb.Append('\t');
				// Newlines in item_id become a backslash followed by n, keeping the record on one
				// line; a null item_id leaves the column empty.
				if (_item_id !=null)sb.Append(_item_id.Replace("\n","\\n"));
				sb.Append('\t');
				// Enum fields are written by member name.
				sb.Append(_trend);
				sb.Append('\t');
				sb.Append(_channel);
				sb.Append('\t');
				sb.Append(_youtuber);
				sb.Append('\t');
				sb.Append(_brand);
				sb.Append('\t');
				sb.Append(_value);
				sb.Append('\t');
				sb.Append(_scene);
				// Every field, the last included, is followed by a tab.
				sb.Append('\t');
				return sb.ToString();
		}

		public override string GetColumnNames ()
		{
				StringBuilder sb = new StringBuilder();
				sb.Append("id");
				sb.Append('\t');
				sb.Append("mission_id");
				sb.Append('\t');
				sb.Append("item_id");
				sb.Append('\t');
				sb.Append("trend");
				sb.Append('\t');
				sb.Append("channel");
				sb.Append('\t');
				sb.Append("youtuber");
				sb.Append('\t');
				sb.Append("brand");
				sb.Append('\t');
				sb.Append("value");
				sb.Append('\t');
				sb.Append("scene");
				sb.Append('\t');
				return sb.ToString();
		}

	}

}
