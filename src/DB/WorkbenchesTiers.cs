/*
 * Holds one workbench tier row, made of a string id and an integer level, and converts it to and
 * from a tab-separated line. FillTranslator turns a header line into an array of column positions,
 * and ParseData reads each field through that array. FormatData and GetColumnNames write the same
 * two fields back in the same order, id then level.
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
	public class WorkbenchesTiers : DAOData
	{
		#region Campos
		[SerializeField] string _id = null;

		[SerializeField]  int _level = 0;

		/// <summary>
		/// The id can be assigned only while it is still null, and any later assignment throws, so
		/// the copy constructor and ParseData write _id directly.
		/// </summary>
		public string id { get { return _id; } set { if (_id == null) { _id = value; } else { throw new ArgumentException("no puedes cambiar el id una vez establecido", "original"); } } }

		public int level { get { return _level; } set { _level = value; } }
		#endregion

		#region Constructors
		public WorkbenchesTiers()
		{
		}

		public WorkbenchesTiers(WorkbenchesTiers o)
		{
			this._id = o.id;
			this._level = o.level;
		}

		#endregion

		#region DAO

		/// <summary>
		/// traductor[0] and traductor[1] hold the column positions of id and level, and an entry of
		/// -1 leaves that field unchanged.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields){
			var sp = tsv.Split('\t');
			// A row with fewer cells than numberOfFields is rejected before any field is written.
			if (sp.Length < numberOfFields) {
				Debug.Log("<color=yellow>Wrong parse data WorkbenchesTiers " + sp.Length + " " + numberOfFields + "</color>");
				return false;
			}
			var i = 0;
			
			if (traductor[i] >= 0)
				_id =parsestring(sp[traductor[i]]);
			i++;

			if (traductor[i] >= 0)
				_level = parseint(sp[traductor[i]]);
			i++;
			return true;
		}
		
		/// <summary>
		/// String ids have no counter to advance, so the given value comes back unchanged.
		/// </summary>
		public int AutoIncrement(int au){
			return au;
		}

		public override int FillTranslator(string campos, int[] translator){
			var qc = new List<string>(campos.Trim().Split('\t'));
			for (var i = 0; i < translator.Length; i++) {
				translator[i] = -1;
			}
			var ii = 0;
			translator[ii] = qc.IndexOf("id");
			ii++;
			translator[ii] = qc.IndexOf("level");
			ii++;

			return qc.Count;
		}

		public override string FormatData(){
			var sb = new StringBuilder();
			// Newlines are escaped so a multi-line id stays on one row, and a null id writes an
			// empty cell. Every field, the last one included, is followed by a tab.
			if (_id != null) sb.Append(_id.Replace("\n","\\n"));
			sb.Append('\t');
			sb.Append(_level);
			sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames(){
			var sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("level");
			sb.Append('\t');
			return sb.ToString();
		}
		#endregion
	}
}
