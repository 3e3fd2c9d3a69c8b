/*
 * Holds one row of the FollowersBalance table: an id, a follower count and nine float values, read
 * from and written as tab-separated text. FillTranslator reads a header line and records, for each
 * field in a fixed order, the column index where its name appears, or -1 when it is absent.
 * ParseData then uses that array to pick each field out of a data line, so columns may come in any
 * order or be missing. FormatData and GetColumnNames write values and names in that same fixed
 * order. AutoIncrement assigns or honours the id against a counter that is passed in and returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sirenix.OdinInspector;
using UnityEngine;

namespace DB
{
		/// <summary>
		/// Fields are private with getters only; in this class they change only through ParseData,
		/// the copy constructor and AutoIncrement.
		/// </summary>
		[Serializable]
		public class FollowersBalance : DAOData
		{
			[SerializeField]
			private int _id;
			[SerializeField]
			private long _followers;
			[SerializeField]
			private float _rating_s;
			[SerializeField]
			private float _rating_a;
			[SerializeField]
			private float _rating_b;
			[SerializeField]
			private float _rating_c;
			[SerializeField]
			private float _rating_d;
			[SerializeField]
			private float _rating_e;
			[SerializeField]
			private float _rating_f;
			[SerializeField]
			private float _followers_factor;
			[SerializeField]
			private float _money_factor;
			public int id { get { return _id; } }
			public long followers { get { return _followers; } }
			public float rating_s { get { return _rating_s; } }
			public float rating_a { get { return _rating_a; } }
			public float rating_b { get { return _rating_b; } }
			public float rating_c { get { return _rating_c; } }
			public float rating_d { get { return _rating_d; } }
			public float rating_e { get { return _rating_e; } }
			public float rating_f { get { return _rating_f; } }
			public float followers_factor { get { return _followers_factor; } }
			public float money_factor { get { return _money_factor; } }
		
			public FollowersBalance() {}
			
			/// <summary>
			/// All fields are value types, so the copy shares no state with o.
			/// </summary>
			public FollowersBalance(FollowersBalance o)
			{
				_id = o.id;
				_followers = o.followers;
				_rating_s = o.rating_s;
				_rating_a = o.rating_a;
				_rating_b = o.rating_b;
				_rating_c = o.rating_c;
				_rating_d = o.rating_d;
				_rating_e = o.rating_e;
				_rating_f = o.rating_f;
				_followers_factor = o.followers_factor;
				_money_factor = o.money_factor;
			}
			
			public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
			{
				string[] campos = tsv.Split('\t');
				// A line with fewer tab-separated fields than the header had is logged and
				// rejected; extra fields are ignored.
				if (campos.Length < numberOfFields) { Debug.Log("<color=yellow>Wrong parse data FollowersBalance " + campos.Length.ToString() + " " + numberOfFields.ToString() + "</color>"); return false; }
				int pos = 0;
				// pos++ runs whether or not the column exists, which keeps the slots aligned with
				// FillTranslator; a field whose column is missing keeps its previous value.
				if (traductor[pos] >= 0) _id = parseint(campos[traductor[pos]]); pos++;
				if (traductor[pos] >= 0) _followers = parselong(campos[traductor[pos]]); pos++;
				if (traductor[pos] >= 0) _rating_s = parsefloat(campos[traductor[pos]]); pos++;
				if (traductor[pos] >= 0) _rating_a = parsefloat(campos[traductor[pos]]); pos++;
				if (traductor[pos] >= 0) _rating_b = parsefloat(campos[traductor[pos]]); pos++;
				if (traductor[pos] >= 0) _rating_c = parsefloat(campos[traductor[pos]]); pos++;
				if (traductor[pos] >= 0) _rating_d = parsefloat(campos[traductor[pos]]); pos++;
				if (traductor[pos] >= 0) _rating_e = parsefloat(campos[traductor[pos]]); pos++;
				if (traductor[pos] >= 0) _rating_f = parsefloat(campos[traductor[pos]]); pos++;
				if (traductor[pos] >= 0) _followers_factor = parsefloat(campos[traductor[pos]]); pos++;
				if (traductor[pos] >= 0) _money_factor = parsefloat(campos[traductor[pos]]); pos++;
				return true;
			}
			public int AutoIncrement(int au)
			{
				// An id of 0 takes the next counter value; a preset id at or above the counter
				// moves the counter to id+1. Example: au 7 and id 0 give id 8 and return 8; au 7
				// and id 10 keep the id and return 11.
				if (_id == 0) _id = ++au;
				else if (_id >= au) au=_id+1; 
				return au;
			}
			public override int FillTranslator(string campos, int[] translator)
			{
				// Trim removes surrounding whitespace, so a trailing tab or line break does not
				// add a column or alter the last name.
				List<string> listahd = new List<String>(campos.Trim().Split('\t'));
				// Slots past the eleven known fields stay -1, meaning absent.
				for (int i = 0; i < translator.Length; i++) translator[i] = -1;
				int pos = 0;
				translator[pos] = listahd.IndexOf("id"); pos++;
				translator[pos] = listahd.IndexOf("followers"); pos++;
				translator[pos] = listahd.IndexOf("rating_s"); pos++;
				translator[pos] = listahd.IndexOf("rating_a"); pos++;
				translator[pos] = listahd.IndexOf("rating_b"); pos++;
				translator[pos] = listahd.IndexOf("rating_c"); pos++;
				translator[pos] = listahd.IndexOf("rating_d"); pos++;
				translator[pos] = listahd.IndexOf("rating_e"); pos++;
				translator[pos] = listahd.IndexOf("rating_f"); pos++;
				translator[pos] = listahd.IndexOf("followers_factor"); pos++;
				translator[pos] = listahd.IndexOf("money_factor"); pos++;
				// Returns the number of header columns, not the number of fields found.
				return listahd.Count;
			}
	        public override string FormatData()
			{
				StringBuilder aux = new StringBuilder();
				// Every value, the last included, is followed by a tab, which matches the header
				// layout from GetColumnNames.
				aux.Append(_id); aux.Append('\t');
				aux.Append(_followers); aux.Append('\t');
				aux.Append(_rating_s); aux.Append('\t');
				aux.Append(_rating_a); aux.Append('\t');
				aux.Append(_rating_b); aux.Append('\t');
				aux.Append(_rating_c); aux.Append('\t');
				aux.Append(_rating_d); aux.Append('\t');
				aux.Append(_rating_e); aux.Append('\t');
				aux.Append(_rating_f); aux.Append('\t');
				aux.Append(_followers_factor); aux.Append('\t');
				aux.Append(_money_factor); aux.Append('\t');
				return aux.ToString();
			}
			public override string GetColumnNames()
			{
				StringBuilder headers = new StringBuilder();
				headers.Append("id"); headers.Append('\t');
				headers.Append("followers"); headers.Append('\t');
				headers.Append("rating_s"); headers.Append('\t');
				headers.Append("rating_a"); headers.Append('\t');
				headers.Append("rating_b"); headers.Append('\t');
				headers.Append("rating_c"); headers.Append('\t');
				headers.Append("rating_d"); headers.Append('\t');
				headers.Append("rating_e"); headers.Append('\t');
				headers.Append("rating_f"); headers.Append('\t');
				headers.Append("followers_factor"); headers.Append('\t');
				headers.Append("money_factor"); headers.Append('\t');
				return headers.ToString();
			}
		}
}
