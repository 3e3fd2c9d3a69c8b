/*
 * Represents one Badges row with seven read-only fields and converts it to and from a
 * tab-separated line. FillTranslator maps header names to slots 0 to 6 in declaration order: id,
 * badge_name, tier, badge_type, description, value, price. ParseData fills the fields through that
 * map, and FormatData and GetColumnNames write the same order back. Apart from parsing, the fields
 * are set only by the copy constructor and by AutoIncrement, which can assign an id.
 */
namespace DB {
	using UnityEngine;
	using Sirenix.OdinInspector;
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Text;

	[Serializable]
	public class Badges : DAOData {
		[UnityEngine.SerializeField]
		private int _id;
		[UnityEngine.SerializeField]
		private string _badge_name;
		[UnityEngine.SerializeField]
		private int _tier;
		[UnityEngine.SerializeField]
		private BadgeType _badge_type;
		[UnityEngine.SerializeField]
		private string _description;
		[UnityEngine.SerializeField]
		private int _value;
		[UnityEngine.SerializeField]
		private int _price;
		public int id {
			get {
				return _id;
			}
		}

		public string badge_name {
			get {
				return _badge_name;
			}
		}

		public int tier {
			get {
				return _tier;
			}
		}

		public BadgeType badge_type {
			get {
				return _badge_type;
			}
		}

		public string description {
			get {
				return _description;
			}
		}

		public int value {
			get {
				return _value;
			}
		}

		public int price {
			get {
				return _price;
			}
		}
		
		public Badges () {
		}

		/// <summary>
		/// Copies all seven fields, so the new instance starts with the same values as o.
		/// </summary>
		public Badges (Badges o) {
			_id = o.id;
			_badge_name = o.badge_name;
			_tier = o.tier;
			_badge_type = o.badge_type;
			_description = o.description;
			_value = o.value;
			_price = o.price;
		}

		public override bool ParseData (string tsv, int[] traductor, int numberOfFields) {
			string[] items = tsv.Split('\t');
			// Lines with fewer fields than numberOfFields are logged and rejected; extra fields
			// are ignored.
			if (items.Length < numberOfFields) {
				Debug.Log("<color=yellow>" + "Wrong parse data Badges " + items.Length + " " + numberOfFields + "</color>");
				return false;
			}
			int j = 0;
			if ( traductor[j] >= 0 ) {
				_id = parseint(items[traductor[j]]);
			}
			j += 1;
			if ( traductor[j] >= 0 ) {
				_badge_name = parsestring(items[traductor[j]]);
			}
			j += 1;
			if ( traductor[j] >= 0 ) {
				_tier = parseint(items[traductor[j]]);
			}
			j += 1;
			if ( traductor[j] >= 0 ) {
				// Read with parseenum, and FormatData writes it back through the enum's ToString.
				_badge_type = parseenum<BadgeType>(items[traductor[j]]);
			}
			j += 1;
			if ( traductor[j] >= 0 ) {
				_description = parsestring(items[traductor[j]]);
			}
			j += 1;
			if ( traductor[j] >= 0 ) {
				_value = parseint(items[traductor[j]]);
			}
			j += 1;
			if ( traductor[j] >= 0 ) {
				_price = parseint(items[traductor[j]]);
			}
			j += 1;
			return true;
		}

		/// <summary>
		/// Example with au 5: an id of 0 becomes 6 and 6 is returned; an id of 9 returns 10; an id
		/// of 3 returns 5 unchanged.
		/// </summary>
		public int AutoIncrement (int au) {
			if ( _id == 0) {
				_id = ++au;
			} else 
			if (_id >= au) {
				au = _id + 1;
			}
			return au;
		}

		public override int FillTranslator (string campos, int[] translator) {
			List<string> items = new List<string>(campos.Trim().Split('\t'));
			// Every slot starts at -1, so ParseData skips any field whose column is missing from
			// the header; translator needs at least seven slots.
			for (int i = 0; i < translator.Length; ++i) {
				translator[i] = -1;
			}
			int j = 0;
			translator[j] = items.IndexOf("id");
			j += 1;
			translator[j] = items.IndexOf("badge_name");
			j += 1;
			translator[j] = items.IndexOf("tier");
			j += 1;
			translator[j] = items.IndexOf("badge_type");
			j += 1;
			translator[j] = items.IndexOf("description");
			j += 1;
			translator[j] = items.IndexOf("value");
			j += 1;
			translator[j] = items.IndexOf("price");
			j += 1;

			return items.Count;
		}

		/// <summary>
		/// Columns come out in GetColumnNames order, each followed by a tab. Newlines in text
		/// fields are escaped as backslash-n.
		/// </summary>
		public override string FormatData () {
			StringBuilder b = new StringBuilder();
			b.Append(_id);
			b.Append('\t');
			if (_badge_name != null) {
				b.Append(_badge_name.Replace("\n", "\\n"));
			}
			b.Append('\t');
			b.Append(_tier);
			b.Append('\t');
			b.Append(_badge_type);
			b.Append('\t');
			if (_description != null) {
				b.Append(_description.Replace("\n", "\\n"));
			}
			b.Append('\t');
			b.Append(_value);
			b.Append('\t');
			b.Append(_price);
			b.Append('\t');

			return b.ToString();
		}

		public override string GetColumnNames () {
			StringBuilder b = new StringBuilder();
			b.Append("id");
			b.Append('\t');
			b.Append("badge_name");
			b.Append('\t');
			b.Append("tier");
			b.Append('\t');
			b.Append("badge_type");
			b.Append('\t');
			b.Append("description");
			b.Append('\t');
			b.Append("value");
			b.Append('\t');
			b.Append("price");
			b.Append('\t');

			return b.ToString();
		}

	}
}
