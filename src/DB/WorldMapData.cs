/*
 * Holds one world map record, made of an integer id, an EMapSpot value and a viewed flag, with
 * tab-separated parsing and formatting in the fixed order id, map_spot, viewed. FillTranslator
 * builds the header-to-index array that ParseData reads through. AutoIncrement lets the owning
 * table hand out ids from its counter.
 */
#pragma warning disable 0168
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace DB
{
	[System.Serializable]
	public class WorldMapData : DAOData
	{
		#region Campos
		[SerializeField]  int _id = 0;

		[SerializeField] EMapSpot _map_spot = 0;

		[SerializeField]  bool _viewed = false;

		/// <summary>
		/// An id of 0 counts as unassigned, and once it is nonzero, setting it again throws.
		/// </summary>
		public int id { get { return _id; } set { if (_id == 0) { _id = value; } else { throw new ArgumentException("no puedes cambiar el id una vez establecido", "original"); } } }

		public EMapSpot map_spot { get { return _map_spot; } set { _map_spot = value; } }

		public bool viewed { get { return _viewed; } set { _viewed = value; } }
		#endregion

		#region Constructors
		public WorldMapData()
		{
		}

		public WorldMapData(WorldMapData o)
		{
			this._id = o.id;
			this._map_spot = o.map_spot;
			this._viewed = o.viewed;
		}

		#endregion

		#region DAO

		/// <summary>
		/// traductor needs at least three entries, one for each of id, map_spot and viewed in that
		/// order, and an entry of -1 leaves that field unchanged.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields){
			var sp = tsv.Split('\t');
			if (sp.Length < numberOfFields) {
				Debug.Log("<color=yellow>Wrong parse data WorldMapData " + sp.Length + " " + numberOfFields + "</color>");
				return false;
			}
			var i = 0;
			
			if (traductor[i] >= 0)
				_id =parseint(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_map_spot = this.parseenum<EMapSpot>(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_viewed = parsebool(sp[traductor[i]]);
			i++;
			return true;
		}
		
		/// <summary>
		/// An id of 0 takes au + 1 and returns it, so au 5 gives id 6 and returns 6. A preset id at
		/// or above au returns id + 1, so id 7 with au 5 returns 8. A preset id below au returns au
		/// as it is.
		/// </summary>
		public int AutoIncrement(int au){
			if (_id == 0) 
				_id = au = au + 1;
			else if (_id >= au)
				au = _id + 1;
			return au;
		}

		/// <summary>
		/// translator is first filled with -1, and IndexOf also yields -1 for an absent column, so
		/// ParseData skips missing columns. The return value is the header's column count after
		/// trimming.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator){
			var qc = new List<string>(campos.Trim().Split('\t'));
			for (var i = 0; i < translator.Length; i++) {
				translator[i] = -1;
			}
			var ii = 0;
			translator[ii] = qc.IndexOf("id");
			ii++;
			translator[ii] = qc.IndexOf("map_spot");
			ii++;
			translator[ii] = qc.IndexOf("viewed");
			ii++;

			return qc.Count;
		}

		/// <summary>
		/// The enum is written by name and the bool as True or False, each followed by a tab.
		/// </summary>
		public override string FormatData(){
			var sb = new StringBuilder();
			sb.Append(_id);
			sb.Append('\t');
			sb.Append(_map_spot);
			sb.Append('\t');
			sb.Append(_viewed);
			sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames(){
			var sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("map_spot");
			sb.Append('\t');
			sb.Append("viewed");
			sb.Append('\t');
			return sb.ToString();
		}
		#endregion
	}
}
