/*
 * Defines one talents row: which talent appears in which scene on which weekday, plus an int index
 * and an id that can be set once. Loading first runs FillTranslator on the header line to map each
 * field to its column. Then ParseData reads each line through that map. FormatData and
 * GetColumnNames write the same five fields back in the same order, each followed by a tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace DB
{
	[Serializable]
	public class CityTalents : DAOData
	{
		[SerializeField]
		private int _id;
		[SerializeField]
		private YoutuberID _talent_id;
		[SerializeField]
		private SceneType _scene;
		[SerializeField]
		private EDayOfWeek _day;
		[SerializeField]
		private int _cysania_index;
		
		public int id
		{
			get
			{
				return _id;
			}
			set
			{
				// The id can only be assigned while it is still 0. After that, any set, even to
				// the same value, throws.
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

		// Id talento
		public YoutuberID talent_id
		{
			get
			{
				return _talent_id;
			}
			set
			{
				_talent_id = value;
			}
		}

		// Lugar del talento
		public SceneType scene
		{
			get
			{
				return _scene;
			}
			set
			{
				_scene = value;
			}
		}

		// Día de la semana
		public EDayOfWeek day
		{
			get
			{
				return _day;
			}
			set
			{
				_day = value;
			}
		}

		// Índice aleatorio para mostrar
		public int cysania_index
		{
			get
			{
				return _cysania_index;
			}
			set
			{
				_cysania_index = value;
			}
		}

		// ------------------------------------------------------------------------------------------------
        #region [Constructor]
        // ------------------------------------------------------------------------------------------------
       
		public CityTalents() : base()
		{
		}
		
		/// <summary>
		/// Copies straight into the fields, so the copy's id bypasses the set-once setter.
		/// </summary>
		public CityTalents(CityTalents o) : base()
		{
			_id = o.id;
			_talent_id = o.talent_id;
			_scene = o.scene;
			_day = o.day;
			_cysania_index = o.cysania_index;
		}

        #endregion
        // ------------------------------------------------------------------------------------------------


        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] data = tsv.Split(new char[] { '\t' });
			
			// A line with fewer tab-separated fields than expected is logged and rejected, and
			// every field keeps its current value.
			if(data.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>" + "Wrong parse data CityTalents " + data.Length + " " + numberOfFields + "</color>");
				return false;
			}

			// traductor[i] is the column holding field i, in the order id, talent_id, scene, day,
			// cysania_index. A value of -1 means the header lacks that field, which is then skipped.
			var translationIndex = 0;

			if(traductor[translationIndex] >= 0) _id = parseint(data[traductor[translationIndex]]); 
			++translationIndex;
			if(traductor[translationIndex] >= 0) _talent_id = parseenum<YoutuberID>(data[traductor[translationIndex]]);
			++translationIndex;
			if(traductor[translationIndex] >= 0) _scene = parseenum<SceneType>(data[traductor[translationIndex]]);
			++translationIndex;
			if(traductor[translationIndex] >= 0) _day = parseenum<EDayOfWeek>(data[traductor[translationIndex]]);
			++translationIndex;
			if(traductor[translationIndex] >= 0) _cysania_index = parseint(data[traductor[translationIndex]]); 
			++translationIndex;

			return true;
		}
		
		public int AutoIncrement(int au)
		{
			// Example: au 7 and id 0 gives id 8 and returns 8. An id of 10 with au 7 returns 11.
			// An id below au leaves au unchanged.
			if(_id == 0)
			{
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
			// Trim drops surrounding whitespace, including the trailing tab GetColumnNames writes.
			// A header produced by GetColumnNames therefore gains no empty last column.
			var list = new List<string>(campos.Trim().Split(new char[]{'\t'}));
			var translationIndex = 0;

			//tantos campos como tenga tu clase
			for (int i=0; i<translator.Length; ++i)
			{
				// translator needs at least five slots. Any extra slots stay -1.
				translator[i] = -1;
			}

			// Example: a header with columns talent_id, id and day in that order gives the
			// translator values 1, 0, -1, 2, -1 and returns 3.
			translator[translationIndex] = list.IndexOf("id"); ++translationIndex;
			translator[translationIndex] = list.IndexOf("talent_id"); ++translationIndex;
			translator[translationIndex] = list.IndexOf("scene"); ++translationIndex;
			translator[translationIndex] = list.IndexOf("day"); ++translationIndex;
			translator[translationIndex] = list.IndexOf("cysania_index"); ++translationIndex;
			return list.Count;
		}
		
		public override string FormatData()
		{
			var parts = new StringBuilder();
			// Enum fields are written with their default ToString, and every field, including the
			// last, ends with a tab.
			parts.Append(_id); parts.Append('\t');
			parts.Append(_talent_id); parts.Append('\t');
			parts.Append(_scene); parts.Append('\t');
			parts.Append(_day); parts.Append('\t');
			parts.Append(_cysania_index); parts.Append('\t');

			return parts.ToString();
		}

		public override string GetColumnNames()
		{
			var parts = new StringBuilder();
			parts.Append("id"); parts.Append('\t');
			parts.Append("talent_id"); parts.Append('\t');
			parts.Append("scene"); parts.Append('\t');
			parts.Append("day"); parts.Append('\t');
			parts.Append("cysania_index"); parts.Append('\t');
			return parts.ToString();
		}
	}

}
