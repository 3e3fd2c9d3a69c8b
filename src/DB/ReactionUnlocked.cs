/*
 * Stores a record of an unlocked reaction and whether it has been viewed. It reads the record from
 * a tab-separated line using a map from column to index and writes it back in the same column
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using Random = UnityEngine.Random;
using System.Text;
using DB;

namespace DB
{
	[Serializable]
	public class ReactionUnlocked : DAOData
	{
				[SerializeField]
			private int _id;
				/// <summary>
				/// Can be set only while it is still 0; any later set throws. ParseData and the
				/// copy constructor write the field directly and skip this check.
				/// </summary>
				public int id {
			get {
				return _id;
			}
			set {
				if (_id == 0)
					_id = value;
				else
					throw new ArgumentException("no puedes cambiar el id una vez establecido", "original");

			}
		}
				[SerializeField]
			private string _reaction_name;
				public string reaction_name {
			get {
				return _reaction_name;
			}
			set {
				_reaction_name = value;
			}
		}
				[SerializeField]
			private bool _viewed;
				public bool viewed {
			get {
				return _viewed;
			}
			set {
				_viewed = value;
			}
		}
		public ReactionUnlocked()
		{
		}

		public ReactionUnlocked(ReactionUnlocked o)
		{
				_id = o.id;
				_reaction_name = o.reaction_name;
				_viewed = o.viewed;
		}
			
		/// <summary>
		/// Fields are read in the order id, reaction_name, viewed; a translator slot of -1 leaves
		/// that field at its default.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] sa = tsv.Split('\t');
			if (sa.Length < numberOfFields) {
				Debug.Log("<color=yellow>"+"Wrong parse data ReactionUnlocked " + sa.Length + " " + numberOfFields + "</color>");
				return false;
			}
			int i = 0;
			if (traductor[i] >= 0) { 
				_id = parseint(sa[traductor[i]]);
			}
			++i;
			if (traductor[i] >= 0) { 
				_reaction_name = parsestring(sa[traductor[i]]);
			}
			++i;
			if (traductor[i] >= 0) { 
				_viewed = parsebool(sa[traductor[i]]);
			}
			++i;
			return true;
		}
				public int AutoIncrement(int au)
		{
			if (_id == 0) _id = ++au;
			else
			if (_id >= au)
				au = _id + 1;
			return au;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			List<string> name = new List<string>(campos.Trim().Split('\t'));
			int i;
			for (i = 0; i < translator.Length; ++i)
			{
				translator[i] = -1;
			}
			i = 0;
			translator[i] = name.IndexOf("id");
			++i;
			translator[i] = name.IndexOf("reaction_name");
			++i;
			translator[i] = name.IndexOf("viewed");
			++i;
			
			return name.Count;
		}

		/// <summary>
		/// The bool is appended as "True" or "False", and every column, including the last, is
		/// followed by a tab.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);
			sb.Append('\t');
			if (_reaction_name != null) sb.Append(_reaction_name.Replace("\n", "\\n"));
			sb.Append('\t');
			sb.Append(_viewed);
			sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("reaction_name");
			sb.Append('\t');
			sb.Append("viewed");
			sb.Append('\t');
			return sb.ToString();
		}
	}
}
