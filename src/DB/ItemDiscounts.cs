/*
 * Holds one discount row (an item id or an inventory item type, a discount amount and an end date)
 * and converts it to and from one tab-separated line. FillTranslator reads a header line into a
 * slot-to-column map, and ParseData then uses that map to pick each field, so the map must be
 * filled before any parsing. FormatData writes the fields in the same order GetColumnNames lists
 * them, each followed by a tab. AutoIncrement lets the owning table give new rows an id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace DB {
	[Serializable]
	public class ItemDiscounts: DAOData {
		[SerializeField] private int _id;
		[SerializeField] private string _item_id;
		[SerializeField] private InventoryItemType _item_type;
		[SerializeField] private float _discount;
		[SerializeField] private int _end_date;
	
		/// <summary>
		/// The id can be set only while it is still 0; any later assignment, even of the same
		/// value, throws ArgumentException, so a stored row keeps its key.
		/// </summary>
		public int id {
			get { return _id; }
			set {
				if(_id == 0) {
					_id = value;
				} else {
					throw new System.ArgumentException ("no puedes cambiar el id una vez establecido", "original");
				}
			}
		}
		public string item_id {
			get { return _item_id; }
			set { _item_id = value; }
		}
		public InventoryItemType item_type {
			get { return _item_type; }
			set { _item_type = value; }
		}
		public float discount {
			get { return _discount; }
			set { _discount = value; }
		}
		public int end_date {
			get { return _end_date; }
			set { _end_date = value;}
		}
	
		public ItemDiscounts() {}
		/// <summary>
		/// Assigns the backing fields directly rather than going through the id setter, so a
		/// nonzero id is copied without throwing.
		/// </summary>
		public ItemDiscounts(ItemDiscounts o) {
			_id = o.id;
			_item_id = o.item_id;
			_item_type = o.item_type;
			_discount = o.discount;
			_end_date = o.end_date;
		}
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			var p = tsv.Split('\t');
			if(p.Length < numberOfFields) {
				Debug.Log("<color=yellow>Wrong parse data ItemDiscounts " + p.Length + " " + numberOfFields + "</color>");
				return false;
			}
				// Slot order is fixed: 0 id, 1 item_id, 2 item_type, 3 discount, 4 end_date. A
				// slot holding -1 means the header lacked that column, and the field keeps its
				// current value.
				int ii = 0;
			if (traductor [ii] >= 0) {
				_id = parseint (p [traductor [ii]]);
			}
			ii++;
			if (traductor [ii] >= 0) {
				_item_id = parsestring (p [traductor [ii]]);
			}
			ii++;
			if (traductor [ii] >= 0) {
				_item_type = this.parseenum<InventoryItemType> (p [traductor [ii]]);
			}
			ii++;
			if (traductor [ii] >= 0) {
				_discount = parsefloat (p [traductor [ii]]);
			}
			ii++;
			if (traductor [ii] >= 0) {
				_end_date = parseint (p [traductor [ii]]);
			}
			ii++;
			return true;
		}
		
		/// <summary>
		/// Returns the counter to store back. With id 0 and au 4, the row gets id 5 and 5 is
		/// returned; with id 7 and au 4, 8 is returned; otherwise au comes back unchanged.
		/// </summary>
		public int AutoIncrement(int au) {
			if(_id == 0) {
				_id = ++au;
			} else if(_id >= au) {
				au = _id + 1;
			}
			return au;
		}
		public override int FillTranslator(string campos, int[] translator)
		{
			// Every slot is reset to -1 first, so a header missing a column leaves that field
			// unparsed. The returned column count is the minimum field count ParseData later
			// requires.
			var listCampos = new List<string>(campos.Trim().Split('\t'));
			for(int ii = 0; ii < translator.Length; ++ii) {
				translator[ii] = -1;
			}
				int i = 0;
			translator[i] = listCampos.IndexOf("id");
			i++;
			translator[i] = listCampos.IndexOf("item_id");
			i++;
			translator[i] = listCampos.IndexOf("item_type");
			i++;
			translator[i] = listCampos.IndexOf("discount");
			i++;
			translator[i] = listCampos.IndexOf("end_date");
			i++;
			return listCampos.Count;
		}
		public override string FormatData()
		{
			var v = new System.Text.StringBuilder();
			v.Append(_id);
			v.Append('\t');
			// Newlines are escaped as \n so the row stays on one line; a null item_id is written
			// as an empty field.
			if(_item_id != null) {
				v.Append(_item_id.Replace("\n","\\n"));
			}
			v.Append('\t');
			v.Append(_item_type);
			v.Append('\t');
			v.Append(_discount);
			v.Append('\t');
			v.Append(_end_date);
			v.Append('\t');
			return v.ToString();
		}
		public override string GetColumnNames()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("item_id");
			sb.Append('\t');
			sb.Append("item_type");
			sb.Append('\t');
			sb.Append("discount");
			sb.Append('\t');
			sb.Append("end_date");
			sb.Append('\t');
			return sb.ToString();
		}
	}
}
