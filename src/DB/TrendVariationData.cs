/*
 * Holds one row with an id, a popularity variation and a duration, and converts it to and from
 * tab-separated text. FillTranslator maps header names to column positions, ParseData reads a row
 * through that map, and FormatData and GetColumnNames write the same three fields in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DB {
	[Serializable]
	public class TrendVariationData: DAOData {
		[SerializeField]
		private int _id;
		[SerializeField]
		private TrendPopularityVariation _variation;
		[SerializeField]
		private float _duration;

		public int id { get { return _id;}}
		public TrendPopularityVariation variation { get { return _variation;}}
		public float duration { get { return _duration;}}

		public TrendVariationData() {
		}

		public TrendVariationData(TrendVariationData o) {
			_id = o.id;
			_variation = o.variation;
			_duration = o.duration;
		}

		/// <summary>
		/// Rejects rows with fewer fields than expected. A translator entry of -1 skips that field
		/// and leaves its default value.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields) {
			string[] arrayfila = tsv.Split('\t');
			if (arrayfila.Length < numberOfFields) {
				Debug.Log("<color=yellow>Wrong parse data TrendVariationData "+arrayfila.Length+" "+numberOfFields+"</color>");
				return false;
			}

			int c;
			c = 0;
			if (traductor[c] >= 0)
				_id = parseint(arrayfila[traductor[c]]);
			c++;
			if (traductor[c] >= 0)
				_variation = parseenum<TrendPopularityVariation>(arrayfila[traductor[c]]);
			c++;
			if (traductor[c] >= 0)
				_duration = parsefloat(arrayfila[traductor[c]]);
			c++;
			return true;
		}
		/// <summary>
		/// For example, with au = 5: id 0 becomes 6 and 6 is returned; id 9 returns 10; id 3
		/// returns 5 unchanged.
		/// </summary>
		public int AutoIncrement(int au) {
			if (_id == 0)
				_id = au = au + 1;
			else if ((_id) >= au)
				au = _id + 1;
			return au;
		}

		/// <summary>
		/// Every slot is reset to -1 so a missing column is skipped. The slot order (id, variation,
		/// duration) must match ParseData's order. Returns the header's column count.
		/// </summary>
		public override int FillTranslator (string campos, int[] translator) {
			List<string> arraytraductor = new List<string>(campos.Trim().Split('\t'));
			
			for(int i = 0 ; i<translator.Length; i++)
				translator[i] = -1;
			
			int c = 0;
			translator[c] = arraytraductor.IndexOf("id");
			c++;
			translator[c] = arraytraductor.IndexOf("variation");
			c++;
			translator[c] = arraytraductor.IndexOf("duration");
			c++;
			return arraytraductor.Count;
		}

		/// <summary>
		/// Each field, including the last one, is followed by a tab, which matches the layout of
		/// GetColumnNames.
		/// </summary>
		public override string FormatData() {
			StringBuilder str = new StringBuilder();
			str.Append(_id);
			str.Append('\t');
			str.Append(_variation);
			str.Append('\t');
			str.Append(_duration);
			str.Append('\t');
			return str.ToString();
		}
		public override string GetColumnNames() {
			StringBuilder str = new StringBuilder();
			str.Append("id");
			str.Append('\t');
			str.Append("variation");
			str.Append('\t');
			str.Append("duration");
			str.Append('\t');
			return str.ToString();
		}
	}
};
