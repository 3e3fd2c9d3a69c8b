/*
 * Holds one heart-scene row, made of a Youtuber, a relation-level scene and whether it was viewed,
 * and converts it to and from tab-separated text. FillTranslator is called on the header line to
 * map each field to its column. ParseData then reads each data row through that map. FormatData
 * and GetColumnNames write a row and the header in the same field order.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

namespace DB
{
	[Serializable]
	public partial class YoutuberHeartScene : DAOData
	{	
		[SerializeField]
		private int _id;
		[SerializeField]
		private YoutuberID _youtuber;
		[SerializeField]
		private SocialRelationLevel _current_scene;
		[SerializeField]
		private bool _viewed;

		public int id
		{
			get { return _id; }
			set
			{
				// The id can be set only while it is still 0. ParseData, the copy constructor and
				// AutoIncrement write _id directly and skip this check.
				if (_id != 0) throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original"); else _id = value;
			}
		}
		public YoutuberID youtuber
		{
			get { return _youtuber; }
			set { _youtuber = value; }
		}
		public SocialRelationLevel current_scene
		{
			get { return _current_scene; }
			set { _current_scene = value; }
		}
		public bool viewed
		{
			get { return _viewed; }
			set { _viewed = value; }
		}
		public YoutuberHeartScene() : base()
		{
		}

		public YoutuberHeartScene(YoutuberHeartScene o)
		{
			_id=o.id;
			_youtuber=o.youtuber;
			_current_scene=o.current_scene;
			_viewed=o.viewed;
		}	

		public override bool ParseData(string tsv,int[] traductor,int numberOfFields)
		{
			var values = tsv.Split(new char[]{'\t'});

			// A row with fewer columns than the header is rejected whole and logged, leaving the
			// record unchanged.
			if (values.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data YoutuberHeartScene "+values.Length+" "+numberOfFields+"</color>");
				return false;
			}

			int i = 0;
			// The slot order here must match FillTranslator: id, youtuber, current_scene, viewed.
			// A slot of -1 means the column is absent, and the field keeps its current value.
			if(traductor[i]>=0) _id = parseint(values[traductor[i]]);
			i++;
			// enum
			if(traductor[i]>=0) _youtuber = this.parseenum<YoutuberID>(values[traductor[i]]);
			i++;
			// enum
			if(traductor[i]>=0) _current_scene = this.parseenum<SocialRelationLevel>(values[traductor[i]]);
			i++;
			if(traductor[i]>=0) _viewed = parsebool(values[traductor[i]]);
			i++;



			return true;
		}
		public int AutoIncrement(int au)
		{
			
 			// Example: id 0 with au 5 takes id 6 and returns 6; id 9 with au 5 returns 10; id 3
 			// with au 5 returns 5 unchanged.
 			if (_id == 0)	_id = ++au;
			else if (_id >= au) au = _id + 1;
			
			return au;
		}
		public override int FillTranslator(string campos,int[] translator)
		{
			// Trim removes the trailing tab that GetColumnNames writes, so it is not counted as an
			// extra column.
			var values = new List<string>(campos.Trim().Split(new char[]{'\t'}));

			int i;
			// Every slot starts at -1, so any slots beyond the four fields stay marked as absent.
			for (i=0;i<translator.Length;i++) {translator[i]=-1;}

			i=0;
			translator[i]=values.IndexOf("id");
			i++;
			translator[i]=values.IndexOf("youtuber");
			i++;
			translator[i]=values.IndexOf("current_scene");
			i++;
			translator[i]=values.IndexOf("viewed");
			i++;
			// Example: a header of viewed then id gives slots 1, -1, -1, 0 and returns 2.
			return values.Count;
		}

		public override string FormatData()
		{
			StringBuilder str = new StringBuilder();
			// A tab follows every field, including the last, to match GetColumnNames; enums are
			// appended as their names through ToString.
			str.Append(_id);
			str.Append('\t');
			str.Append(_youtuber);
			str.Append('\t');
			str.Append(_current_scene);
			str.Append('\t');
			str.Append(_viewed);
			str.Append('\t');
			return str.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder str = new StringBuilder();
			str.Append("id");
			str.Append('\t');
			str.Append("youtuber");
			str.Append('\t');
			str.Append("current_scene");
			str.Append('\t');
			str.Append("viewed");
			str.Append('\t');
			return str.ToString();
		}
	}
}
