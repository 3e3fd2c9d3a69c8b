/*
 * Represents one DailyOrders row, an id, a mission name and a missionstate_id, read from and
 * written to a tab-separated line. FillTranslator maps header columns to the three fields in
 * declaration order, and ParseData reads a line through that map, so the two orders must agree.
 * FormatData and GetColumnNames write that same order, and AutoIncrement gives an unset id the
 * next counter value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// DailyOrders DAO Class
/// It is responsible for the management of 'DailyOrders' table data
/// </summary>
namespace DB
{
	[System.Serializable]
	public class DailyOrders : DAOData {
		/*PKs*/
		[SerializeField] private int _id;
		/*DATA*/
		[SerializeField] private string _mission_name;
		[SerializeField] private int _missionstate_id;


		/** ACCESORS */

		public int id {
			get { return this._id; }
			// Setting the id works only once, from 0; the constructor copy, ParseData and
			// AutoIncrement write _id directly.
			set {
				if(this._id == 0){
					this._id = value;
				} else {
					throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
				}
			}
		}

		public string mission_name {
			get { return this._mission_name; }
			set { this._mission_name = value; }
		}
				
		public int missionstate_id {
			get { return this._missionstate_id; }
			set { this._missionstate_id = value; }
		}
				
		
		/*
		 * CONSTRUCTORS
		 */

		public DailyOrders() {}
		/// <summary>
		/// All three fields are copied, including the id.
		/// </summary>
		public DailyOrders(DailyOrders o){
			this._id = o.id;
			this._mission_name = o.mission_name;
			this._missionstate_id = o.missionstate_id;
		}

		/**
		 * PARSER
		 */
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields){
			string[] lineas = tsv.Split('\t');
			// Too few columns rejects the line without changing the object; extra columns are
			// ignored.
			if(lineas.Length < numberOfFields){
				Debug.Log("<color=yellow>Wrong parse data DailyOrders "+lineas.Length+" "+numberOfFields+ "</color>");
				return false;
			}
			int i=0; //Siguiente campo
			
			// A slot value of -1 means the column is missing, so the field keeps its previous
			// value.
			if(traductor[i]>=0) _id = parseint(lineas[traductor[i]]); 
        	i++; 

			if(traductor[i]>=0) _mission_name = parsestring(lineas[traductor[i]]); 
        	i++; 

			if(traductor[i]>=0) _missionstate_id = parseint(lineas[traductor[i]]); 
        	i++; 

			return true;
		}


		/// <summary>
		/// For example, with au 10 and id 0, the id becomes 11 and 11 is returned. An id of 12
		/// returns 13, and an id of 4 leaves 10.
		/// </summary>
		public int AutoIncrement(int au){
			if(_id == 0){
				_id = ++au;
			} else if(_id >= au) {
				au = _id+1;
			}
			return au;
		}

		/**
		 * FILL TRANULATOR
		 * Fills the array translatos with the relations between the fields and the index
		 * given the header names in the string campos.
		 * It returns the number of fields in this DO
		 */
		public override int FillTranslator(string campos, int[] translator){
			// Trim drops the trailing tab from the header, and the array needs at least three
			// slots. Header "missionstate_id\tid" maps slot 0 to 1, slot 1 to -1 and slot 2 to 0.
			List<string> fl = new List<string>(campos.Trim().Split('\t'));
			int i;

			//Reiniciamos todo el translator a -1
			for(int k=0; k<translator.Length;++k)
				translator[k] = -1;
			
			i=0;
			translator[i] = fl.IndexOf("id"); 
        	i++;

			translator[i] = fl.IndexOf("mission_name"); 
        	i++;

			translator[i] = fl.IndexOf("missionstate_id"); 
        	i++;


			// Returns the header's column count, not the number of fields matched.
			return fl.Count;
		}

		/**
		 * FORMAT DATA
		 * Format the data to a \t separated line
		 */
		public override string FormatData() {
			StringBuilder sb = new StringBuilder();
			sb.Append(_id); sb.Append('\t');
			// Newlines are escaped so that the record stays on one line, and a null name is
			// written as an empty column before its tab.
			if(_mission_name != null) sb.Append(_mission_name.Replace("\n","\\n")); sb.Append('\t');
			sb.Append(_missionstate_id); sb.Append('\t');
			return sb.ToString();
		}

		/**
		 * GET COLUMNS NAME
		 * Returns the column format in \t for this class
		 */
		public override string GetColumnNames() {
			StringBuilder sb = new StringBuilder();
			sb.Append("id"); sb.Append('\t');
			sb.Append("mission_name"); sb.Append('\t');
			sb.Append("missionstate_id"); sb.Append('\t');
			return sb.ToString();
		}

	}
}
