/*
 * Holds each video effect's id, effect, render cost and purchase cost, and keeps all rows in a
 * table keyed by id that is marked read-only when it is built. Loading runs header first:
 * FillTranslator maps each of the four fields to its column in the tab-separated header, then
 * AddParseData parses each line through that map, stores the row and raises the au counter to the
 * highest id seen. FormatData and GetColumnNames write the same four fields in the same order, so
 * a saved header matches its rows. Queries share a cached list that Fill rebuilds lazily, and
 * every change to the dictionary clears it.
 */
using System.Collections.Generic;
using System;
using System.Text;
using DB;
using UnityEngine;

namespace DB
{
	/// <summary>
	/// One balance row; its values have only getters, so they are set by ParseData, AutoIncrement
	/// or the copy constructor.
	/// </summary>
	[System.Serializable]
	public class VideoEffectBalance : DAOData
	{
		[SerializeField]
		private int _id;

		[SerializeField]
		private VideoEffect _effect;

		[SerializeField]
		private int _render_cost;

		[SerializeField]
		private int _purchase_cost;

		public int id { get{ return _id;} }

		public VideoEffect effect { get{ return _effect;} }

		public int render_cost { get{ return _render_cost;} }

		public int purchase_cost { get{ return _purchase_cost;} }

		public VideoEffectBalance(){}
		/// <summary>
		/// Copies all four values from o; o must not be null.
		/// </summary>
		public VideoEffectBalance(VideoEffectBalance o)
		{
			_id = o.id;
			_effect = o.effect;
			_render_cost = o.render_cost;
			_purchase_cost = o.purchase_cost;
		}

		/// <summary>
		/// Parses one tab-separated line through the map from FillTranslator: traductor[k] is the
		/// column holding field k (id, effect, render_cost, purchase_cost in that order), or -1
		/// when the header lacks it, and then the field keeps its current value. A line with fewer
		/// parts than numberOfFields is logged and rejected with false, and no field is touched.
		/// </summary>
		public override bool ParseData (string tsv, int[] traductor, int numberOfFields)
		{
			string[] campos = tsv.Split('\t');
			if (campos.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data VideoEffectBalance " + campos.Length + " " + numberOfFields + "</color>");
				return false;
			}
			int field_current = 0;
			if (traductor[field_current] >= 0)
				_id = parseint(campos[traductor[field_current]]);
			field_current++;
			if (traductor[field_current] >= 0)
				_effect = parseenum<VideoEffect>(campos[traductor[field_current]]);
			field_current++;
			if (traductor[field_current] >= 0)
				_render_cost = parseint(campos[traductor[field_current]]);
			field_current++;
			if (traductor[field_current] >= 0)
				_purchase_cost = parseint(campos[traductor[field_current]]);
			field_current++;
			return true;
		}

		/// <summary>
		/// Gives a new row an id from the running counter au, or moves au past an existing id, and
		/// returns the new counter. With au 5: id 0 becomes 6 and 6 is returned; id 7 stays and 8
		/// is returned; id 3 stays and 5 is returned unchanged.
		/// </summary>
		public int AutoIncrement(int au)
		{
			if (_id == 0)
				_id = ++au;
			else if (_id >= au)
				au = _id + 1;
			return au;
		}

		/// <summary>
		/// Builds the field-to-column map from the header line; translator needs at least four
		/// slots. Every slot is reset to -1 first, so unused slots and missing names both read as
		/// absent. For header "effect\tid\tpurchase_cost" the map starts [1, 0, -1, 2] and 3, the
		/// header's column count, is returned.
		/// </summary>
		public override int FillTranslator (string campos, int[] translator)
		{
			List<string> lista = new List<string>(campos.Trim().Split('\t'));
			for (int i = 0; i < translator.Length; i++)
				translator[i] = -1;
			int field_current = 0;
			translator[field_current] = lista.IndexOf("id");
			field_current++;
			translator[field_current] = lista.IndexOf("effect");
			field_current++;
			translator[field_current] = lista.IndexOf("render_cost");
			field_current++;
			translator[field_current] = lista.IndexOf("purchase_cost");
			field_current++;
			return lista.Count;
		}

