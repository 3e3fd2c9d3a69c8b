/*
 * Holds one NetworkVideo record, made up of an id, a youtuber, start and finish times, player and
 * youtuber xp, and followers, serialized by Unity through private fields. FillTranslator turns a
 * tab-separated header into a map from each field slot to its column index. ParseData then reads
 * one line through that map, and FormatData and GetColumnNames write values and names back out in
 * the same fixed seven-column order. AutoIncrement lets a table assign ids and keep its counter
 * above every existing id.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

namespace DB
{

	[System.Serializable]
	public class NetworkVideo : DAOData
	{

		[SerializeField]
		int _id;
		[SerializeField]
		YoutuberID _youtuber;
		[SerializeField]
		float _start_time;
		[SerializeField]
		float _finish_time;
		[SerializeField]
		float _player_xp;
		[SerializeField]
		float _youtuber_xp;
		[SerializeField]
		float _followers;
		
		/// <summary>
		/// The id can be set only while it is 0; any later set throws, even one with the same
		/// value.
		/// </summary>
		public int id{
			get{ return _id;}
			set{ 
				if(_id == 0)
					_id = value;
				else
					throw new ArgumentException("no puedes cambiar el id una vez establecido", "original");
			}
		}
		
		public YoutuberID youtuber{
			get{ return _youtuber;}
			set{ 
				_youtuber = value;
			}
		}
		
		public float start_time{
			get{ return _start_time;}
			set{ 
				_start_time = value;
			}
		}
		
		public float finish_time{
			get{ return _finish_time;}
			set{ 
				_finish_time = value;
			}
		}
		
		public float player_xp{
			get{ return _player_xp;}
			set{ 
				_player_xp = value;
			}
		}
		
		public float youtuber_xp{
			get{ return _youtuber_xp;}
			set{ 
				_youtuber_xp = value;
			}
		}
		
		public float followers{
			get{ return _followers;}
			set{ 
				_followers = value;
			}
		}
		

		public NetworkVideo(){}

		/// <summary>
		/// Copies the fields directly, so the copy keeps the source id without going through the
		/// set-once id setter.
		/// </summary>
		public NetworkVideo(NetworkVideo o){
			_id = o.id;
			_youtuber = o.youtuber;
			_start_time = o.start_time;
			_finish_time = o.finish_time;
			_player_xp = o.player_xp;
			_youtuber_xp = o.youtuber_xp;
			_followers = o.followers;
		}

		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] vals = tsv.Split('\t');
			// A line with fewer columns than the header gets logged and rejected, and nothing is
			// assigned.
			if(vals.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data NetworkVideo " + vals.Length + " " + numberOfFields + "</color>");
				return false;
			}

			int traductorcount = 0;

			// Each slot must be read in the same order FillTranslator fills it; a slot holding -1
			// means the header lacks that column, and the field keeps its current value.
			if( traductor[traductorcount] >= 0 )
				_id = parseint(vals[traductor[traductorcount]]);
			
			traductorcount ++;
			
			if( traductor[traductorcount] >= 0 )
				_youtuber = this.parseenum<YoutuberID>(vals[traductor[traductorcount]]);
			
			traductorcount ++;
			
			if( traductor[traductorcount] >= 0 )
				_start_time = parsefloat(vals[traductor[traductorcount]]);
			
			traductorcount ++;
			
			if( traductor[traductorcount] >= 0 )
				_finish_time = parsefloat(vals[traductor[traductorcount]]);
			
			traductorcount ++;
			
			if( traductor[traductorcount] >= 0 )
				_player_xp = parsefloat(vals[traductor[traductorcount]]);
			
			traductorcount ++;
			
			if( traductor[traductorcount] >= 0 )
				_youtuber_xp = parsefloat(vals[traductor[traductorcount]]);
			
			traductorcount ++;
			
			if( traductor[traductorcount] >= 0 )
				_followers = parsefloat(vals[traductor[traductorcount]]);
			
			traductorcount ++;
			
			return true;
		}

		/// <summary>
		/// With id 0 and au 5 the row takes id 6 and returns 6; with id 9 it returns 10; with id 3
		/// it returns 5 unchanged.
		/// </summary>
		public int AutoIncrement(int au){
			if(_id == 0)
				_id = ++au;
			else if(_id >= au)
				au =  _id +1;
			return au;
		}
				
		public override int FillTranslator(string campos, int[] translator)
		{
			// Every slot starts at -1, so any column missing from the header is skipped by
			// ParseData; e.g. the header "followers\tid" maps id to 1 and followers to 0.
			List<string> column = new List<string>(campos.Trim().Split('\t')); 
			for(int ii =0; ii < translator.Length; ii ++)
				translator[ii] = -1;
			
			int traductorcount = 0;
			
			translator[traductorcount] = column.IndexOf("id"); 	traductorcount ++;
			translator[traductorcount] = column.IndexOf("youtuber"); 	traductorcount ++;
			translator[traductorcount] = column.IndexOf("start_time"); 	traductorcount ++;
			translator[traductorcount] = column.IndexOf("finish_time"); 	traductorcount ++;
			translator[traductorcount] = column.IndexOf("player_xp"); 	traductorcount ++;
			translator[traductorcount] = column.IndexOf("youtuber_xp"); 	traductorcount ++;
			translator[traductorcount] = column.IndexOf("followers"); 	traductorcount ++;
			
			// The header's column count is what callers pass to ParseData as numberOfFields.
			return column.Count;
		}
		
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			
			// Values go out in FillTranslator's slot order, with a tab after every value including
			// the last, and the enum is written by name.
			sb.Append(_id);			sb.Append('\t');
			sb.Append(_youtuber);			sb.Append('\t');
			sb.Append(_start_time);			sb.Append('\t');
			sb.Append(_finish_time);			sb.Append('\t');
			sb.Append(_player_xp);			sb.Append('\t');
			sb.Append(_youtuber_xp);			sb.Append('\t');
			sb.Append(_followers);			sb.Append('\t');
			
			return sb.ToString();
		}
		
		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			
			// Produces a header matching FormatData's layout, so its output can be read back
			// through FillTranslator.
			sb.Append("id");			sb.Append('\t');
			sb.Append("youtuber");			sb.Append('\t');
			sb.Append("start_time");			sb.Append('\t');
			sb.Append("finish_time");			sb.Append('\t');
			sb.Append("player_xp");			sb.Append('\t');
			sb.Append("youtuber_xp");			sb.Append('\t');
			sb.Append("followers");			sb.Append('\t');
			
			return sb.ToString();
		}
		
		
		
	}

}
