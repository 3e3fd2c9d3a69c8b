/*
 * Holds one unlocked-item record, made up of an id and a string item id, and converts it to and
 * from a tab-separated row. It uses the same header-to-column map as USocialTrend: FillTranslator
 * fills the map from the header, ParseData reads a row through it, FormatData writes a row, and
 * AutoIncrement assigns an id from the table's counter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DB {
    [Serializable]
	public class UnlockedItems:DAOData {

		[SerializeField]
		/// <summary>
		/// Autoincremental
		/// </summary>
		private int _id;

		[SerializeField]
		/// <summary>
		/// Id del item/producto
		/// </summary>
		private string _item_id;

		/// <summary>
		/// Autoincremental
		/// </summary>
		public int id{ 
			set{ 
				if(this._id==0){
					this._id=value;
				} else {
					throw new ArgumentException("no puedes cambiar el id una vez establecido","original");
				}
			}
			get{ 
				return this._id;
			} 
		}

		/// <summary>
		/// Id del item/producto
		/// </summary>
		public string item_id{ 
			set{ 
				this._item_id=value;
			}
			get{ 
				return this._item_id;
			} 
		}

        public UnlockedItems(){

        }

        public UnlockedItems(UnlockedItems o) {
            this._id = o.id;
            this._item_id = o.item_id;
        }


		/// <summary>
		/// traductor gives the column of id, then item_id, with -1 leaving a field at its default.
		/// A row with fewer than numberOfFields columns is logged and rejected.
		/// </summary>
		public override bool ParseData(string tsv,int[] traductor,int numberOfFields) {
			string[] valores = tsv.Split('\t');
			if(valores.Length<numberOfFields){
				Debug.Log("<color=yellow>Wrong parse data UnlockedItems "+valores.Length+" "+numberOfFields+"</color>");
				return false;
			}

			int par = 0;

			if(traductor[par]>=0){_id = parseint(valores[traductor[par]]);}
			par++;

			if(traductor[par]>=0){_item_id = parsestring(valores[traductor[par]]);}
			par++;


			return true;
		}

		/// <summary>
		/// With au=5, an id of 0 becomes 6 and 6 is returned; an existing id of 9 returns 10.
		/// </summary>
		public int AutoIncrement(int au){
			if(this._id==0){
				this._id=++au;
			}else if(this._id>=au){
				au=this._id+1;
			}

			return au;
		}


        /// <summary>
        /// Needs at least two slots in translator and returns the header's column count.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator) {

            List<string> l = new List<string>(campos.Trim().Split('\t'));

			for(int i=0;i<translator.Length;i++){
				translator[i]=-1;
			}

			int par=0;

			translator[par]=l.IndexOf("id");par++;
			translator[par]=l.IndexOf("item_id");par++;


            return l.Count;
        }

        /// <summary>
        /// Newlines in item_id are written as a backslash and n so the row stays on one line; a
        /// null item_id leaves an empty field. Each field ends with a tab.
        /// </summary>
        public override string FormatData() {

            StringBuilder sb = new StringBuilder();

			sb.Append(this._id);
			sb.Append('\t');
			if(this._item_id!=null)
				sb.Append(this._item_id.Replace("\n", "\\n"));
			sb.Append('\t');


            return sb.ToString();
        }

        public override string GetColumnNames() {
            StringBuilder sb = new StringBuilder();

			sb.Append("id");
			sb.Append('\t');

			sb.Append("item_id");
			sb.Append('\t');


            return sb.ToString();
        }

	}


}