		/// <summary>
		/// Writes the four fields in GetColumnNames order, each followed by a tab, the last one
		/// included; the effect is written as its ToString text.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);sb.Append('\t');
			sb.Append(_effect);sb.Append('\t');
			sb.Append(_render_cost);sb.Append('\t');
			sb.Append(_purchase_cost);sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id");sb.Append('\t');
			sb.Append("effect");sb.Append('\t');
			sb.Append("render_cost");sb.Append('\t');
			sb.Append("purchase_cost");sb.Append('\t');
			return sb.ToString();
		}

	}

	/// <summary>
	/// Table of balance rows keyed by id. The dictionary holds the rows; dataList, once Fill builds
	/// it, is a cached list of the dictionary's values and is set to null whenever the dictionary
	/// changes.
	/// </summary>
	public class VideoEffectBalanceDAO : DAOTable<VideoEffectBalance>
	{
		private DAO db;
		private Dictionary<int, VideoEffectBalance> data;

		/// <summary>
		/// Init must run here so the table name and read-only flag are set before any load or save.
		/// </summary>
		public VideoEffectBalanceDAO(DAO _db)
		{
			db = _db;
			this.data = new Dictionary<int, VideoEffectBalance>();
			this.dataList = null;
			this.Init();
		}

		protected override void Init()
		{
			this.tableName = "VideoEffectBalance";
			this.isReadOnly = true;
		}

		public override int FillTranslator (string campos, int[] translator)
		{
			VideoEffectBalance o = new VideoEffectBalance();
			return o.FillTranslator(campos, translator);
		}

		/// <summary>
		/// Stores the parsed row under its id, replacing any earlier row with the same id, and
		/// raises au to the largest id loaded so later auto-incremented saves continue past it.
		/// </summary>
		public override void AddParseData (string lineData, int[] translator, int numberOfFields)
		{
			VideoEffectBalance o = new VideoEffectBalance();
			if (!o.ParseData(lineData, translator, numberOfFields))
				return;
			data[o.id] = o;
			if (o.id > au)
				au = o.id;
		}

		/// <summary>
		/// Returns a new list on every call, so callers may change it without touching the table.
		/// </summary>
		public override List<VideoEffectBalance> GetListData()
		{
			return new List<VideoEffectBalance>(data.Values);
		}

		public override string GetColumnNamesFormat()
		{
			VideoEffectBalance o = new VideoEffectBalance();
			return o.GetColumnNames();
		}

		public override void Clean()
		{
			this.data.Clear();
			this.dataList = null;
		}

		public override void FinishLoad()
		{
		}

		private void AutoIncrement(VideoEffectBalance o)
		{
			this.au = o.AutoIncrement(this.au);
		}

		/// <summary>
		/// Throws ArgumentException while isReadOnly is set, as Init sets it for this table.
		/// Otherwise, with autoinc, an id of 0 is replaced by the next counter value before the row
		/// is stored, and the cache is dropped so the next Fill sees the change.
		/// </summary>
		public virtual void Save(VideoEffectBalance o, bool autoinc = true)
		{
			if (this.isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if (autoinc)
				this.AutoIncrement(o);
			this.data[o.id] = o;
			this.dataList = null;
		}

		/// <summary>
		/// Removes by id only and returns false when no row has o's id; throws like Save on a
		/// read-only table.
		/// </summary>
		public virtual bool Delete(VideoEffectBalance o)
		{
			if (this.isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if (this.data.ContainsKey(o.id))
			{
				this.data.Remove(o.id);
				this.dataList = null;
				return true;
			}
			return false;
		}

		public VideoEffectBalance GetByID(int _pk)
		{
			VideoEffectBalance o = null;
			this.data.TryGetValue(_pk, out o);
			return o;
		}

		/// <summary>
		/// Returns the cached list itself, not a copy, building it from the dictionary on the first
		/// call after any change.
		/// </summary>
		public List<VideoEffectBalance> Fill()
		{
			if (this.dataList == null)
				this.dataList = new List<VideoEffectBalance>(this.data.Values);
			return this.dataList;
		}

		public List<int> GetIdsList(Predicate<VideoEffectBalance> pred)
		{
			List<int> lista = new List<int>();
			this.Fill();
			List<VideoEffectBalance> matches = (pred == null) ? this.dataList : this.dataList.FindAll(pred);
			foreach (VideoEffectBalance o in matches)
			{
				lista.Add(o.id);
			}
			return lista;
		}

		/// <summary>
		/// Returns the first row that FillData yields with a limit of 1, or null when nothing
		/// matches.
		/// </summary>
		public VideoEffectBalance GetData(Predicate<VideoEffectBalance> pred,
			Comparison<VideoEffectBalance> comp = null, bool isShuffle = false)
		{
			List<VideoEffectBalance> lista = this.FillData(pred, comp, 1, isShuffle);
			if (lista.Count > 0)
				return lista[0];
			return null;
		}

		/// <summary>
		/// Collects rows into a new list, all of them when pred is null. When isShuffle is set,
		/// comp is ignored.
		/// </summary>
		public List<VideoEffectBalance> FillData(Predicate<VideoEffectBalance> pred, 
			Comparison<VideoEffectBalance> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<VideoEffectBalance> lista = new List<VideoEffectBalance>();
			if (pred != null)
			{
				this.Fill();
				// Only when one plain match is wanted does Find stop at the first hit instead of
				// scanning the whole list.
				if (limit == 1 && !isShuffle && comp == null)
				{
					VideoEffectBalance o = this.dataList.Find(pred);
					if (o != null)
						lista.Add(o);
				}
				else
					lista.AddRange(this.dataList.FindAll(pred));
			}
			else
				lista.AddRange(this.Fill());
			if (isShuffle)
				lista.Shuffle();
			else if (comp != null)
				lista.Sort(comp);
			// A limit of 0 or below means no limit; a limit of 1 with comp or shuffle keeps the
			// first item after ordering. With limit 3 and 5 matches, items 3 and 4 are removed.
			if (limit > 0 && limit < lista.Count)
				lista.RemoveRange(limit, lista.Count - limit);
			return lista;
		}

		/// <summary>
		/// Runs the callback on the stored objects themselves, so its changes reach the table
		/// without a save; nothing runs when _updateFunc is null.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<VideoEffectBalance> pred)
		{
			this.Fill();
			List<VideoEffectBalance> lista = (pred == null) ? this.dataList : this.dataList.FindAll(pred);
			if (_updateFunc != null)
			{
				foreach (VideoEffectBalance o in lista)
				{
					_updateFunc(o);
				}
			}
		}

		/// <summary>
		/// Delete sets the cached field to null but leaves the list being walked unchanged, so the
		/// loop covers every target; a null pred targets every row.
		/// </summary>
		public void DeleteData(Predicate<VideoEffectBalance> pred)
		{
			this.Fill();
			List<VideoEffectBalance> lista = (pred == null) ? this.dataList : this.dataList.FindAll(pred);
			foreach (VideoEffectBalance o in lista)
			{
				this.Delete(o);
			}
		}

		/// <summary>
		/// Returns the first row with this effect in the dictionary's enumeration order, which is
		/// not an id order, or null.
		/// </summary>
		public VideoEffectBalance GetByEffect(VideoEffect _effect)
		{
			foreach (KeyValuePair<int, VideoEffectBalance> kv in this.data)
			{
				if (kv.Value.effect == _effect)
					return kv.Value;
			}
			return null;
		}

		public VideoEffectBalance GetByRender_Cost(int _render_cost)
		{
			foreach (KeyValuePair<int, VideoEffectBalance> kv in this.data)
			{
				if (kv.Value.render_cost == _render_cost)
					return kv.Value;
			}
			return null;
		}

		public VideoEffectBalance GetByPurchase_Cost(int _purchase_cost)
		{
			foreach (KeyValuePair<int, VideoEffectBalance> kv in this.data)
			{
				if (kv.Value.purchase_cost == _purchase_cost)
					return kv.Value;
			}
			return null;
		}

		/// <summary>
		/// Scans every row and keeps the last match in enumeration order, or null.
		/// </summary>
		public VideoEffectBalance GetLastByEffect(VideoEffect _effect)
		{
			VideoEffectBalance encontrado = null;
			foreach (KeyValuePair<int, VideoEffectBalance> kv in this.data)
			{
				if (kv.Value.effect == _effect)
					encontrado = kv.Value;
			}
			return encontrado;
		}

		public VideoEffectBalance GetLastByRender_Cost(int _render_cost)
		{
			VideoEffectBalance encontrado = null;
			foreach (KeyValuePair<int, VideoEffectBalance> kv in this.data)
			{
				if (kv.Value.render_cost == _render_cost)
					encontrado = kv.Value;
			}
			return encontrado;
		}

		public VideoEffectBalance GetLastByPurchase_Cost(int _purchase_cost)
		{
			VideoEffectBalance encontrado = null;
			foreach (KeyValuePair<int, VideoEffectBalance> kv in this.data)
			{
				if (kv.Value.purchase_cost == _purchase_cost)
					encontrado = kv.Value;
			}
			return encontrado;
		}

		/// <summary>
		/// Returns a new list of all rows with this effect; it is empty when there are none.
		/// </summary>
		public List<VideoEffectBalance> FillByEffect(VideoEffect _effect)
		{
			List<VideoEffectBalance> lista = new List<VideoEffectBalance>();
			foreach (KeyValuePair<int, VideoEffectBalance> kv in this.data)
			{
				if (kv.Value.effect == _effect)
					lista.Add(kv.Value);
			}
			return lista;
		}

		public List<VideoEffectBalance> FillByRender_Cost(int _render_cost)
		{
			List<VideoEffectBalance> lista = new List<VideoEffectBalance>();
			foreach (KeyValuePair<int, VideoEffectBalance> kv in this.data)
			{
				if (kv.Value.render_cost == _render_cost)
					lista.Add(kv.Value);
			}
			return lista;
		}

		public List<VideoEffectBalance> FillByPurchase_Cost(int _purchase_cost)
		{
			List<VideoEffectBalance> lista = new List<VideoEffectBalance>();
			foreach (KeyValuePair<int, VideoEffectBalance> kv in this.data)
			{
				if (kv.Value.purchase_cost == _purchase_cost)
					lista.Add(kv.Value);
			}
			return lista;
		}


		/// <summary>
		/// Callback type that UpdateData applies to each selected row.
		/// </summary>
		public delegate void UpdateFunction(VideoEffectBalance obj);
	}
}
