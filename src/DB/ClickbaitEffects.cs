/*
 * Defines one clickbait effect row: an id, a text key, an engagement action and an int bonus, all
 * readable but with no setters. FillTranslator maps the header's columns to these four fields.
 * ParseData then reads each tab-separated line through that map. FormatData and GetColumnNames
 * write the fields back in the same order, each ending in a tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace DB
{
	[Serializable]
	public class ClickbaitEffects : DAOData
	{
		[SerializeField]
		private int _id;
		[SerializeField]
		private string _key;
		[SerializeField]
		private EngagementAction _subs_engagement;
		[SerializeField]
		private int _views_bonus;
		
		/// <summary>
		/// These properties only have getters. Fields change only through ParseData and the copy
		/// constructor.
		/// </summary>
		public int id
		{
			get
			{
				return _id;
			}
		}

		public string key
		{
			get
			{
				return _key;
			}
		}

		public EngagementAction subs_engagement
		{
			get
			{
				return _subs_engagement;
			}
		}

		public int views_bonus
		{
			get
			{
				return _views_bonus;
			}
		}

		// ------------------------------------------------------------------------------------------------
        #region [Constructor]
        // ------------------------------------------------------------------------------------------------
       
		public ClickbaitEffects() : base()
		{
		}
		
		public ClickbaitEffects(ClickbaitEffects o) : base()
		{
			_id = o.id;
			_key = o.key;
			_subs_engagement = o.subs_engagement;
			_views_bonus = o.views_bonus;
		}

        #endregion
        // ------------------------------------------------------------------------------------------------


        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] data = tsv.Split(new char[] { '\t' });
			
			// A short line is logged and rejected before any field is set.
			if(data.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>" + "Wrong parse data ClickbaitEffects " + data.Length + " " + numberOfFields + "</color>");
				return false;
			}

			// traductor lists columns in the order id, key, subs_engagement, views_bonus. A value
			// of -1 skips that field.
			var translationIndex = 0;

			if(traductor[translationIndex] >= 0) _id = parseint(data[traductor[translationIndex]]); 
			++translationIndex;
			if(traductor[translationIndex] >= 0) _key = parsestring(data[traductor[translationIndex]]);
			++translationIndex;
			if(traductor[translationIndex] >= 0) _subs_engagement = parseenum<EngagementAction>(data[traductor[translationIndex]]);
			++translationIndex;
			if(traductor[translationIndex] >= 0) _views_bonus = parseint(data[traductor[translationIndex]]); 
			++translationIndex;

			return true;
		}
		
		public int AutoIncrement(int au)
		{
			if(_id == 0)
			{
				// Example: au 2 and id 0 gives id 3. An id of 6 with au 2 returns 7.
				_id = ++au;
			}
			else if(_id >= au)
			{
				au = _id+1;
			}
			return au;
		}
		
		public override int FillTranslator(string campos, int[] translator)
		{
			// Trim removes the trailing tab that GetColumnNames emits, so no empty column name is
			// added.
			var list = new List<string>(campos.Trim().Split(new char[]{'\t'}));
			var translationIndex = 0;

			//tantos campos como tenga tu clase
			for (int i=0; i<translator.Length; ++i)
			{
				translator[i] = -1;
			}

			// Example: a header of views_bonus and id gives 1, -1, -1, 0 and returns 2.
			translator[translationIndex] = list.IndexOf("id"); ++translationIndex;
			translator[translationIndex] = list.IndexOf("key"); ++translationIndex;
			translator[translationIndex] = list.IndexOf("subs_engagement"); ++translationIndex;
			translator[translationIndex] = list.IndexOf("views_bonus"); ++translationIndex;
			return list.Count;
		}
		
		public override string FormatData()
		{
			var parts = new StringBuilder();
			parts.Append(_id); parts.Append('\t');
			// A null key becomes an empty field. Each newline in the key becomes a backslash
			// followed by n, so the row stays on one line.
			if(_key != null) parts.Append(_key.Replace("\n", "\\n"));
			parts.Append('\t');
			parts.Append(_subs_engagement); parts.Append('\t');
			parts.Append(_views_bonus); parts.Append('\t');

			return parts.ToString();
		}

		public override string GetColumnNames()
		{
			var parts = new StringBuilder();
			parts.Append("id"); parts.Append('\t');
			parts.Append("key"); parts.Append('\t');
			parts.Append("subs_engagement"); parts.Append('\t');
			parts.Append("views_bonus"); parts.Append('\t');
			return parts.ToString();
		}
	}

}
