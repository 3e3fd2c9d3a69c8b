/*
 * Holds rows of a table of reaction effects and turns them into live effect objects. The header
 * line goes to FillTranslator, which maps each field to a column index. Each data line then goes
 * to AddParseData, which parses it with that map and stores the row by id. Queries read either the
 * dictionary or a list of its values that Fill caches and that any change discards. GetEffect
 * builds a ReactionEffect for a row by reflection on its class_instance text, passing description
 * and modifier to its constructor, and keeps one instance per id.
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
	/// <summary>
	/// One row with four columns; the properties have getters only, so after loading, values change
	/// only through ParseData or the copy constructor.
	/// </summary>
	[Serializable]
	public class ReactionEffects : DAOData
	{
				[SerializeField]
			private int _id;
				[SerializeField]
			private string _class_instance;
				[SerializeField]
			private string _description;
				[SerializeField]
			private int _modifier;
				public int id     {
			get {
				return _id;
			}
		}
				public string class_instance     {
			get {
				return _class_instance;
			}
		}
				public string description     {
			get {
				return _description;
			}
		}
				public int modifier     {
			get {
				return _modifier;
			}
		}
		public ReactionEffects()
		{
		}

		public ReactionEffects(ReactionEffects o)
		{
				_id = o.id;
				_class_instance = o.class_instance;
				_description = o.description;
				_modifier = o.modifier;
		}
			
		/// <summary>
		/// Fields are filled in the fixed order id, class_instance, description, modifier;
		/// traductor[n] holds the column index for field n, or -1 when the header lacked it, in
		/// which case the field keeps its default. A line with fewer tab-separated parts than
		/// numberOfFields is logged and rejected without touching the row.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
		{
			string[] sa = tsv.Split('\t');
			if (sa.Length < numberOfFields) {
				Debug.Log("<color=yellow>"+"Wrong parse data ReactionEffects " + sa.Length + " " + numberOfFields + "</color>");
				return false;
			}
			int i = 0;
			if (traductor[i] >= 0) { 
				_id = parseint(sa[traductor[i]]);
			}
			++i;
			if (traductor[i] >= 0) { 
				_class_instance = parsestring(sa[traductor[i]]);
			}
			++i;
			if (traductor[i] >= 0) { 
				_description = parsestring(sa[traductor[i]]);
			}
			++i;
			if (traductor[i] >= 0) { 
				_modifier = parseint(sa[traductor[i]]);
			}
			++i;
			return true;
		}
				/// <summary>
				/// Gives an id of 0 the next number and otherwise moves the counter past the row's
				/// own id. For example, with au = 5, id 0 becomes 6 and 6 is returned; with id 9,
				/// the id is kept and 10 is returned.
				/// </summary>
				public int AutoIncrement(int au)
		{
			if (_id == 0) _id = ++au;
			else
			if (_id >= au)
				au = _id + 1;
			return au;
		}

		/// <summary>
		/// Resets every slot to -1, then looks up each field name in the header. For a header
		/// "description\tid", slot 0 (id) gets 1, slot 2 (description) gets 0, and slots 1 and 3
		/// stay -1. Returns the number of header columns.
		/// </summary>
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
			translator[i] = name.IndexOf("class_instance");
			++i;
			translator[i] = name.IndexOf("description");
			++i;
			translator[i] = name.IndexOf("modifier");
			++i;
			
			return name.Count;
		}

		/// <summary>
		/// Writes the columns in the order GetColumnNames lists them, each followed by a tab,
		/// including the last. Newlines in text become the two characters \n so that a row stays on
		/// one line, and a null string is written as empty.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);
			sb.Append('\t');
			if (_class_instance != null) sb.Append(_class_instance.Replace("\n", "\\n"));
			sb.Append('\t');
			if (_description != null) sb.Append(_description.Replace("\n", "\\n"));
			sb.Append('\t');
			sb.Append(_modifier);
			sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id");
			sb.Append('\t');
			sb.Append("class_instance");
			sb.Append('\t');
			sb.Append("description");
			sb.Append('\t');
			sb.Append("modifier");
			sb.Append('\t');
			return sb.ToString();
		}
	}
	
	/// <summary>
	/// Keeps rows by id in data; dataList is a cached list of the same rows that is set to null
	/// whenever the rows change.
	/// </summary>
	public class ReactionEffectsDAO : DAOTable<ReactionEffects>
	{
		public delegate void UpdateFunction(ReactionEffects obj);
		private DAO db;
		private Dictionary<int, ReactionEffects> data;
		
		/// <summary>
		/// ReactionEffect instances already built by GetEffect, keyed by row id.
		/// </summary>
		private Dictionary<int, ReactionEffect> effects = new Dictionary<int, ReactionEffect>();

		public ReactionEffectsDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int, ReactionEffects>();
			dataList = null;
			Init();
		}

		override protected void Init()
		{
			tableName = "ReactionEffects";
			// Because the table is marked read-only here, Save and Delete throw, and so do
			// DeleteData and UpdateData callers that go through them.
			isReadOnly = true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			ReactionEffects tp = new ReactionEffects();
			return tp.FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			ReactionEffects o = new ReactionEffects();
			if (!o.ParseData(lineData, translator, numberOfFields))
				return;
			// A later line with the same id replaces the earlier one. au follows the highest id
			// loaded so far.
			data[o.id] = o;
			if (o.id > au)
				au = o.id;
		}

		public override List<ReactionEffects> GetListData()
		{
			return data.Values.ToList();
		}


		public override string GetColumnNamesFormat()
		{
			ReactionEffects tc = new ReactionEffects();
			return tc.GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		override public void FinishLoad()
		{
		}

		private void AutoIncrement(ReactionEffects o)
		{
			au = o.AutoIncrement(au);
		}

		/// <summary>
		/// Ids are assigned before the row is stored, so a row with id 0 is stored under its new id
		/// and not under 0.
		/// </summary>
		virtual public void Save(ReactionEffects o, bool autoinc = true)
		{
			if (isReadOnly)
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if (autoinc)
				AutoIncrement(o);
			data[o.id] = o;
			dataList = null;
		}

		virtual public bool Delete(ReactionEffects o)
		{
			if (isReadOnly)
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if (data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		public ReactionEffects GetByID(int _pk)
		{
			ReactionEffects o = null;
			data.TryGetValue(_pk, out o);
			return o;
		}

		/// <summary>
		/// Builds the list only when it was discarded, so callers share one list until the next
		/// change.
		/// </summary>
		public List<ReactionEffects> Fill()
		{
			if (dataList == null)
				dataList = data.Values.ToList();
			return dataList;
		}

		public List<int> GetIdsList(Predicate<ReactionEffects> pred)
		{
			List<int> ld = new List<int>();
			Fill();
			List<ReactionEffects> lo = null;
			if (pred == null)
			{
				lo = dataList;
			}
			else
			{
				lo = dataList.FindAll(pred);
			}
			foreach (ReactionEffects o in lo)
				ld.Add(o.id);
			return ld;
		}

		public ReactionEffects GetData(Predicate<ReactionEffects> pred, Comparison<ReactionEffects> comp = null, bool isShuffle = false)
		{
			List<ReactionEffects> ld = FillData(pred, comp, 1, isShuffle);
			if (ld.Count > 0)
				return ld[0];
			return null;
		}

		/// <summary>
		/// A null predicate takes every row. With a predicate, limit 1, no shuffle and no
		/// comparison, Find stops at the first match instead of collecting all of them. Shuffling
		/// takes the place of sorting, so comp is ignored when isShuffle is true. A limit of 0 or
		/// less keeps every result.
		/// </summary>
		public List<ReactionEffects> FillData(Predicate<ReactionEffects> pred, Comparison<ReactionEffects> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<ReactionEffects> ld = new List<ReactionEffects>();
			if (pred != null)
			{
				Fill();
				if (limit == 1 && !isShuffle && comp == null)
				{
					ReactionEffects tpdaux = dataList.Find(pred);
					if (tpdaux != null)
						ld.Add(tpdaux);
				}
				else
					ld.AddRange(dataList.FindAll(pred));
			}
			else
			{
				ld.AddRange(Fill());
			}
			if (isShuffle)
			{
				ld.Shuffle();
			}
			else
			if (comp != null)
				ld.Sort(comp);
			if (limit > 0 && limit < ld.Count)
				ld.RemoveRange(limit, ld.Count - limit);
			return ld;
		}
		
				/// <summary>
				/// The update function receives the stored objects themselves, so its changes apply
				/// to the table directly.
				/// </summary>
				public void UpdateData(UpdateFunction _updateFunc, Predicate<ReactionEffects> pred)
				{
					Fill();
					List<ReactionEffects> ld = null;
					if (pred == null)
					{
						ld = dataList;
					}
					else
					{
						ld = dataList.FindAll(pred);
					}
				
					if (_updateFunc != null)
					{
						foreach (ReactionEffects o in ld)
						{
							_updateFunc(o);
						}
					}
				}
				
				/// <summary>
				/// The list being looped over is separate from the dictionary that Delete removes
				/// from, so removals do not disturb the loop.
				/// </summary>
				public void DeleteData(Predicate<ReactionEffects> pred)
				{
					Fill();
					List<ReactionEffects> ld = null;
					if (pred == null)
					{
						ld = dataList;
					}
					else
					{
						ld = dataList.FindAll(pred);
					}

					foreach (ReactionEffects o in ld)
					{
						Delete(o);
					}
				}
				/// <summary>
				/// Returns the first match in the dictionary's enumeration order; GetLast versions
				/// return the final match and FillBy versions return all matches.
				/// </summary>
				public ReactionEffects GetByClass_Instance(string _class_instance)
				{
					foreach (KeyValuePair<int, ReactionEffects> o in data)
					{
						if (o.Value.class_instance == _class_instance)
						{
							return o.Value;
						}
					}
				
					return null;
				}
				public ReactionEffects GetByDescription(string _description)
				{
					foreach (KeyValuePair<int, ReactionEffects> o in data)
					{
						if (o.Value.description == _description)
						{
							return o.Value;
						}
					}
				
					return null;
				}
				public ReactionEffects GetByModifier(int _modifier)
				{
					foreach (KeyValuePair<int, ReactionEffects> o in data)
					{
						if (o.Value.modifier == _modifier)
						{
							return o.Value;
						}
					}
				
					return null;
				}
				public ReactionEffects GetLastByClass_Instance(string _class_instance)
				{
					ReactionEffects ld = null;
					foreach (KeyValuePair<int, ReactionEffects> o in data)
					{
						if(o.Value.class_instance == _class_instance)
						{
							ld = o.Value;
						}
					}
					return ld;
				}
				public ReactionEffects GetLastByDescription(string _description)
				{
					ReactionEffects ld = null;
					foreach (KeyValuePair<int, ReactionEffects> o in data)
					{
						if(o.Value.description == _description)
						{
							ld = o.Value;
						}
					}
					return ld;
				}
				public ReactionEffects GetLastByModifier(int _modifier)
				{
					ReactionEffects ld = null;
					foreach (KeyValuePair<int, ReactionEffects> o in data)
					{
						if(o.Value.modifier == _modifier)
						{
							ld = o.Value;
						}
					}
					return ld;
				}
				public List<ReactionEffects> FillByClass_Instance(string _class_instance)
				{
					List<ReactionEffects> lo = new List<ReactionEffects>();
					foreach (KeyValuePair<int, ReactionEffects> o in data)
					{
						if(o.Value.class_instance == _class_instance)
						{
							lo.Add(o.Value);
						}
					}
					return lo;
				}
				public List<ReactionEffects> FillByDescription(string _description)
				{
					List<ReactionEffects> lo = new List<ReactionEffects>();
					foreach (KeyValuePair<int, ReactionEffects> o in data)
					{
						if(o.Value.description == _description)
						{
							lo.Add(o.Value);
						}
					}
					return lo;
				}
				public List<ReactionEffects> FillByModifier(int _modifier)
				{
					List<ReactionEffects> lo = new List<ReactionEffects>();
					foreach (KeyValuePair<int, ReactionEffects> o in data)
					{
						if(o.Value.modifier == _modifier)
						{
							lo.Add(o.Value);
						}
					}
					return lo;
				}

		/// <summary>
		/// Type.GetType resolves the name using standard .NET rules, so a type outside the calling
		/// assembly or core library needs an assembly-qualified name. The type needs a constructor
		/// taking (string, int). When the row, type or cast fails, null is returned and nothing is
		/// cached, so the next call tries again.
		/// </summary>
		public ReactionEffect GetEffect(int id) {
			ReactionEffect re;
			if (effects.TryGetValue(id, out re)) {
				return re;
			}
			ReactionEffects rd = GetByID(id);
			if (rd != null) {
				Type type = Type.GetType(rd.class_instance);
				if (type != null) {
					re = Activator.CreateInstance(type, rd.description, rd.modifier) as ReactionEffect;
					if (re != null) {
						effects.Add(id, re);
						return re;
					}
				}
			}
			return null;
		}
	}
}
