/*
 * Defines Presences, a row with an enum id and a repeatable flag that has no setters. It loads
 * from a tab-separated line and writes back in the same two-column order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System;
using DB;

namespace DB
{
	[System.Serializable]
	public class Presences : DAOData
	{
		[SerializeField]
		private PresenceID _id; 
		[SerializeField]
		private Boolean _repeatable; 

		/// <summary>
		/// Read-only: values come only from ParseData or the copy constructor.
		/// </summary>
		public PresenceID id
		{
			get { return this._id; }
		}
		public Boolean repeatable
		{
			get { return this._repeatable; }
		}

		public Presences()
		{
		}
		
		public Presences(Presences o)
		{
			this._id = o.id;
			this._repeatable = o.repeatable;
		}

       	/// <summary>
       	/// A negative traductor slot leaves that field at its default; traductor needs at least two
       	/// entries.
       	/// </summary>
       	public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] valores = tsv.Split('\t');
			
			if(valores.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data Presences " + valores.Length + " " + numberOfFields + "</color>");
				return false;
			}

			int i = 0;
			
			//id
			if(traductor[i]>=0)
				this._id = this.parseenum<PresenceID>(valores[traductor[i]]);

			++i;
			
			//repeatable
			if(traductor[i]>=0)
				this._repeatable = this.parsebool(valores[traductor[i]]);

			++i;

			return true;
		}
		
		/// <summary>
		/// The id is an enum read from the data, so there is no counter to advance and au is
		/// returned unchanged.
		/// </summary>
		public int AutoIncrement(int au)
		{
			return au;
		}
		
		/// <summary>
		/// Puts the column of id in slot 0 and of repeatable in slot 1, with -1 for a missing
		/// column.
		/// </summary>
		public override int FillTranslator(String campos, int[] translator)
		{
			List<String> buscados = new List<String>(campos.Trim().Split('\t'));
			for(int i=0; i< translator.Length; ++i)
				translator[i] = -1;
			int i2 = 0;

			//id
			translator[i2] = buscados.IndexOf("id");
			++i2;
			
			//repeatable
			translator[i2] = buscados.IndexOf("repeatable");
			++i2;
			
			return buscados.Count;
		}
		
		/// <summary>
		/// The bool is written through ToString as True or False, and the line ends in a tab.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();

			//id
			sb.Append(this.id);
			sb.Append('\t');
			
			//repeatable
			sb.Append(this.repeatable);
			sb.Append('\t');

			return sb.ToString();
		}
		
		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();

			//id
			sb.Append("id");
			sb.Append('\t');
			
			//repeatable
			sb.Append("repeatable");
			sb.Append('\t');

			return sb.ToString();
		}
	}
}
