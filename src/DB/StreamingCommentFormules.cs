/*
 * One row of a seven-column numeric table that is read from and written to tab-separated text.
 * FillTranslator turns a header line into a slot-to-column map, and ParseData uses that map to
 * read a data line in any column order. FormatData and GetColumnNames write the columns in one
 * fixed order, so their output lines up with each other. AutoIncrement gives an id to a row that
 * has none.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DB
{
	[Serializable]
	public class StreamingCommentFormules : DAOData 
	{
		/// <summary>
		/// Fields are read-only from outside and are set only by ParseData, the copy constructor
		/// and AutoIncrement.
		/// </summary>
		[SerializeField] private int _id;
		public int id { get { return _id; } }
		[SerializeField] private int _actualViewers;
		public int actualViewers { get { return _actualViewers; } }
		[SerializeField] private float _commentTimetMultiply;
		public float commentTimetMultiply { get { return _commentTimetMultiply; } }
		[SerializeField] private float _commentViewersFactor;
		public float commentViewersFactor { get { return _commentViewersFactor; } }
		[SerializeField] private float _donationsMultiply;
		public float donationsMultiply { get { return _donationsMultiply; } }
		[SerializeField] private float _MinClipValue;
		public float MinClipValue { get { return _MinClipValue; } }
		[SerializeField] private float _MaxClipValue;
		public float MaxClipValue { get { return _MaxClipValue; } }
		

		
		public StreamingCommentFormules()
		{
		}
		
		/// <summary>
		/// Copies all seven values. A null o throws NullReferenceException on the first read.
		/// </summary>
		public StreamingCommentFormules(StreamingCommentFormules o)
		{
			this._id = o.id;
			this._actualViewers = o.actualViewers;
			this._commentTimetMultiply = o.commentTimetMultiply;
			this._commentViewersFactor = o.commentViewersFactor;
			this._donationsMultiply = o.donationsMultiply;
			this._MinClipValue = o.MinClipValue;
			this._MaxClipValue = o.MaxClipValue;
		}		
		
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] campos = tsv.Split('\t');
			
			// A line with fewer fields than the header count is rejected. Extra fields are
			// ignored.
			if (campos.Length < numberOfFields) {
				Debug.Log("<color=yellow>Wrong parse data StreamingCommentFormules " + campos.Length + " " + numberOfFields + "</color>");
				               
				return false;
			}
			
			int campo = 0;
			
			// A slot of -1 means the header lacked that column, and the field keeps its default of
			// 0.
			if (traductor[campo] >= 0){
				this._id = parseint(campos[traductor[campo]]);
			}
		
			campo++;
			
			if (traductor[campo] >= 0){
				this._actualViewers = parseint(campos[traductor[campo]]);
			}
		
			campo++;
			
			if (traductor[campo] >= 0){
				this._commentTimetMultiply = parsefloat(campos[traductor[campo]]);
			}
		
			campo++;
			
			if (traductor[campo] >= 0){
				this._commentViewersFactor = parsefloat(campos[traductor[campo]]);
			}
		
			campo++;
			
			if (traductor[campo] >= 0){
				this._donationsMultiply = parsefloat(campos[traductor[campo]]);
			}
		
			campo++;
			
			if (traductor[campo] >= 0){
				this._MinClipValue = parsefloat(campos[traductor[campo]]);
			}
		
			campo++;
			
			if (traductor[campo] >= 0){
				this._MaxClipValue = parsefloat(campos[traductor[campo]]);
			}
		
			campo++;
			
			return true;
		}
		
		/// <summary>
		/// With au 5, an id of 0 becomes 6 and 6 is returned. An id of 9 returns 9. An id of 3
		/// leaves the id unchanged and returns 5.
		/// </summary>
		public int AutoIncrement(int au)
		{			
			if (this._id == 0) {
				this._id = ++au;
			} else if (this._id >= au) {
				au = this._id;
			}
				
			return au;
		}
		
		public override int FillTranslator(string campos, int[] translator)
		{
			// Trim removes the trailing tab that GetColumnNames writes, so no empty column name is
			// counted. The translator must have at least seven entries.
			List<String> listaCampos = new List< string >(campos.Trim().Split('\t'));
		
			for (int i = 0; i < translator.Length; i++) {
				translator[i] = -1;
			}
			
			int campo = 0;
			
			// IndexOf gives -1 for a missing name. For example, the header "actualViewers\tid"
			// sets slot 0 to 1 and slot 1 to 0, and the method returns 2.
			translator[campo] = listaCampos.IndexOf("id");
			campo++;
			translator[campo] = listaCampos.IndexOf("actualViewers");
			campo++;
			translator[campo] = listaCampos.IndexOf("commentTimetMultiply");
			campo++;
			translator[campo] = listaCampos.IndexOf("commentViewersFactor");
			campo++;
			translator[campo] = listaCampos.IndexOf("donationsMultiply");
			campo++;
			translator[campo] = listaCampos.IndexOf("MinClipValue");
			campo++;
			translator[campo] = listaCampos.IndexOf("MaxClipValue");
			campo++;
			return listaCampos.Count;
		}

		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append(_id);
			sb.Append('\t');
			sb.Append(_actualViewers);
			sb.Append('\t');
			sb.Append(_commentTimetMultiply);
			sb.Append('\t');
			sb.Append(_commentViewersFactor);
			sb.Append('\t');
			sb.Append(_donationsMultiply);
			sb.Append('\t');
			sb.Append(_MinClipValue);
			sb.Append('\t');
			sb.Append(_MaxClipValue);
			// The trailing tab produces an extra empty field when the line is split. ParseData
			// accepts this because it only checks a minimum count.
			sb.Append('\t');
						
			return sb.ToString();
		}
		
		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			
			sb.Append("id");
			sb.Append('\t');
			sb.Append("actualViewers");
			sb.Append('\t');
			sb.Append("commentTimetMultiply");
			sb.Append('\t');
			sb.Append("commentViewersFactor");
			sb.Append('\t');
			sb.Append("donationsMultiply");
			sb.Append('\t');
			sb.Append("MinClipValue");
			sb.Append('\t');
			sb.Append("MaxClipValue");
			sb.Append('\t');
						
			return sb.ToString();
		}
		
	}
}
