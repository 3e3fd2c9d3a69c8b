/*
 * Defines a row type that pairs a difficulty level with a maximum fame level, read from
 * tab-separated text, and a read-only table that stores those rows by their enum id. Loading goes
 * header first: FillTranslator records which column holds each field, then ParseData uses that
 * mapping for every data row, and AddParseData stores each parsed row. Queries share one lazily
 * built list cached from the dictionary, which Save, Delete and Clean reset. Save and Delete throw
 * while the table is read-only, and FinishLoad does nothing here.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB
{
	[Serializable]
	public class FameLevelDifficulty : DAOData
	{
		#region campos basicos
		/// <summary>
		/// Serialized by Unity but exposed only through getters, so values change only by parsing
		/// or by the copy constructor.
		/// </summary>
		[SerializeField]
		private DifficultyLevel _id;
		[SerializeField]
		private int _max_fame_level;
		#endregion

		#region campos publicos
		public DifficultyLevel id
		{
			get {return _id;}
		}

		public int max_fame_level
		{
			get {return _max_fame_level;}
		}
		#endregion

		#region constructor
		public FameLevelDifficulty()
		{
		}

		/// <summary>
		/// Copies both fields from another row; o must not be null, since its properties are read
		/// directly.
		/// </summary>
		public FameLevelDifficulty(FameLevelDifficulty o)
		{

			this._id = o.id;
			this._max_fame_level = o.max_fame_level;
		}
		#endregion

		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{

			string[] st = tsv.Split('\t');
			// A row with fewer cells than the header's field count is logged and rejected; extra
			// cells are ignored.
			if (st.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data FameLevelDifficulty " + st.Length + " " + numberOfFields + "</color>");
				return false;
			}

			int traslateIndex = 0;
			// Translator slot 0 holds the column index of id and slot 1 that of max_fame_level; -1
			// means the header lacked that column, and the field keeps its default.
			if (traductor[traslateIndex] >= 0)
			{
				_id = parseenum<DifficultyLevel>(st[traductor[traslateIndex]]);
			}
			++traslateIndex;
			if (traductor[traslateIndex] >= 0)
			{
				_max_fame_level = parseint(st[traductor[traslateIndex]]);
			}
			++traslateIndex;
			return true;
		}

		public int AutoIncrement(int au)
		{
			// The key is an enum, so there is no number to advance and the counter comes back
			// unchanged.
			return au;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			// Trimming removes surrounding whitespace, such as a line ending, before splitting.
			// Example: the header max_fame_level<tab>id yields slot 0 = 1, slot 1 = 0 and a field
			// count of 2.
			List<string> fields = new List<string>(campos.Trim().Split('\t'));
			// Every slot is reset to -1 first, so a slot left unmapped never keeps an index from
			// an earlier header; the array needs at least two slots.
			for (int i = 0; i < translator.Length; ++i)
			{
				translator[i] = -1;
			}

			int index = 0;
			translator[index] = fields.IndexOf("id");
			++index;
			translator[index] = fields.IndexOf("max_fame_level");
			++index;
			return fields.Count;
		}

		/// <summary>
		/// Writes fields in the same order as GetColumnNames, each followed by a tab, so the text
		/// ends with a trailing tab.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);
			sb.Append('\t');
			sb.Append(_max_fame_level);
			sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("max_fame_level");
			sb.Append('\t');
			return sb.ToString();
		}
	}

	public class FameLevelDifficultyDAO: DAOTable<FameLevelDifficulty>
	{
		DAO db;

		/// <summary>
		/// Keyed by difficulty level, so each level has at most one row and a later duplicate
		/// replaces the earlier one.
		/// </summary>
		Dictionary<DifficultyLevel, FameLevelDifficulty> data;

		public FameLevelDifficultyDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<DifficultyLevel, FameLevelDifficulty>();
			dataList = null;
			Init();
		}

		protected override void Init()
		{
			tableName = "FameLevelDifficulty";
			isReadOnly = true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			return new FameLevelDifficulty().FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			FameLevelDifficulty obj = new FameLevelDifficulty();
			if (!obj.ParseData(lineData, translator, numberOfFields))
			{
				return;
			}
			// A rejected row leaves the table unchanged.
			data[obj.id] = obj;
		}

		public override List<FameLevelDifficulty> GetListData()
		{
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
            return new FameLevelDifficulty().GetColumnNames();
        }

		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		/// <summary>
		/// Nothing is resolved after loading; callers look rows up with GetByID.
		/// </summary>
		public override void FinishLoad()
		{
        }

		void AutoIncrement(FameLevelDifficulty o)
        {
		}

		//save en cache
		public virtual void Save(FameLevelDifficulty o, bool autoinc = true)
		{
            if (isReadOnly)
            {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }
            if (autoinc)
            {
                AutoIncrement(o);
            }

			// Adds or replaces the row for that level, then drops the cached list so Fill rebuilds
			// it.
			data[o.id] = o;
			dataList = null;
		}

		//save en cache
		public virtual bool Delete(FameLevelDifficulty o)
		{
            if (isReadOnly)
            {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }

			if (data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}

			return false;
		}

		public FameLevelDifficulty GetByID(DifficultyLevel _pk)
		{
			FameLevelDifficulty o = null;
			// Returns null when that difficulty level has no row.
			data.TryGetValue(_pk, out o);
			return o;
		}

		List<FameLevelDifficulty> dataList = null;
		public List<FameLevelDifficulty> Fill()
		{
			if (dataList == null)
			{
				dataList = data.Values.ToList();
			}
			return dataList;
		}

		public List<DifficultyLevel> GetIdsList(Predicate<FameLevelDifficulty> pred)
		{
			List<DifficultyLevel> o = new List<DifficultyLevel>();
			Fill();
			List<FameLevelDifficulty> found = null;
			if (pred == null)
			{
				found = dataList;
			}
			else
			{
				found = dataList.FindAll(pred);
			}
			foreach (FameLevelDifficulty obj in found)
			{
				o.Add(obj.id);
			}

			return o;
		}

		public FameLevelDifficulty GetData(Predicate<FameLevelDifficulty> pred, Comparison<FameLevelDifficulty> comp = null, bool isShuffle = false)
		{
			List<FameLevelDifficulty> found = FillData(pred, comp, 1, isShuffle);
			if (found.Count > 0)
			{
				return found[0];
			}

			return null;
		}

		public List<FameLevelDifficulty> FillData(Predicate<FameLevelDifficulty> pred, Comparison<FameLevelDifficulty> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<FameLevelDifficulty> o = new List<FameLevelDifficulty>();
			if (pred != null)
			{
				Fill();
				// Only the first match is needed, so Find stops early instead of FindAll scanning
				// every row.
				if (limit == 1 && isShuffle == false && comp == null)
				{
					FameLevelDifficulty obj = dataList.Find(pred);
					if (obj != null)
					{
						o.Add(obj);
					}
				}
				else
				{
					o.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				o.AddRange(Fill());
			}

			// Shuffle wins over comp; when both are given, no sort happens.
			if(isShuffle)
			{
				o.Shuffle();
			}
			else if(comp != null)
			{
				o.Sort(comp);
			}


			// Zero or a negative limit keeps everything; with 4 matches and limit 1,
			// RemoveRange(1, 3) leaves one row.
			if (limit > 0 && limit < o.Count)
			{
				o.RemoveRange(limit, o.Count - limit);
			}

			return o;
		}

		//update lo podemos implementar como deseemos
		public delegate void UpdateFunction(FameLevelDifficulty obj);
		public void UpdateData(UpdateFunction _updateFunc, Predicate<FameLevelDifficulty> pred)
		{
			Fill();
			List<FameLevelDifficulty> found = null;
			if (pred == null)
			{
				found = dataList;
			}
			else
			{
				found = dataList.FindAll(pred);
			}

			if (_updateFunc != null)
			{
				foreach(FameLevelDifficulty obj in found)
                {
					_updateFunc(obj);
                }
			}
		}

		public void DeleteData(Predicate<FameLevelDifficulty> pred)
		{
			Fill();
			List<FameLevelDifficulty> found = null;
			if (pred == null)
			{
				found = dataList;
			}
			else
			{
				found = dataList.FindAll(pred);
			}

            // The loop walks a separate list, so removing entries from the dictionary does not
            // disturb it; Delete throws while isReadOnly is true.
            foreach (FameLevelDifficulty obj in found)
            {
                Delete(obj);
            }
		}

		//select por indice
		//GetByID
		//select por campos sin indice
		public FameLevelDifficulty GetByMax_Fame_Level(int _max_fame_level)
		{
			// Returns the first row whose maximum equals the argument, in dictionary enumeration
			// order, or null if none does.
			foreach(KeyValuePair<DifficultyLevel, FameLevelDifficulty> kv in data)
			{
				if (kv.Value.max_fame_level == _max_fame_level)
				{
					return kv.Value;
				}
			}

			return null;
		}
		//last
		public FameLevelDifficulty GetLastByMax_Fame_Level(int _max_fame_level)
		{
			FameLevelDifficulty obj = null;
			// Overwrites obj on every match, so the last matching row in enumeration order is
			// returned.
			foreach(KeyValuePair<DifficultyLevel, FameLevelDifficulty> kv in data)
			{
				if (kv.Value.max_fame_level == _max_fame_level)
				{
					obj = kv.Value;
				}
			}

			return obj;
		}
		//fill
		public List<FameLevelDifficulty> FillByMax_Fame_Level(int _max_fame_level)
		{
			// Returns an empty list, never null, when nothing matches.
			List<FameLevelDifficulty> o = new List<FameLevelDifficulty>();
			foreach(KeyValuePair<DifficultyLevel, FameLevelDifficulty> kv in data)
			{
				if (kv.Value.max_fame_level == _max_fame_level)
				{
					o.Add(kv.Value);
				}
			}

			return o;
		}
	}
}
