using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace DB
{
	/// <summary>
	/// Class GlitchStreamers.
	/// </summary>
	[Serializable]
	public class GlitchStreamers : DAOData
	{
		// **** Table code:
		/// <summary>
		/// The _id.
		/// </summary>
		[SerializeField] private int _id;
		/// <summary>
		/// The _channel_id.
		/// </summary>
		[SerializeField] private int _channel_id;
		/// <summary>
		/// The _performance.
		/// </summary>
		[SerializeField] private float _performance;
		/// <summary>
		/// The _trend_0.
		/// </summary>
		[SerializeField] private TrendName _trend_0;
		/// <summary>
		/// The _trend_1.
		/// </summary>
		[SerializeField] private TrendName _trend_1;
		/// <summary>
		/// The _trend_2.
		/// </summary>
		[SerializeField] private TrendName _trend_2;
		/// <summary>
		/// The _score.
		/// </summary>
		[SerializeField] private int _score;

		/// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public int id
		{
			get{ return _id; }
			set
			{
				if(_id == 0)
				{
					_id = value;
				}
				else
				{
					throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
				}
			}
		}

		/// <summary>
        /// Gets or sets the channel id.
        /// </summary>
        /// <value>The channel id.</value>
        public int channel_id
		{
			get{ return _channel_id; }
			set
			{
					_channel_id = value;
			}
		}

		/// <summary>
        /// Gets or sets the performance.
        /// </summary>
        /// <value>The performance.</value>
        public float performance
		{
			get{ return _performance; }
			set
			{
					_performance = value;
			}
		}

		/// <summary>
        /// Gets or sets the trend 0.
        /// </summary>
        /// <value>The trend 0.</value>
        public TrendName trend_0
		{
			get{ return _trend_0; }
			set
			{
					_trend_0 = value;
			}
		}

		/// <summary>
        /// Gets or sets the trend 1.
        /// </summary>
        /// <value>The trend 1.</value>
        public TrendName trend_1
		{
			get{ return _trend_1; }
			set
			{
					_trend_1 = value;
			}
		}

		/// <summary>
        /// Gets or sets the trend 2.
        /// </summary>
        /// <value>The trend 2.</value>
        public TrendName trend_2
		{
			get{ return _trend_2; }
			set
			{
					_trend_2 = value;
			}
		}

		/// <summary>
        /// Gets or sets the score.
        /// </summary>
        /// <value>The score.</value>
        public int score
		{
			get{ return _score; }
			set
			{
					_score = value;
			}
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="DB.GlitchStreamers"/> class.
		/// </summary>
		public GlitchStreamers ()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DB.GlitchStreamers"/> class.
		/// </summary>
		/// <param name="o">O.</param>
		public GlitchStreamers (GlitchStreamers o)
		{
			_id = o.id;
			_channel_id = o.channel_id;
			_performance = o.performance;
			_trend_0 = o.trend_0;
			_trend_1 = o.trend_1;
			_trend_2 = o.trend_2;
			_score = o.score;
		}

		/// <summary>
		/// Parsedatas the specified TSV.
		/// </summary>
		/// <param name="tsv">TSV.</param>
		/// <param name="traductor">Traductor.</param>
		/// <param name="numberOfFields">Number of fields.</param>
		/// <returns>The parsedatas.</returns>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			var d = tsv.Split('\t');

			if(d.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data GlitchStreamers " + d.Length + " " + numberOfFields + "</color>");
				return false;
			}

			int i = 0;
			if(traductor[i] >= 0) { _id = parseint(d[traductor[i]]); } i++;
			if(traductor[i] >= 0) { _channel_id = parseint(d[traductor[i]]); } i++;
			if(traductor[i] >= 0) { _performance = parsefloat(d[traductor[i]]); } i++;
			if(traductor[i] >= 0) { _trend_0 = this.parseenum<TrendName>(d[traductor[i]]); } i++;
			if(traductor[i] >= 0) { _trend_1 = this.parseenum<TrendName>(d[traductor[i]]); } i++;
			if(traductor[i] >= 0) { _trend_2 = this.parseenum<TrendName>(d[traductor[i]]); } i++;
			if(traductor[i] >= 0) { _score = parseint(d[traductor[i]]); } i++;

			return true;
		}

		/// <summary>
		/// Autoes the increment.
		/// </summary>
		/// <returns>The increment.</returns>
		/// <param name="au">Au.</param>
		public int AutoIncrement(int au)
		{
			if(_id == 0)
			{
				_id = au = au + 1;
			}
			else if(_id >= au)
			{
				au = _id + 1;
			}
			return au;
		}

		/// <summary>
		/// Fills the translator.
		/// </summary>
		/// <returns>The translator.</returns>
		/// <param name="campos">Campos.</param>
		/// <param name="translator">Translator.</param>
		public override int FillTranslator(string campos, int[] translator)
		{
			var d = new List<string>(campos.Trim().Split('\t'));
			for(int i=0; i<translator.Length; i++) translator[i] = -1;

			int pos = 0;
			translator[pos] = d.IndexOf("id"); pos++;
			translator[pos] = d.IndexOf("channel_id"); pos++;
			translator[pos] = d.IndexOf("performance"); pos++;
			translator[pos] = d.IndexOf("trend_0"); pos++;
			translator[pos] = d.IndexOf("trend_1"); pos++;
			translator[pos] = d.IndexOf("trend_2"); pos++;
			translator[pos] = d.IndexOf("score"); pos++;
			return d.Count;
		}

		/// <summary>
		/// Formats the data.
		/// </summary>
		/// <returns>The data.</returns>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(_id); sb.Append('\t');
			sb.Append(_channel_id); sb.Append('\t');
			sb.Append(_performance); sb.Append('\t');
			sb.Append(_trend_0); sb.Append('\t');
			sb.Append(_trend_1); sb.Append('\t');
			sb.Append(_trend_2); sb.Append('\t');
			sb.Append(_score); sb.Append('\t');

			return sb.ToString();
		}

		/// <summary>
		/// Gets the name of the column.
		/// </summary>
		/// <returns>The column name.</returns>
		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id"); sb.Append('\t');
			sb.Append("channel_id"); sb.Append('\t');
			sb.Append("performance"); sb.Append('\t');
			sb.Append("trend_0"); sb.Append('\t');
			sb.Append("trend_1"); sb.Append('\t');
			sb.Append("trend_2"); sb.Append('\t');
			sb.Append("score"); sb.Append('\t');

			return sb.ToString();

		}
	}
}
