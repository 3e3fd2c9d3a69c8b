/*
 * Represents one CurrentChallenges row, an id plus mission fields, and converts it to and from a
 * tab-separated line. FillTranslator reads a header and records, for each field in declaration
 * order, the column that holds it. ParseData then uses that mapping to read a line, so both
 * methods must list the fields in the same order. FormatData and GetColumnNames write that same
 * order, and AutoIncrement assigns an id from the table's counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// CurrentChallenges DAO Class
/// It is responsible for the management of 'CurrentChallenges' table data
/// </summary>
namespace DB
{
	[System.Serializable]
	public class CurrentChallenges : DAOData {
		/*PKs*/
		[SerializeField] private int _id;
		/*DATA*/
		[SerializeField] private string _mission_name;
		[SerializeField] private int _missionstate_id;
		[SerializeField] private bool _is_completed;
		[SerializeField] private bool _is_collected;
		[SerializeField] private bool _is_closed;
		[SerializeField] private int _screen_index;


		/** ACCESORS */

		public int id {
			get { return this._id; }
			// The id can be set only while it is 0; any later assignment throws, even one with the
			// same value. ParseData and AutoIncrement write _id directly and so are not limited by
			// this.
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
				
		public bool is_completed {
			get { return this._is_completed; }
			set { this._is_completed = value; }
		}
				
		public bool is_collected {
			get { return this._is_collected; }
			set { this._is_collected = value; }
		}
				
		public bool is_closed {
			get { return this._is_closed; }
			set { this._is_closed = value; }
		}
				
		public int screen_index {
			get { return this._screen_index; }
			set { this._screen_index = value; }
		}
				
		
		/*
		 * CONSTRUCTORS
		 */

		public CurrentChallenges() {}
		/// <summary>
		/// The copy includes the id, which is written straight to _id and so is not blocked by the
		/// setter.
		/// </summary>
		public CurrentChallenges(CurrentChallenges o){
			this._id = o.id;
			this._mission_name = o.mission_name;
			this._missionstate_id = o.missionstate_id;
			this._is_completed = o.is_completed;
			this._is_collected = o.is_collected;
			this._is_closed = o.is_closed;
			this._screen_index = o.screen_index;
		}

		/**
		 * PARSER
		 */
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields){
			string[] lineas = tsv.Split('\t');
			// A line with too few columns is rejected and leaves the object unchanged; extra
			// columns are ignored.
			if(lineas.Length < numberOfFields){
				Debug.Log("<color=yellow>Wrong parse data CurrentChallenges "+lineas.Length+" "+numberOfFields+ "</color>");
				return false;
			}
			int i=0; //Siguiente campo
			
			// A slot of -1 means the header lacked that column, so the field keeps its current
			// value.
			if(traductor[i]>=0) _id = parseint(lineas[traductor[i]]); 
        	i++; 

			if(traductor[i]>=0) _mission_name = parsestring(lineas[traductor[i]]); 
        	i++; 

			if(traductor[i]>=0) _missionstate_id = parseint(lineas[traductor[i]]); 
        	i++; 

			if(traductor[i]>=0) _is_completed = parsebool(lineas[traductor[i]]); 
        	i++; 

			if(traductor[i]>=0) _is_collected = parsebool(lineas[traductor[i]]); 
        	i++; 

			if(traductor[i]>=0) _is_closed = parsebool(lineas[traductor[i]]); 
        	i++; 

			if(traductor[i]>=0) _screen_index = parseint(lineas[traductor[i]]); 
        	i++; 

			return true;
		}


		/// <summary>
		/// Examples: with au 4 and id 0, the id becomes 5 and 5 is returned. An id of 7 returns 8,
		/// and an id of 5 also returns 6. An id of 3 leaves au at 4.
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
			// Trim removes the trailing tab that GetColumnNames writes, so no empty last column is
			// counted. Header "mission_name\tid\t" gives slot 0 the value 1, slot 1 the value 0,
			// and every other slot -1. The array needs at least seven slots.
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

			translator[i] = fl.IndexOf("is_completed"); 
        	i++;

			translator[i] = fl.IndexOf("is_collected"); 
        	i++;

			translator[i] = fl.IndexOf("is_closed"); 
        	i++;

			translator[i] = fl.IndexOf("screen_index"); 
        	i++;


			// Returns the header's column count, not the number of fields that were found.
			return fl.Count;
		}

		/**
		 * FORMAT DATA
		 * Format the data to a \t separated line
		 */
		public override string FormatData() {
			StringBuilder sb = new StringBuilder();
			sb.Append(_id); sb.Append('\t');
			// Escaping newlines keeps each record on one line, and a null name becomes an empty
			// column. Every field is followed by a tab, so the line ends with one.
			if(_mission_name != null) sb.Append(_mission_name.Replace("\n","\\n")); sb.Append('\t');
			sb.Append(_missionstate_id); sb.Append('\t');
			// Bools are appended as "True" or "False".
			sb.Append(_is_completed); sb.Append('\t');
			sb.Append(_is_collected); sb.Append('\t');
			sb.Append(_is_closed); sb.Append('\t');
			sb.Append(_screen_index); sb.Append('\t');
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
			sb.Append("is_completed"); sb.Append('\t');
			sb.Append("is_collected"); sb.Append('\t');
			sb.Append("is_closed"); sb.Append('\t');
			sb.Append("screen_index"); sb.Append('\t');
			return sb.ToString();
		}

	}
}
