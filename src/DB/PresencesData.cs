/*
 * Holds one row of the PresencesData table, with an int id, a PresenceID and a count, read from
 * and written to tab-separated text. FillTranslator turns a header into column positions, and
 * ParseData uses them to fill the fields from a line. FormatData and GetColumnNames write the same
 * three columns in the same order, each followed by a tab.
 */
namespace DB {
	using System;
	using System.Collections.Generic;
	using System.Text;
	using UnityEngine;

	[System.Serializable]
	public class PresencesData : DAOData {
		[SerializeField]private Int32 _id;
		public Int32 id {
			get {return _id;}
			set {
				// The id can be set only while it is 0; once a value is assigned, any further set
				// throws.
				if(_id == 0) {
					_id = value;
				} else {
					throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
				}
			}
		}
		[SerializeField]private PresenceID _presence_viewed;
		public PresenceID presence_viewed {
			get {return _presence_viewed;}
			set {_presence_viewed = value;}
		}
		[SerializeField]private Int32 _num_viewed;
		public Int32 num_viewed {
			get {return _num_viewed;}
			set {_num_viewed = value;}
		}
		public PresencesData () { }
		public PresencesData(PresencesData o) {
			_id = o.id;
			_presence_viewed = o.presence_viewed;
			_num_viewed = o.num_viewed;
		}

		public override bool ParseData (String tsv, int[] traductor, int numberOfFields) {
			String[] raw = tsv.Split('\t');
			// A line with fewer fields than expected is logged and rejected; extra fields are
			// allowed.
			if (raw.Length < numberOfFields) {
				Debug.Log ("<color=yellow>Wrong parse data PresencesData " + raw.Length + " " + numberOfFields + "</color>");
				return false;
			}
			int index = 0;
			// A negative translator slot means the column was missing from the header, so the
			// field keeps its default.
			if(traductor[index] >= 0) _id = parseint(raw[traductor[index]]);
			++index;
			if(traductor[index] >= 0) _presence_viewed = parseenum<PresenceID>(raw[traductor[index]]);
			++index;
			if(traductor[index] >= 0) _num_viewed = parseint(raw[traductor[index]]);
			++index;
			return true;
		}

		public int AutoIncrement (int au) {
			// A 0 id takes the next value: au 5 gives id 6 and returns 6. A preset id at or above
			// au moves the counter: id 9 with au 5 returns 10.
			if(_id == 0) {
				_id = ++au;
			} else if(_id >= au) {
				au = _id + 1;
			}
			return au;
		}

		public override	int FillTranslator (String campos, int[] translator) {
			List<String> l = new List<String> (campos.Trim().Split('\t'));
			for(int i = 0; i < translator.Length; ++i) translator[i] = -1;
			int index = 0;
			// translator needs at least three slots. A header of num_viewed then id gives {1, -1,
			// 0} and returns 2.
			translator[index++] = l.IndexOf ("id");
			translator[index++] = l.IndexOf ("presence_viewed");
			translator[index++] = l.IndexOf ("num_viewed");
			return l.Count;
		}

		public override String FormatData () {
			StringBuilder sb = new StringBuilder ();
			sb.Append (_id).Append ('\t')
				.Append (_presence_viewed).Append ('\t')
				.Append (_num_viewed).Append ('\t')
				;
			return sb.ToString ();
		}

		public override String GetColumnNames () {
			StringBuilder sb = new StringBuilder ();
			sb.Append("id").Append('\t')
				.Append("presence_viewed").Append('\t')
				.Append("num_viewed").Append('\t')
				;
			return sb.ToString ();
		}
	}
}
