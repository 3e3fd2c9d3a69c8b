/*
 * Holds the player's progress in one badge type: the tier reached, the current badge's string id
 * and a running value. Like the other rows, it is read through a header map from FillTranslator,
 * parsed by ParseData, and written by FormatData and GetColumnNames in one shared field order.
 * Only the id is guarded, so the other properties can be changed freely. AutoIncrement assigns an
 * id from the table's counter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace DB
{
	[Serializable]
	public class CurrentBadges: DAOData 
	{
		[SerializeField]
		private int _id=0;
		[SerializeField]
		private BadgeType _badge_type;
		[SerializeField]
		private int _current_tier=0;
		[SerializeField]
		private string _current_badge_id;
		[SerializeField]
		private int _value=0;

			/// <summary>
			/// Assignment works only while the id is 0, and once it is set, any new value throws
			/// ArgumentException.
			/// </summary>
			public int id { 
				get => _id; 
				set { if (_id == 0){_id=value;}else {throw new ArgumentException("no puedes cambiar el id una vez establecido", "original");} } 
			}
			public BadgeType badge_type { get => _badge_type; set => _badge_type = value; }
			public int current_tier { get => _current_tier; set => _current_tier = value; }
			public string current_badge_id { get => _current_badge_id; set => _current_badge_id = value; }
			public int value { get => _value; set => _value = value; }

		public CurrentBadges() {
		}

		public CurrentBadges(CurrentBadges o) {
			this._id = o.id;
			this._badge_type = o.badge_type;
			this._current_tier = o.current_tier;
			this._current_badge_id = o.current_badge_id;
			this._value = o.value;
		}
		
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields){
			string[] split = tsv.Split ('\t');
			if (split.Length < numberOfFields) {
                Debug.Log("<color=yellow>Wrong parse data CurrentBadges "+split.Length+" "+numberOfFields+"</color>");
				return false;
            }
		
			int posicion = 0;
		// A column absent from the header has a translator slot of -1, so that field keeps its
		// current value, such as the default 0 or null.
		if (traductor[posicion] >= 0) { _id = parseint ( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _badge_type = parseenum<BadgeType>( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _current_tier = parseint ( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _current_badge_id = parsestring( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _value = parseint ( split [traductor[posicion]]) ;} posicion ++;
		return true;
		
		}

		/// <summary>
		/// Example with au 4: an id of 0 becomes 5 and 5 is returned; an id of 8 is kept and 9 is
		/// returned. The caller stores the returned value as its new counter.
		/// </summary>
		public int AutoIncrement(int au) {
			if (_id == 0) { _id = au= au + 1; } else if (_id >= au) { au = _id + 1; }
			return au;
		}

		public override int FillTranslator(string campos, int[] translator) {
			List<string> listadocampos=new List<string>(campos.Trim().Split ('\t'));
			
			for (int i = 0; i < translator.Length; i++) {
				translator [i] = -1;
			}

			int posicion = 0;
			translator [posicion] = listadocampos.IndexOf("id");
			posicion ++;
			translator [posicion] = listadocampos.IndexOf("badge_type");
			posicion ++;
			translator [posicion] = listadocampos.IndexOf("current_tier");
			posicion ++;
			translator [posicion] = listadocampos.IndexOf("current_badge_id");
			posicion ++;
			translator [posicion] = listadocampos.IndexOf("value");
			posicion ++;
			return listadocampos.Count;
		}
		public override string  FormatData() {
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);sb.Append('\t');
			sb.Append(_badge_type);sb.Append('\t');
			sb.Append(_current_tier);sb.Append('\t');
			// Newlines in the badge id are written as the two characters backslash and n, so the
			// row stays on one line. A null id leaves the field empty but still writes its tab.
			if (_current_badge_id!=null) { sb.Append(_current_badge_id.Replace("\n","\\n"));} sb.Append('\t');
			sb.Append(_value);sb.Append('\t');
			return sb.ToString();

		}
		public override string GetColumnNames() {
			StringBuilder sb = new StringBuilder();
			sb.Append("id");sb.Append('\t');
			sb.Append("badge_type");sb.Append('\t');
			sb.Append("current_tier");sb.Append('\t');
			sb.Append("current_badge_id");sb.Append('\t');
			sb.Append("value");sb.Append('\t');
			return sb.ToString();
		}
	}
}
