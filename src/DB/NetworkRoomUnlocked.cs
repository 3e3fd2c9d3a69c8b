/*
 * Holds a row of four fields, id, room_level and two building times, as tab-separated text.
 * FillTranslator maps a header line to this field order, ParseData reads a data line through that
 * map, and FormatData writes the fields back in GetColumnNames order. AutoIncrement numbers rows
 * that still have id 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace DB{
	[System.Serializable]
	public class NetworkRoomUnlocked: DAOData{


		[SerializeField]
		private int _id;

		[SerializeField]
		private int _room_level;

		[SerializeField]
		private float _start_building_time;

		[SerializeField]
		private float _finish_building_time;


		/// <summary>
		/// The setter accepts a value only while the id is 0 and throws an ArgumentException
		/// afterwards; ParseData, AutoIncrement and the copy constructor write _id directly and
		/// bypass this rule.
		/// </summary>
		public int id{ 
			get { return _id; } 
			set { 
				if (_id == 0) {
					_id = value;
				}
				else throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original"); 
			} 
		}

		public int room_level{ 
			get { return _room_level; } 
			set { _room_level = value; } 
		}

		public float start_building_time{ 
			get { return _start_building_time; } 
			set { _start_building_time = value; } 
		}

		public float finish_building_time{ 
			get { return _finish_building_time; } 
			set { _finish_building_time = value; } 
		}


		public NetworkRoomUnlocked() {}
		public NetworkRoomUnlocked(NetworkRoomUnlocked o) {
			_id = o.id;
			_room_level = o.room_level;
			_start_building_time = o.start_building_time;
			_finish_building_time = o.finish_building_time;
		}

		/// <summary>
		/// Each traductor slot holds a column index or -1, and a missing column leaves its field
		/// unchanged. A line with too few columns is logged and rejected with false.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields){
			string[] datos = tsv.Split ('\t');

			if (datos.Length < numberOfFields) {
				Debug.Log ("<color=yellow>Wrong parse data NetworkRoomUnlocked "+datos.Length+" "+numberOfFields+"</color>");
				return false;
			}
			int p = 0;

			if (traductor[p] >= 0)
				_id = parseint(datos [traductor[p]]);
			p++;

			if (traductor[p] >= 0)
				_room_level = parseint(datos [traductor[p]]);
			p++;

			if (traductor[p] >= 0)
				_start_building_time = parsefloat(datos [traductor[p]]);
			p++;

			if (traductor[p] >= 0)
				_finish_building_time = parsefloat(datos [traductor[p]]);
			p++;

			return true;
		}

		/// <summary>
		/// Numbers a row with id 0 as au + 1; otherwise returns _id + 1 once the id has reached au.
		/// With au 4: id 0 becomes 5 and 5 is returned; id 8 returns 9; id 2 leaves 4.
		/// </summary>
		public int AutoIncrement(int au){
			if (_id == 0) {
				au = au + 1;
				_id = au;
			} else if (_id >= au) {
				au = _id + 1;
			}
			return au;
		}


		/// <summary>
		/// translator needs at least four entries; returns the header's column count after trimming
		/// the trailing tab.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator){

			List<string> listaAttribs = new List<string>(campos.Trim().Split('\t'));


			for (int i=0; i < translator.Length; i++) {
				translator [i] = -1;
			}


			int p=0;
			translator[p]= listaAttribs.IndexOf ("id");
			p++;
			translator[p]= listaAttribs.IndexOf ("room_level");
			p++;
			translator[p]= listaAttribs.IndexOf ("start_building_time");
			p++;
			translator[p]= listaAttribs.IndexOf ("finish_building_time");
			p++;

			return listaAttribs.Count;
		}
				
		/// <summary>
		/// Fields follow GetColumnNames order, each ending with a tab.
		/// </summary>
		public override string FormatData(){
			System.Text.StringBuilder tsv = new System.Text.StringBuilder ();

			tsv.Append (_id);
			tsv.Append ('\t');
			tsv.Append (_room_level);
			tsv.Append ('\t');
			tsv.Append (_start_building_time);
			tsv.Append ('\t');
			tsv.Append (_finish_building_time);
			tsv.Append ('\t');

			return tsv.ToString();
		}

		public override string GetColumnNames(){

			System.Text.StringBuilder tsv = new System.Text.StringBuilder ();

			tsv.Append ("id");
			tsv.Append ('\t');
			tsv.Append ("room_level");
			tsv.Append ('\t');
			tsv.Append ("start_building_time");
			tsv.Append ('\t');
			tsv.Append ("finish_building_time");
			tsv.Append ('\t');

			return tsv.ToString();
		}

	}
		
}
