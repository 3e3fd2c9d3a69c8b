/*
 * Keeps game data tables in memory, filled from tab-separated text and written back in the same
 * layout. Each table class first calls FillTranslator once on the header line to map column names
 * to field slots, then calls AddParseData for each data line, which parses one row object and
 * stores it in a dictionary keyed by the row's id. A cached list, dataList, is built lazily by
 * Fill and set back to null on every Save, Delete and Clean, so queries rebuild it from the
 * dictionary after a change. Save and Delete check the table's read-only flag first and throw
 * ArgumentException when it is set. The row classes write themselves with FormatData in the same
 * column order that GetColumnNames writes the header.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;


namespace DB
{
	/// <summary>
	/// Table of SkillsData rows keyed by int id; Init marks it writable, so Save and Delete are
	/// allowed.
	/// </summary>
	public class SkillsDataDAO : DAOTable<SkillsData>
	{
		DAO db;
		/// <summary>
		/// Primary store; a later row with an id already present replaces the earlier one, so the
		/// last parsed duplicate wins.
		/// </summary>
		private Dictionary<int, SkillsData> data;
		public SkillsDataDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int, SkillsData>();
			dataList = null;
			Init();
		}

		protected override void Init()
		{
			tableName = "SkillsData";
			isReadOnly = false;
		}

		/// <summary>
		/// The header-to-field mapping lives on the row class, so a throwaway row does the work;
		/// the returned header column count is what the loader passes back as numberOfFields.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator)
		{
			SkillsData o = new SkillsData();
			return o.FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{

			SkillsData o = new SkillsData();
			// Rows that fail to parse, such as lines with fewer columns than the header, are
			// skipped after the row logs a warning.
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			data[o.id] = o;

			// Tracks the highest id loaded so that auto-increment during Save continues after
			// existing rows; loading ids 3 and 7 leaves au at 7.
			if (o.id > au)
			{
				au = o.id;
			}

		}

		/// <summary>
		/// Builds a new list on each call, so callers can reorder or shrink it without touching the
		/// table, though the row objects are shared.
		/// </summary>
		public override List<SkillsData> GetListData()
		{
			return new List<SkillsData>(data.Values);
		}

		public override string GetColumnNamesFormat()
		{
			SkillsData o = new SkillsData();
			return o.GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			// The cache must be dropped too, or Fill would keep returning rows from before the
			// clear.
			dataList = null;
		}

		public override void FinishLoad()
		{
		}

		/// <summary>
		/// Hands the counter to the row, which may assign its own id, and keeps whatever counter
		/// value the row returns.
		/// </summary>
		private void AutoIncrement(SkillsData o)
		{
			au = o.AutoIncrement(au);
		}

		/// <summary>
		/// Upserts by id and invalidates the cache; with autoinc false the row's existing id is
		/// used as is and au is not advanced.
		/// </summary>
		public virtual void Save(SkillsData o, bool autoinc=true)
		{
			if (isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			else {

				if (autoinc)
				{
					AutoIncrement(o);
				}

				data[o.id] = o;
				dataList = null;
			}
		}

		/// <summary>
		/// Returns false when no row has this id; read-only tables throw before the lookup.
		/// </summary>
		public virtual bool Delete(SkillsData o)
		{
			if (isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			else {
				if (data.ContainsKey(o.id))
				{
					data.Remove(o.id);
					dataList = null;
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns null when the id is not present.
		/// </summary>
		public SkillsData GetByID(int _pk)
		{
			SkillsData o = null;
			data.TryGetValue(_pk, out o);
			return o;
		}

		/// <summary>
		/// The returned list is the cache itself, so a caller that changes it changes what later
		/// queries see until the next Save, Delete or Clean.
		/// </summary>
		public List<SkillsData> Fill()
		{
			if (dataList == null)
			{
				dataList = new List<SkillsData>(this.data.Values);
			}
			return dataList;
		}

		/// <summary>
		/// A null predicate returns the ids of every row, in cache order.
		/// </summary>
		public List<int> GetIdsList( System.Predicate<SkillsData> pred)
		{
			List<int> listIDs = new List<int>();
			Fill();

			List<SkillsData> list = null;
			if (pred == null)
			{
				list = dataList;
			}
			else {
				list = dataList.FindAll(pred);
			}

			foreach (SkillsData o in list)
			{
				listIDs.Add(o.id);
			}
			return listIDs;
		}

		/// <summary>
		/// Uses FillData with limit 1: with a comparison it sorts every match and returns the first
		/// after sorting; with isShuffle it returns a random match; null when nothing matches.
		/// </summary>
		public SkillsData GetData(System.Predicate<SkillsData> pred, System.Comparison<SkillsData> comp=null, bool isShuffle = false)
		{
			List<SkillsData> list = FillData(pred,comp,1,isShuffle);
			if (list.Count>0)return list[0];
			return null;
		}

		/// <summary>
		/// Steps run as filter, then shuffle or sort, then truncate. Shuffling wins over the
		/// comparison, which is then ignored. With 5 matches and limit 2, RemoveRange(2, 3) keeps
		/// the first 2; limit -1 or 0 keeps all.
		/// </summary>
		public List<SkillsData> FillData(System.Predicate<SkillsData> pred, System.Comparison<SkillsData> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<SkillsData> list = new List<SkillsData>();
			if (pred != null)
			{
				Fill();

				// When order does not matter and only one row is wanted, Find stops at the first
				// match instead of collecting all of them.
				if (limit == 1 && !isShuffle && comp == null)
				{
					SkillsData o = dataList.Find(pred);
					if (o != null)
					{
						list.Add(o);
					}
				} else
				{
					list.AddRange(dataList.FindAll(pred));
				}
			} else
			{
				list.AddRange(Fill());
			}

			if (isShuffle)
			{
				list.Shuffle();
			}
			else if (comp != null)
			{
				list.Sort(comp);
			}

			if (limit > 0 && limit<list.Count)
			{
				list.RemoveRange(limit, (list.Count-limit));
			}


			return list;
		}

		public delegate void UpdateFunction(SkillsData obj);
		/// <summary>
		/// Runs the callback on the matched rows in place; the rows are the same objects held in
		/// the dictionary, so changes persist without Save. A null callback does nothing.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, System.Predicate<SkillsData> pred)
		{

			Fill();

			List<SkillsData> list = null;
			if (pred == null)
			{
				list = dataList;
			}
			else {
				list = dataList.FindAll(pred);
			}

			if (_updateFunc!=null)foreach (SkillsData obj in list)
			{
				_updateFunc(obj);
			}
		}

		/// <summary>
		/// A null predicate deletes every row. Delete sets dataList to null rather than editing the
		/// list, so the loop keeps walking the list it captured. On a read-only table the first
		/// Delete throws.
		/// </summary>
		public void DeleteData(System.Predicate<SkillsData> pred)
		{
			Fill();

			List<SkillsData> list = null;
			if (pred == null)
			{
				list = dataList;
			}
			else {
				list = dataList.FindAll(pred);
			}

			foreach (SkillsData obj in list)
			{
				Delete(obj);
			}
		}




		/// <summary>
		/// Linear scan that returns the first match in dictionary enumeration order, or null.
		/// </summary>
		public SkillsData GetBySkill_Id(SkillId _skill_id)
		{
			foreach (var pair in data)
			{
				if (pair.Value.skill_id == _skill_id) 
				{
					return pair.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Matches by exact float equality, so a value computed differently from the stored one may
		/// not match.
		/// </summary>
		public SkillsData GetByUnlock_Date(float _unlock_date)
		{
			foreach (var pair in data)
			{
				if (pair.Value.unlock_date == _unlock_date) 
				{
					return pair.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Keeps overwriting res, so it returns the last match in enumeration order, or null.
		/// </summary>
		public SkillsData GetLastBySkill_Id(SkillId _skill_id)
		{
			SkillsData res = null;
			foreach (var pair in data)
			{
				if (pair.Value.skill_id == _skill_id) res = pair.Value;
			}

			return res;
		}

		public SkillsData GetLastByUnlock_Date(float _unlock_date)
		{
			SkillsData res = null;
			foreach (var pair in data)
			{
				if (pair.Value.unlock_date == _unlock_date) res = pair.Value;
			}

			return res;
		}

		/// <summary>
		/// Collects every row whose skill_id matches; empty list when none do.
		/// </summary>
		public List<SkillsData> FillBySkill_Id(SkillId _skill_id)
		{
			List<SkillsData> result = new List<SkillsData>();

			foreach (var pair in data)
			{
				if (pair.Value.skill_id == _skill_id) result.Add(pair.Value);
			}

			return result;
		}

		public List<SkillsData> FillByUnlock_Date(float _unlock_date)
		{
			List<SkillsData> result = new List<SkillsData>();

			foreach (var pair in data)
			{
				if (pair.Value.unlock_date == _unlock_date) result.Add(pair.Value);
			}

			return result;
		}

	}

	/// <summary>
	/// One row per social interaction, keyed by its SocialInteraction enum value.
	/// </summary>
	[System.Serializable()]
	public class SocialInteractions : DAOData
	{


		[UnityEngine.SerializeField] private SocialInteraction _id;
		/// <summary>
		/// The getter returns ten times the stored value: a file value of 3 reads as 30. FormatData
		/// writes the raw _points, so a load and save round trip keeps 3.
		/// </summary>
		[UnityEngine.SerializeField] private int _points;  public int points{get{return 10 * _points;}}
		[UnityEngine.SerializeField] private int _weekly_repetitions; 
		[UnityEngine.SerializeField] private int _daily_repetitions; 
		[UnityEngine.SerializeField] private float _birthday_multiplier; 
		public SocialInteraction id{get{return _id;}}
		public int weekly_repetitions{get{return _weekly_repetitions;}}
		public int daily_repetitions{get{return _daily_repetitions;}}
		public float birthday_multiplier{get{return _birthday_multiplier;}}

		public SocialInteractions()
		{
		}

		/// <summary>
		/// Copies the raw _points rather than the points getter, which would multiply the value by
		/// 10 a second time.
		/// </summary>
		public SocialInteractions(SocialInteractions o)
		{
			_id = o.id;
			_points = o._points;
			_weekly_repetitions = o.weekly_repetitions;
			_daily_repetitions = o.daily_repetitions;
			_birthday_multiplier = o.birthday_multiplier;
		}

		/// <summary>
		/// Needs at least as many tab-separated values as the header had. Field slot i is read from
		/// column traductor[i]; -1 means the column was absent and the field keeps its default.
		/// With header "points\tid", slot 0 (id) reads column 1 and slot 1 (points) reads column 0.
		/// </summary>
		public override bool ParseData (string tsv, int[] traductor, int numberOfFields)
		{

			string[] values = tsv.Split('\t');
			if (values.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data SocialInteractions " + values.Length.ToString() + " " + numberOfFields.ToString() + "</color>");
				return false;
			}
			int i = 0;
						if (traductor[i] >= 0)
			{
				_id = parseenum<SocialInteraction>(values[traductor[i]]);  // NUMEROS 
			}
			i = i + 1;
			if (traductor[i] >= 0)
			{
				_points = parseint(values[traductor[i]]);  // NUMEROS 
			}
			i = i + 1;
			if (traductor[i] >= 0)
			{
				_weekly_repetitions = parseint(values[traductor[i]]);  // NUMEROS 
			}
			i = i + 1;
			if (traductor[i] >= 0)
			{
				_daily_repetitions = parseint(values[traductor[i]]);  // NUMEROS 
			}
			i = i + 1;
			if (traductor[i] >= 0)
			{
				_birthday_multiplier = parsefloat(values[traductor[i]]);  // NUMEROS 
			}
			i = i + 1;
			return true;
		}

		/// <summary>
		/// Returns the counter unchanged, because ids are enum values read from the data, not
		/// generated.
		/// </summary>
		public int AutoIncrement(int au)
		{
			return au;
		}

		/// <summary>
		/// Clears every slot to -1, then fills slots in the order id, points, weekly_repetitions,
		/// daily_repetitions, birthday_multiplier, which must match the slot order in ParseData.
		/// The array needs at least five entries.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator)
		{
			List<string> labels = new List<string>(campos.Trim().Split('\t'));
			for (int i = 0; i < translator.Length; ++i)
			{
				translator[i] = -1;
			}

			int j = 0;

						translator[j] = labels.IndexOf("id");
			j = j + 1;			translator[j] = labels.IndexOf("points");
			j = j + 1;			translator[j] = labels.IndexOf("weekly_repetitions");
			j = j + 1;			translator[j] = labels.IndexOf("daily_repetitions");
			j = j + 1;			translator[j] = labels.IndexOf("birthday_multiplier");
			j = j + 1;
			return labels.Count;
		}

		/// <summary>
		/// Writes fields in the GetColumnNames order with a tab after each one, the last included;
		/// the enum id goes through its ToString.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();

						sb.Append(_id);
			sb.Append("\t");
			sb.Append(_points);
			sb.Append("\t");
			sb.Append(_weekly_repetitions);
			sb.Append("\t");
			sb.Append(_daily_repetitions);
			sb.Append("\t");
			sb.Append(_birthday_multiplier);
			sb.Append("\t");
			return sb.ToString();
		}


		/// <summary>
		/// Header line in the same order and with the same trailing tab as FormatData.
		/// </summary>
		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
						sb.Append("id");
			sb.Append("\t");
			sb.Append("points");
			sb.Append("\t");
			sb.Append("weekly_repetitions");
			sb.Append("\t");
			sb.Append("daily_repetitions");
			sb.Append("\t");
			sb.Append("birthday_multiplier");
			sb.Append("\t");
			return sb.ToString();
		}

	}

	/// <summary>
	/// Table of SocialInteractions keyed by the enum id instead of an int.
	/// </summary>
	public class SocialInteractionsDAO : DAOTable<SocialInteractions>
	{
		DAO db;
		private Dictionary<SocialInteraction, SocialInteractions> data;
		public SocialInteractionsDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<SocialInteraction, SocialInteractions>();
			dataList = null;
			Init();
		}

		protected override void Init()
		{
			tableName = "SocialInteractions";
			// Read-only: Save, Delete and DeleteData throw ArgumentException, while loading
			// through AddParseData is not checked.
			isReadOnly = true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			SocialInteractions o = new SocialInteractions();
			return o.FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{

			SocialInteractions o = new SocialInteractions();
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			// No au tracking here, since enum keys are not counters.
			data[o.id] = o;

		}

		public override List<SocialInteractions> GetListData()
		{
			return new List<SocialInteractions>(data.Values);
		}

		public override string GetColumnNamesFormat()
		{
			SocialInteractions o = new SocialInteractions();
			return o.GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad()
		{
		}

		/// <summary>
		/// Left empty because ids come from the enum.
		/// </summary>
		private void AutoIncrement(SocialInteractions o)
		{
		}

		public virtual void Save(SocialInteractions o, bool autoinc=true)
		{
			if (isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			else {

				if (autoinc)
				{
					AutoIncrement(o);
				}

				data[o.id] = o;
				dataList = null;
			}
		}

		public virtual bool Delete(SocialInteractions o)
		{
			if (isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			else {
				if (data.ContainsKey(o.id))
				{
					data.Remove(o.id);
					dataList = null;
					return true;
				}
				return false;
			}
		}

		public SocialInteractions GetByID(SocialInteraction _pk)
		{
			SocialInteractions o = null;
			data.TryGetValue(_pk, out o);
			return o;
		}

		public List<SocialInteractions> Fill()
		{
			if (dataList == null)
			{
				dataList = new List<SocialInteractions>(this.data.Values);
			}
			return dataList;
		}

		/// <summary>
		/// Returns the enum ids of the matched rows; a null predicate returns all of them.
		/// </summary>
		public List<SocialInteraction> GetIdsList( System.Predicate<SocialInteractions> pred)
		{
			List<SocialInteraction> listIDs = new List<SocialInteraction>();
			Fill();

			List<SocialInteractions> list = null;
			if (pred == null)
			{
				list = dataList;
			}
			else {
				list = dataList.FindAll(pred);
			}

			foreach (SocialInteractions o in list)
			{
				listIDs.Add(o.id);
			}
			return listIDs;
		}

		public SocialInteractions GetData(System.Predicate<SocialInteractions> pred, System.Comparison<SocialInteractions> comp=null, bool isShuffle = false)
		{
			List<SocialInteractions> list = FillData(pred,comp,1,isShuffle);
			if (list.Count>0)return list[0];
			return null;
		}

		/// <summary>
		/// Same filter, shuffle or sort, then truncate sequence as the int-keyed table.
		/// </summary>
		public List<SocialInteractions> FillData(System.Predicate<SocialInteractions> pred, System.Comparison<SocialInteractions> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<SocialInteractions> list = new List<SocialInteractions>();
			if (pred != null)
			{
				Fill();

				if (limit == 1 && !isShuffle && comp == null)
				{
					SocialInteractions o = dataList.Find(pred);
					if (o != null)
					{
						list.Add(o);
					}
				} else
				{
					list.AddRange(dataList.FindAll(pred));
				}
			} else
			{
				list.AddRange(Fill());
			}

			if (isShuffle)
			{
				list.Shuffle();
			}
			else if (comp != null)
			{
				list.Sort(comp);
			}

			if (limit > 0 && limit<list.Count)
			{
				list.RemoveRange(limit, (list.Count-limit));
			}


			return list;
		}

		public delegate void UpdateFunction(SocialInteractions obj);
		/// <summary>
		/// Not guarded by isReadOnly, so the callback can change rows even though Save and Delete
		/// refuse to.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, System.Predicate<SocialInteractions> pred)
		{

			Fill();

			List<SocialInteractions> list = null;
			if (pred == null)
			{
				list = dataList;
			}
			else {
				list = dataList.FindAll(pred);
			}

			if (_updateFunc!=null)foreach (SocialInteractions obj in list)
			{
				_updateFunc(obj);
			}
		}

		public void DeleteData(System.Predicate<SocialInteractions> pred)
		{
			Fill();

			List<SocialInteractions> list = null;
			if (pred == null)
			{
				list = dataList;
			}
			else {
				list = dataList.FindAll(pred);
			}

			foreach (SocialInteractions obj in list)
			{
				Delete(obj);
			}
		}




		/// <summary>
		/// Compares against the scaled points getter, so callers must pass ten times the file
		/// value: a row stored as 3 is found with 30.
		/// </summary>
		public SocialInteractions GetByPoints(int _points)
		{
			foreach (var pair in data)
			{
				if (pair.Value.points == _points) 
				{
					return pair.Value;
				}
			}

			return null;
		}

		public SocialInteractions GetByWeekly_Repetitions(int _weekly_repetitions)
		{
			foreach (var pair in data)
			{
				if (pair.Value.weekly_repetitions == _weekly_repetitions) 
				{
					return pair.Value;
				}
			}

			return null;
		}

		public SocialInteractions GetByDaily_Repetitions(int _daily_repetitions)
		{
			foreach (var pair in data)
			{
				if (pair.Value.daily_repetitions == _daily_repetitions) 
				{
					return pair.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Exact float comparison against the multiplier read from the file.
		/// </summary>
		public SocialInteractions GetByBirthday_Multiplier(float _birthday_multiplier)
		{
			foreach (var pair in data)
			{
				if (pair.Value.birthday_multiplier == _birthday_multiplier) 
				{
					return pair.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the last row in enumeration order whose scaled points match, or null.
		/// </summary>
		public SocialInteractions GetLastByPoints(int _points)
		{
			SocialInteractions res = null;
			foreach (var pair in data)
			{
				if (pair.Value.points == _points) res = pair.Value;
			}

			return res;
		}

		public SocialInteractions GetLastByWeekly_Repetitions(int _weekly_repetitions)
		{
			SocialInteractions res = null;
			foreach (var pair in data)
			{
				if (pair.Value.weekly_repetitions == _weekly_repetitions) res = pair.Value;
			}

			return res;
		}

		public SocialInteractions GetLastByDaily_Repetitions(int _daily_repetitions)
		{
			SocialInteractions res = null;
			foreach (var pair in data)
			{
				if (pair.Value.daily_repetitions == _daily_repetitions) res = pair.Value;
			}

			return res;
		}

		public SocialInteractions GetLastByBirthday_Multiplier(float _birthday_multiplier)
		{
			SocialInteractions res = null;
			foreach (var pair in data)
			{
				if (pair.Value.birthday_multiplier == _birthday_multiplier) res = pair.Value;
			}

			return res;
		}

		/// <summary>
		/// Also compares scaled points, so the file value times ten is expected.
		/// </summary>
		public List<SocialInteractions> FillByPoints(int _points)
		{
			List<SocialInteractions> result = new List<SocialInteractions>();

			foreach (var pair in data)
			{
				if (pair.Value.points == _points) result.Add(pair.Value);
			}

			return result;
		}

		public List<SocialInteractions> FillByWeekly_Repetitions(int _weekly_repetitions)
		{
			List<SocialInteractions> result = new List<SocialInteractions>();

			foreach (var pair in data)
			{
				if (pair.Value.weekly_repetitions == _weekly_repetitions) result.Add(pair.Value);
			}

			return result;
		}

		public List<SocialInteractions> FillByDaily_Repetitions(int _daily_repetitions)
		{
			List<SocialInteractions> result = new List<SocialInteractions>();

			foreach (var pair in data)
			{
				if (pair.Value.daily_repetitions == _daily_repetitions) result.Add(pair.Value);
			}

			return result;
		}

		public List<SocialInteractions> FillByBirthday_Multiplier(float _birthday_multiplier)
		{
			List<SocialInteractions> result = new List<SocialInteractions>();

			foreach (var pair in data)
			{
				if (pair.Value.birthday_multiplier == _birthday_multiplier) result.Add(pair.Value);
			}

			return result;
		}

	}

	/// <summary>
	/// Row describing one relation level: its type, display name, a points range from min to max,
	/// and two extra attributes read from text.
	/// </summary>
	[System.Serializable()]
	public class SocialRelationLevels : DAOData
	{


		[UnityEngine.SerializeField] private int _id; 
		[UnityEngine.SerializeField] private SocialRelationLevel _relation_type; 
		[UnityEngine.SerializeField] private string _name; 
		[UnityEngine.SerializeField] private int _relation_points_min; 
		[UnityEngine.SerializeField] private int _relation_points_max; 
		[UnityEngine.SerializeField] private bool _require_special_action; 
		[UnityEngine.SerializeField] private string _forced_popularity_curve; 
		public int id{get{return _id;}}
		public SocialRelationLevel relation_type{get{return _relation_type;}}
		public string name{get{return _name;}}
		public int relation_points_min{get{return _relation_points_min;}}
		public int relation_points_max{get{return _relation_points_max;}}
		public bool require_special_action{get{return _require_special_action;}}
		public string forced_popularity_curve{get{return _forced_popularity_curve;}}

		public SocialRelationLevels()
		{
		}

		public SocialRelationLevels(SocialRelationLevels o)
		{
			_id = o.id;
			_relation_type = o.relation_type;
			_name = o.name;
			_relation_points_min = o.relation_points_min;
			_relation_points_max = o.relation_points_max;
			_require_special_action = o.require_special_action;
			_forced_popularity_curve = o.forced_popularity_curve;
		}

		/// <summary>
		/// Same column mapping as the other rows; name and forced_popularity_curve are read as
		/// text, and require_special_action as a bool.
		/// </summary>
		public override bool ParseData (string tsv, int[] traductor, int numberOfFields)
		{

			string[] values = tsv.Split('\t');
			if (values.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data SocialRelationLevels " + values.Length.ToString() + " " + numberOfFields.ToString() + "</color>");
				return false;
			}
			int i = 0;
						if (traductor[i] >= 0)
			{
				_id = parseint(values[traductor[i]]);  // NUMEROS 
			}
			i = i + 1;
			if (traductor[i] >= 0)
			{
				_relation_type = parseenum<SocialRelationLevel>(values[traductor[i]]);  // NUMEROS 
			}
			i = i + 1;
			if (traductor[i] >= 0)
			{
				_name = parsestring(values[traductor[i]]); // TEXTO 
			}
			i = i + 1;
			if (traductor[i] >= 0)
			{
				_relation_points_min = parseint(values[traductor[i]]);  // NUMEROS 
			}
			i = i + 1;
			if (traductor[i] >= 0)
			{
				_relation_points_max = parseint(values[traductor[i]]);  // NUMEROS 
			}
			i = i + 1;
			if (traductor[i] >= 0)
			{
				_require_special_action = parsebool(values[traductor[i]]);  // BOOL 
			}
			i = i + 1;
			if (traductor[i] >= 0)
			{
				_forced_popularity_curve = parsestring(values[traductor[i]]); // TEXTO 
			}
			i = i + 1;
			return true;
		}

		/// <summary>
		/// An id of 0 means unassigned: with au 5 the row gets id 6 and 6 is returned. An id of 9
		/// returns 10, and an id of 3 leaves the counter at 5.
		/// </summary>
		public int AutoIncrement(int au)
		{
			if (_id == 0)
			{
				au += 1;
				_id = au;
			}
			else if(_id>=au)
			{
				au = _id + 1;
			}
			return au;
		}

		/// <summary>
		/// Seven slots in the order id, relation_type, name, relation_points_min,
		/// relation_points_max, require_special_action, forced_popularity_curve, matching
		/// ParseData.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator)
		{
			List<string> labels = new List<string>(campos.Trim().Split('\t'));
			for (int i = 0; i < translator.Length; ++i)
			{
				translator[i] = -1;
			}

			int j = 0;

						translator[j] = labels.IndexOf("id");
			j = j + 1;			translator[j] = labels.IndexOf("relation_type");
			j = j + 1;			translator[j] = labels.IndexOf("name");
			j = j + 1;			translator[j] = labels.IndexOf("relation_points_min");
			j = j + 1;			translator[j] = labels.IndexOf("relation_points_max");
			j = j + 1;			translator[j] = labels.IndexOf("require_special_action");
			j = j + 1;			translator[j] = labels.IndexOf("forced_popularity_curve");
			j = j + 1;
			return labels.Count;
		}

		/// <summary>
		/// Newlines in the text fields are written as a literal backslash-n, so each row stays on
		/// one line of the tab file. A null text field writes an empty column, and the bool is
		/// written through its ToString.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();

						sb.Append(_id);
			sb.Append("\t");
			sb.Append(_relation_type);
			sb.Append("\t");
			if (_name != null)
			{
				sb.Append(_name.Replace("\n", "\\n"));
			}
			sb.Append("\t");
			sb.Append(_relation_points_min);
			sb.Append("\t");
			sb.Append(_relation_points_max);
			sb.Append("\t");
			sb.Append(_require_special_action);
			sb.Append("\t");
			if (_forced_popularity_curve != null)
			{
				sb.Append(_forced_popularity_curve.Replace("\n", "\\n"));
			}
			sb.Append("\t");
			return sb.ToString();
		}


		/// <summary>
		/// Header in the same column order as FormatData, each name followed by a tab.
		/// </summary>
		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
						sb.Append("id");
			sb.Append("\t");
			sb.Append("relation_type");
			sb.Append("\t");
			sb.Append("name");
			sb.Append("\t");
			sb.Append("relation_points_min");
			sb.Append("\t");
			sb.Append("relation_points_max");
			sb.Append("\t");
			sb.Append("require_special_action");
			sb.Append("\t");
			sb.Append("forced_popularity_curve");
			sb.Append("\t");
			return sb.ToString();
		}

	}

}
