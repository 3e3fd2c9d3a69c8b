/*
 * Represents one AudioPlayables row, an id string and an unlocked flag, and converts it to and
 * from a tab-separated line. FillTranslator maps header column names to slot 0 for id and slot 1
 * for unlocked. ParseData reads each line through that map, and FormatData and GetColumnNames
 * write the same two columns back out.
 */
namespace DB {
	using UnityEngine;
	using Sirenix.OdinInspector;
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Text;

	[Serializable]
	public class AudioPlayables : DAOData {
		[UnityEngine.SerializeField]
		private string _id;
		[UnityEngine.SerializeField]
		private bool _unlocked;
		public string id {
			get {
				return _id;
			}
			// Assignment succeeds only while _id is null and any later set throws; ParseData and
			// the copy constructor write _id directly and bypass this check.
			set {
				if (_id == null) {
					_id = value;
				} else {
					throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
				}
			}
		}

		public bool unlocked {
			get {
				return _unlocked;
			}
			set {
				_unlocked = value;
			}
		}
		
		public AudioPlayables () {
		}

		public AudioPlayables (AudioPlayables o) {
			_id = o.id;
			_unlocked = o.unlocked;
		}

		public override bool ParseData (string tsv, int[] traductor, int numberOfFields) {
			string[] items = tsv.Split('\t');
			if (items.Length < numberOfFields) {
				Debug.Log("<color=yellow>" + "Wrong parse data AudioPlayables " + items.Length + " " + numberOfFields + "</color>");
				return false;
			}
			int j = 0;
			// A negative slot means the column was absent from the header, so the field keeps its
			// default.
			if ( traductor[j] >= 0 ) {
				_id = parsestring(items[traductor[j]]);
			}
			j += 1;
			if ( traductor[j] >= 0 ) {
				_unlocked = parsebool(items[traductor[j]]);
			}
			j += 1;
			return true;
		}

		public int AutoIncrement (int au) {
			return au;
		}

		public override int FillTranslator (string campos, int[] translator) {
			// Trim drops the trailing tab that GetColumnNames emits. Example: the header
			// "unlocked\tid" gives translator [1, 0] and returns 2.
			List<string> items = new List<string>(campos.Trim().Split('\t'));
			for (int i = 0; i < translator.Length; ++i) {
				translator[i] = -1;
			}
			int j = 0;
			translator[j] = items.IndexOf("id");
			j += 1;
			translator[j] = items.IndexOf("unlocked");
			j += 1;

			return items.Count;
		}

		public override string FormatData () {
			StringBuilder b = new StringBuilder();
			if (_id != null) {
				// Newlines are written as backslash-n so a row stays on one line; tabs are not
				// escaped. A null id yields an empty field, and the bool prints as True or False.
				b.Append(_id.Replace("\n", "\\n"));
			}
			b.Append('\t');
			b.Append(_unlocked);
			b.Append('\t');

			return b.ToString();
		}

		public override string GetColumnNames () {
			StringBuilder b = new StringBuilder();
			b.Append("id");
			b.Append('\t');
			b.Append("unlocked");
			b.Append('\t');

			return b.ToString();
		}

	}
}
