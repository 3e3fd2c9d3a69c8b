/*
 * Links an item to a video: each row holds its own id, the video's numeric id and two string ids,
 * one for the item and one for a requirement. A row loads from a tab-separated line through the
 * same header-to-column map as the other tables and writes back in the column order that
 * GetColumnNames gives. The id can be set only while it is 0.
 */
using System.Collections.Generic;
using System;
using System.Text;
using DB;
using UnityEngine;

namespace DB
{
	[System.Serializable]
	public class VideoItem : DAOData
	{
		[SerializeField]
		private int _id;

		[SerializeField]
		private int _id_video;

		[SerializeField]
		private string _id_item;

		[SerializeField]
		private string _requirement_id;

		/// <summary>
		/// Once the id is non-zero it cannot change, and any further set throws ArgumentException.
		/// </summary>
		public int id
		{
			get
			{
				return _id;
			}
			set
			{
				if (_id == 0)
					_id = value;
				else
					throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
			}
		}

		public int id_video
		{
			get
			{
				return _id_video;
			}
			set
			{
				_id_video = value;
			}
		}

		public string id_item
		{
			get
			{
				return _id_item;
			}
			set
			{
				_id_item = value;
			}
		}

		public string requirement_id
		{
			get
			{
				return _requirement_id;
			}
			set
			{
				_requirement_id = value;
			}
		}

		public VideoItem(){}
		public VideoItem(VideoItem o)
		{
			_id = o.id;
			_id_video = o.id_video;
			_id_item = o.id_item;
			_requirement_id = o.requirement_id;
		}

		/// <summary>
		/// Numeric fields go through parseint and the two string ids through parsestring; a column
		/// missing from the header leaves its field at its current value.
		/// </summary>
		public override bool ParseData (string tsv, int[] traductor, int numberOfFields)
		{
			string[] campos = tsv.Split('\t');
			if (campos.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data VideoItem " + campos.Length + " " + numberOfFields + "</color>");
				return false;
			}
			int field_current = 0;
			if (traductor[field_current] >= 0)
				_id = parseint(campos[traductor[field_current]]);
			field_current++;
			if (traductor[field_current] >= 0)
				_id_video = parseint(campos[traductor[field_current]]);
			field_current++;
			if (traductor[field_current] >= 0)
				_id_item = parsestring(campos[traductor[field_current]]);
			field_current++;
			if (traductor[field_current] >= 0)
				_requirement_id = parsestring(campos[traductor[field_current]]);
			field_current++;
			return true;
		}

		/// <summary>
		/// With au 2: id 0 becomes 3 and 3 is returned; id 9 stays and 10 is returned.
		/// </summary>
		public int AutoIncrement(int au)
		{
			if (_id == 0)
				_id = ++au;
			else if (_id >= au)
				au = _id + 1;
			return au;
		}

		/// <summary>
		/// Returns the header's column count; for header "id\tid_item" the map starts [0, -1, 1,
		/// -1] and 2 is returned.
		/// </summary>
		public override int FillTranslator (string campos, int[] translator)
		{
			List<string> lista = new List<string>(campos.Trim().Split('\t'));
			for (int i = 0; i < translator.Length; i++)
				translator[i] = -1;
			int field_current = 0;
			translator[field_current] = lista.IndexOf("id");
			field_current++;
			translator[field_current] = lista.IndexOf("id_video");
			field_current++;
			translator[field_current] = lista.IndexOf("id_item");
			field_current++;
			translator[field_current] = lista.IndexOf("requirement_id");
			field_current++;
			return lista.Count;
		}

		/// <summary>
		/// Null strings are written as empty columns, and each newline becomes a backslash followed
		/// by n, so a row stays on one line of the file. The tab after each column is written even
		/// when the value is null, so the columns stay aligned.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);sb.Append('\t');
			sb.Append(_id_video);sb.Append('\t');
			if(_id_item != null)
				sb.Append(_id_item.Replace("\n","\\n"));
			sb.Append('\t');
			if(_requirement_id != null)
				sb.Append(_requirement_id.Replace("\n","\\n"));
			sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id");sb.Append('\t');
			sb.Append("id_video");sb.Append('\t');
			sb.Append("id_item");sb.Append('\t');
			sb.Append("requirement_id");sb.Append('\t');
			return sb.ToString();
		}

	}
}
