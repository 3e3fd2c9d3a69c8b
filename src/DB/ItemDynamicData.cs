/*
 * Stores one named property value for a dynamic item, with separate int, float and string slots,
 * and converts it to and from a tab-separated line. FillTranslator maps header columns to the six
 * field slots, ParseData reads a line through that map, and FormatData writes the fields back in
 * GetColumnNames order. The typed constructors fill only the slot matching the value's type and
 * leave id at 0, so AutoIncrement can number the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace DB {
	[Serializable]
	public class ItemDynamicData: DAOData {
		[SerializeField] private int _id;
		[SerializeField] private string _dyn_item_id_;
		[SerializeField] private string _porperty_name;
		[SerializeField] private int _int_val;
		[SerializeField] private float _float_val;
		[SerializeField] private string _string_val;
	
		/// <summary>
		/// Settable only while still 0; any later assignment throws ArgumentException, which keeps
		/// a stored row's key fixed.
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
		public string dyn_item_id_ {
			get { return _dyn_item_id_; }
			set { _dyn_item_id_ = value; }
		}
		public string porperty_name {
			get { return _porperty_name; }
			set { _porperty_name = value; }
		}
		public int int_val {
			get { return _int_val; }
			set { _int_val = value; }
		}
		public float float_val {
			get { return _float_val; }
			set { _float_val = value; }
		}
		public string string_val {
			get { return _string_val; }
			set { _string_val = value; }
		}
	
		public ItemDynamicData() {}
		public ItemDynamicData(ItemDynamicData o) {
			_id = o.id;
			_dyn_item_id_ = o.dyn_item_id_;
			_porperty_name = o.porperty_name;
			_int_val = o.int_val;
			_float_val = o.float_val;
			_string_val = o.string_val;
		}
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			var p = tsv.Split('\t');
			if(p.Length < numberOfFields) {
				Debug.Log("<color=yellow>Wrong parse data ItemDynamicData " + p.Length + " " + numberOfFields + "</color>");
				return false;
			}
				// Slots are 0 id, 1 dyn_item_id_, 2 porperty_name, 3 int_val, 4 float_val, 5
				// string_val, and -1 leaves a field as it is. String fields turn the two-character
				// \t escape back into a real tab.
				int ii = 0;
			if (traductor [ii] >= 0) {
				_id = parseint (p [traductor [ii]]);
			}
			ii++;
			if (traductor [ii] >= 0) {
				_dyn_item_id_ = parsestring (p [traductor [ii]]).Replace("\\t","\t");
			}
			ii++;
			if (traductor [ii] >= 0) {
				_porperty_name = parsestring (p [traductor [ii]]).Replace("\\t","\t");
			}
			ii++;
			if (traductor [ii] >= 0) {
				_int_val = parseint (p [traductor [ii]]);
			}
			ii++;
			if (traductor [ii] >= 0) {
				_float_val = parsefloat (p [traductor [ii]]);
			}
			ii++;
			if (traductor [ii] >= 0) {
				_string_val = parsestring (p [traductor [ii]]).Replace("\\t","\t");
			}
			ii++;
			return true;
		}
		
		/// <summary>
		/// With au 10 and id 0, the row gets id 11 and 11 is returned. With id 20 and au 10, 21 is
		/// returned so the next new row numbers past it.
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
			// Missing columns stay -1; the returned header column count becomes the minimum field
			// count ParseData accepts.
			var listCampos = new List<string>(campos.Trim().Split('\t'));
			for(int ii = 0; ii < translator.Length; ++ii) {
				translator[ii] = -1;
			}
				int i = 0;
			translator[i] = listCampos.IndexOf("id");
			i++;
			translator[i] = listCampos.IndexOf("dyn_item_id_");
			i++;
			translator[i] = listCampos.IndexOf("porperty_name");
			i++;
			translator[i] = listCampos.IndexOf("int_val");
			i++;
			translator[i] = listCampos.IndexOf("float_val");
			i++;
			translator[i] = listCampos.IndexOf("string_val");
			i++;
			return listCampos.Count;
		}
		public override string FormatData()
		{
			var v = new System.Text.StringBuilder();
			v.Append(_id);
			v.Append('\t');
			if(_dyn_item_id_ != null) {
				// Newlines and tabs inside string fields are escaped so the row stays on one line
				// with six columns; null strings become empty fields.
				v.Append(_dyn_item_id_.Replace("\n","\\n").Replace("\t","\\t"));
			}
			v.Append('\t');
			if(_porperty_name != null) {
				v.Append(_porperty_name.Replace("\n","\\n").Replace("\t","\\t"));
			}
			v.Append('\t');
			v.Append(_int_val);
			v.Append('\t');
			v.Append(_float_val);
			v.Append('\t');
			if(_string_val != null) {
				v.Append(_string_val.Replace("\n","\\n").Replace("\t","\\t"));
			}
			v.Append('\t');
			return v.ToString();
		}
		public override string GetColumnNames()
		{
			var sb = new System.Text.StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("dyn_item_id_");
			sb.Append('\t');
			sb.Append("porperty_name");
			sb.Append('\t');
			sb.Append("int_val");
			sb.Append('\t');
			sb.Append("float_val");
			sb.Append('\t');
			sb.Append("string_val");
			sb.Append('\t');
			return sb.ToString();
		}
		/// <summary>
		/// Only string_val carries the value; int_val and float_val are zeroed, so readers must
		/// know which slot a property uses.
		/// </summary>
		public ItemDynamicData(string dynItemID, string propertyName, string val)
		{
			_id = 0;
			_porperty_name = propertyName;
			_dyn_item_id_ = dynItemID;
			_int_val = 0;
			_float_val = 0;
			_string_val = val;
		}
		
		/// <summary>
		/// Only int_val carries the value; float_val is 0 and string_val is null, which FormatData
		/// writes as an empty field.
		/// </summary>
		public ItemDynamicData(string dynItemID, string propertyName, int val)
		{
			_id = 0;
			_porperty_name = propertyName;
			_dyn_item_id_ = dynItemID;
			_int_val = val;
			_float_val = 0;
			_string_val = null;
		}
		
		/// <summary>
		/// Only float_val carries the value; int_val is 0 and string_val is null.
		/// </summary>
		public ItemDynamicData(string dynItemID, string propertyName, float val)
		{
			_id = 0;
			_porperty_name = propertyName;
			_dyn_item_id_ = dynItemID;
			_int_val = 0;
			_float_val = val;
			_string_val = null;
		}
	}
}
