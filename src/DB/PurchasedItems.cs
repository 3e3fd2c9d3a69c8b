/*
 * Represents one purchase record with an id, a string item id, an amount and a float date, stored
 * as a tab-separated line. ParseData reads the fields at the positions FillTranslator found in the
 * header. FormatData writes them back in the same order as GetColumnNames, each followed by a tab.
 * AutoIncrement gives a new row its id from a counter that is passed in and returned.
 */
namespace DB {
	using System;
	using System.Collections.Generic;
	using System.Text;
	using UnityEngine;

	[System.Serializable]
	public class PurchasedItems : DAOData {
		[SerializeField]private Int32 _id;
		public Int32 id {
			get {return _id;}
			set {
				// A set succeeds only while the id is still 0; the copy constructor writes _id
				// directly and so skips this check.
				if(_id == 0) {
					_id = value;
				} else {
					throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
				}
			}
		}
		[SerializeField]private String _item_id;
		public String item_id {
			get {return _item_id;}
			set {_item_id = value;}
		}
		[SerializeField]private Int32 _amount;
		public Int32 amount {
			get {return _amount;}
			set {_amount = value;}
		}
		[SerializeField]private float _purchase_date;
		public float purchase_date {
			get {return _purchase_date;}
			set {_purchase_date = value;}
		}
		public PurchasedItems () { }
		public PurchasedItems(PurchasedItems o) {
			_id = o.id;
			_item_id = o.item_id;
			_amount = o.amount;
			_purchase_date = o.purchase_date;
		}

		public override bool ParseData (String tsv, int[] traductor, int numberOfFields) {
			String[] raw = tsv.Split('\t');
			// Too few fields logs the line and rejects it; more fields than numberOfFields are
			// accepted.
			if (raw.Length < numberOfFields) {
				Debug.Log ("<color=yellow>Wrong parse data PurchasedItems " + raw.Length + " " + numberOfFields + "</color>");
				return false;
			}
			int index = 0;
			// Columns absent from the header have a negative slot and leave their field at the
			// default.
			if(traductor[index] >= 0) _id = parseint(raw[traductor[index]]);
			++index;
			if(traductor[index] >= 0) _item_id = parsestring(raw[traductor[index]]);
			++index;
			if(traductor[index] >= 0) _amount = parseint(raw[traductor[index]]);
			++index;
			if(traductor[index] >= 0) _purchase_date = parsefloat(raw[traductor[index]]);
			++index;
			return true;
		}

		public int AutoIncrement (int au) {
			// au 7 with id 0 gives id 8 and returns 8. A preset id of 7 returns 8 without changing
			// the id, and id 3 leaves au at 7.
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
			// translator needs at least four slots, since every one is written here; IndexOf gives
			// -1 for a column not found.
			translator[index++] = l.IndexOf ("id");
			translator[index++] = l.IndexOf ("item_id");
			translator[index++] = l.IndexOf ("amount");
			translator[index++] = l.IndexOf ("purchase_date");
			return l.Count;
		}

		public override String FormatData () {
			StringBuilder sb = new StringBuilder ();
			sb.Append (_id).Append ('\t')
				.Append (_item_id != null ? _item_id.Replace("\n", "\\n") : "").Append ('\t')
				.Append (_amount).Append ('\t')
				.Append (_purchase_date).Append ('\t')
				;
			return sb.ToString ();
		}

		public override String GetColumnNames () {
			StringBuilder sb = new StringBuilder ();
			sb.Append("id").Append('\t')
				.Append("item_id").Append('\t')
				.Append("amount").Append('\t')
				.Append("purchase_date").Append('\t')
				;
			return sb.ToString ();
		}
	}
}
