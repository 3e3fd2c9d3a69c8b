/*
 * Holds a read-only row of generated-name data: an id, a GeneratedNameType, an int position and a
 * name string. Its properties have no setters, so values come only from ParseData, the copy
 * constructor or AutoIncrement. ParseData reads the columns FillTranslator located in a
 * tab-separated header. FormatData and GetColumnNames write the four columns in matching order,
 * each followed by a tab.
 */
namespace DB {
	using System;
	using System.Collections.Generic;
	using System.Text;
	using UnityEngine;

	[System.Serializable]
	public class RandomNameGenerator : DAOData {
		[SerializeField]private Int32 _id;
		public Int32 id {
			get {return _id;}
		}
		[SerializeField]private GeneratedNameType _type;
		public GeneratedNameType type {
			get {return _type;}
		}
		[SerializeField]private Int32 _position;
		public Int32 position {
			get {return _position;}
		}
		[SerializeField]private String _name;
		public String name {
			get {return _name;}
		}
		public RandomNameGenerator () { }
		/// <summary>
		/// Copies each of the four fields from o into the new row.
		/// </summary>
		public RandomNameGenerator(RandomNameGenerator o) {
			_id = o.id;
			_type = o.type;
			_position = o.position;
			_name = o.name;
		}

		public override bool ParseData (String tsv, int[] traductor, int numberOfFields) {
			String[] raw = tsv.Split('\t');
			// A line with fewer fields than the header declared is logged and skipped by returning
			// false.
			if (raw.Length < numberOfFields) {
				Debug.Log ("<color=yellow>Wrong parse data RandomNameGenerator " + raw.Length + " " + numberOfFields + "</color>");
				return false;
			}
			int index = 0;
			// A missing header column leaves its field at the default: 0, the enum's zero value or
			// null.
			if(traductor[index] >= 0) _id = parseint(raw[traductor[index]]);
			++index;
			if(traductor[index] >= 0) _type = parseenum<GeneratedNameType>(raw[traductor[index]]);
			++index;
			if(traductor[index] >= 0) _position = parseint(raw[traductor[index]]);
			++index;
			if(traductor[index] >= 0) _name = parsestring(raw[traductor[index]]);
			++index;
			return true;
		}

		public int AutoIncrement (int au) {
			// Besides parsing, this is the only way _id changes: a 0 id takes ++au, and a preset
			// id at or above au moves the counter past it.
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
			translator[index++] = l.IndexOf ("id");
			translator[index++] = l.IndexOf ("type");
			translator[index++] = l.IndexOf ("position");
			translator[index++] = l.IndexOf ("name");
			// Returns the header's column count, which becomes the numberOfFields that ParseData
			// checks lines against.
			return l.Count;
		}

		public override String FormatData () {
			StringBuilder sb = new StringBuilder ();
			sb.Append (_id).Append ('\t')
				.Append (_type).Append ('\t')
				.Append (_position).Append ('\t')
				.Append (_name != null ? _name.Replace("\n", "\\n") : "").Append ('\t')
				;
			return sb.ToString ();
		}

		public override String GetColumnNames () {
			StringBuilder sb = new StringBuilder ();
			sb.Append("id").Append('\t')
				.Append("type").Append('\t')
				.Append("position").Append('\t')
				.Append("name").Append('\t')
				;
			return sb.ToString ();
		}
	}
}
