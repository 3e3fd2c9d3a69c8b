/*
 * Stores one owned item collection as a row with an integer id and an ItemCollection value, and
 * converts it to and from tab-separated text. FillTranslator maps header column names to field
 * slots once, and ParseData then reads each row through that map. FormatData and GetColumnNames
 * write the fields in the same fixed order, so saved output parses back. AutoIncrement gives out
 * ids against a running counter that the table keeps.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace DB
{
	[Serializable]
	public class CollectionsInventory: DAOData 
	{
		[SerializeField]
		private int _id=0;
		[SerializeField]
		private ItemCollection _collection;

			/// <summary>
			/// The id can be assigned only while it is still 0, and any later assignment throws, so
			/// the dictionary key the row was stored under stays valid.
			/// </summary>
			public int id { 
				get => _id; 
				set { if (_id == 0){_id=value;}else {throw new ArgumentException("no puedes cambiar el id una vez establecido", "original");} } 
			}
			public ItemCollection collection { get => _collection; set => _collection = value; }

		public CollectionsInventory() {
		}

		public CollectionsInventory(CollectionsInventory o) {
			this._id = o.id;
			this._collection = o.collection;
		}
		
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields){
			string[] split = tsv.Split ('\t');
			if (split.Length < numberOfFields) {
                Debug.Log("<color=yellow>Wrong parse data CollectionsInventory "+split.Length+" "+numberOfFields+"</color>");
				return false;
            }
		
			int posicion = 0;
		if (traductor[posicion] >= 0) { _id = parseint ( split [traductor[posicion]]) ;} posicion ++;
		if (traductor[posicion] >= 0) { _collection = parseenum<ItemCollection>( split [traductor[posicion]]) ;} posicion ++;
		return true;
		
		}

		public int AutoIncrement(int au) {
			// Example with au 5: an id of 0 becomes 6 and 6 is returned; an id of 9 is kept and 10
			// is returned; an id of 3 is kept and 5 is returned.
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
			translator [posicion] = listadocampos.IndexOf("collection");
			posicion ++;
			return listadocampos.Count;
		}
		public override string  FormatData() {
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);sb.Append('\t');
			sb.Append(_collection);sb.Append('\t');
			return sb.ToString();

		}
		public override string GetColumnNames() {
			StringBuilder sb = new StringBuilder();
			sb.Append("id");sb.Append('\t');
			sb.Append("collection");sb.Append('\t');
			return sb.ToString();
		}
	}
}
