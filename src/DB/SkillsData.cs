/*
 * Records which skill a player unlocked and a float unlock_date, as one row with an integer id. It
 * uses the same tab-separated layout as the other tables: FillTranslator maps the header,
 * ParseData reads a line, and FormatData writes id, skill_id and unlock_date back in that order.
 * AutoIncrement assigns or reconciles the id against a running counter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
namespace DB {
[Serializable]
public class SkillsData : DAOData {
		[SerializeField]
		private int _id;
		[SerializeField]
		private SkillId _skill_id;
		[SerializeField]
		private float _unlock_date;

		
		/// <summary>
		/// 0 means unassigned: the first set stores any value, and any later set throws, even with
		/// the same value.
		/// </summary>
		public int id {
			get{ return _id;} set{ if (_id == 0){_id = value;}else {throw new ArgumentException("no puedes cambiar el id una vez establecido", "original");} }
		}
		public SkillId skill_id {
			get{ return _skill_id;} set{ _skill_id = value;}
		}
		public float unlock_date {
			get{ return _unlock_date;} set{ _unlock_date = value;}
		}

		public SkillsData ()
		{
		}
		public SkillsData (SkillsData o)
		{
			_id = o.id;
			_skill_id = o.skill_id;
			_unlock_date = o.unlock_date;
		}
		/// <summary>
		/// Assigns _id directly, bypassing the set-once check, so a parsed row can carry any id.
		/// </summary>
		public override bool ParseData (string tsv, int[] traductor, int numberOfFields)
		{
			string[] s = tsv.Split ('\t');

			if (s.Length < numberOfFields) {
				Debug.Log ("<color=yellow>Wrong parse data SkillsData "+s.Length+" "+numberOfFields+"</color>");
				return false;
			}
			int i = 0;
			if ( traductor[i] >= 0){
				_id = parseint (s[traductor[i]]);
			}
			i++;
			if ( traductor[i] >= 0){
				_skill_id = parseenum<SkillId> (s[traductor[i]]);
			}
			i++;
			if ( traductor[i] >= 0){
				_unlock_date = parsefloat (s[traductor[i]]);
			}
			i++;
			return true;
		}
		/// <summary>
		/// Example: with au 5, id 0 becomes 6 and 6 is returned. An existing id 9 returns 10. An id
		/// of 3 returns 5 unchanged.
		/// </summary>
		public int AutoIncrement (int au)
		{
			if (_id == 0) {
				_id = ++au;
			}
			else if (_id >= au) {
				au = _id + 1;
			}
			return au;
		}

		public override int FillTranslator (string campos, int[] translator)
		{
			List<string> columnNames = new List<string> (campos.Trim().Split ('\t'));
			int i = 0;
			for (i=0; i< translator.Length;i++) {
				translator[i] = -1;
			}
			i = 0;
			translator[i] = columnNames.IndexOf ("id");
			i++;
			translator[i] = columnNames.IndexOf ("skill_id");
			i++;
			translator[i] = columnNames.IndexOf ("unlock_date");
			i++;
			return columnNames.Count;
		}
		/// <summary>
		/// The date is written with float's default ToString.
		/// </summary>
		public override string FormatData ()
		{
			StringBuilder s = new StringBuilder ();
			s.Append (_id);
			s.Append ('\t');
			s.Append (_skill_id);
			s.Append ('\t');
			s.Append (_unlock_date);
			s.Append ('\t');
			return s.ToString ();
		}
		public override string GetColumnNames ()
		{
			StringBuilder s = new StringBuilder ();
			s.Append ("id");		s.Append ('\t');
			s.Append ("skill_id");		s.Append ('\t');
			s.Append ("unlock_date");		s.Append ('\t');
			return s.ToString ();
		}
}
}
