/*
 * Holds one row of video clip balance data (quality, name, points) and converts it to and from
 * tab-separated text. FillTranslator reads a header line and records where each known column sits,
 * and ParseData then uses those positions to pick fields from a data line. FormatData and
 * GetColumnNames write matching tab-separated output, each ending with a trailing tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
namespace DB
{
	[System.Serializable]
	public class VideoClipBalance : DAOData
	{
		[SerializeField]
		VideoClipQuality _id;
		[SerializeField]
		string _name;
		[SerializeField]
		int _points;
		public VideoClipQuality id{get{ return _id;}}
		public string name{get{ return _name;}}
		public int points{get{ return _points;}}
		
		public VideoClipBalance ()
		{
		}
		
		public VideoClipBalance (VideoClipBalance o)
		{
			_id = o.id;
			_name = o.name;
			_points = o.points;
			
		}

		public override bool ParseData(string tsv,int[] traductor, int numberOfFields)
		{
			string[] tokens = tsv.Split('\t');
			// Lines with fewer tokens than the header's column count are rejected, which keeps
			// every translator index in range.
			if (tokens.Length < numberOfFields) {
				Debug.Log("<color=yellow>" + "Wrong parse data VideoClipBalance "+ tokens.Length+" "+numberOfFields+ "</color>"); 
				return false;
			}
			int i=0;
			// Slots are read in the fixed order id, name, points, which must match the order
			// FillTranslator fills them.
			if(traductor[i]>=0){ _id = parseenum<VideoClipQuality>(tokens[traductor[i]]); }i++;
			if(traductor[i]>=0){ _name = parsestring(tokens[traductor[i]]); }i++;
			if(traductor[i]>=0){ _points = parseint(tokens[traductor[i]]); }i++;
			return true;
		}
		public int AutoIncrement(int au)
		{
			return au;
		}
		public override int FillTranslator(string campos,int[] translator)
		{
			List<string> traductor = new List<string>(campos.Trim().Split('\t'));
			for (int i=0;i<translator.Length;i++) {
				// Every slot starts at -1 so a column absent from the header is skipped by
				// ParseData; for example, the header "name\tpoints" gives {-1, 0, 1}.
				translator[i]=-1;
			}
			int i_a=0;
			translator[i_a]=traductor.IndexOf("id");
			i_a++;
			translator[i_a]=traductor.IndexOf("name");
			i_a++;
			translator[i_a]=traductor.IndexOf("points");
			i_a++;
			return traductor.Count;
		}

		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);
			sb.Append('\t');
			if ( _name != null ) {
				// Newlines are written as a literal backslash-n so a name cannot split the row
				// across lines.
				sb.Append(_name.Replace("\n", @"\n"));
			}
			sb.Append('\t');
			sb.Append(_points);
			sb.Append('\t');
			return sb.ToString();
		}
		
		public override string GetColumnNames(){
			StringBuilder sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("name");
			sb.Append('\t');
			sb.Append("points");
			sb.Append('\t');
			return sb.ToString();
		}
	}
}
