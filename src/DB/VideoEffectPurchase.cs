/*
 * Records which video effects have been bought: each row pairs an id with an effect, and the
 * table, keyed by id, is writable. Loading goes header first through FillTranslator, then one
 * AddParseData per line, which keeps au at the highest id loaded. Save takes the next id from au
 * for rows whose id is 0 and stores them, and each change drops the cached list that Fill and the
 * query methods share.
 */
using System.Collections.Generic;
using System;
using System.Text;
using DB;
using UnityEngine;

namespace DB
{
	[System.Serializable]
	public class VideoEffectPurchase : DAOData
	{
		[SerializeField]
		private int _id;

		[SerializeField]
		private VideoEffect _effect;

		/// <summary>
		/// The id can be set only while it is 0, and once it holds a non-zero value any set throws
		/// ArgumentException. Setting 4 and then 4 again still throws, because the check looks at
		/// the stored value, not at the new one.
		/// </summary>
		public int id
		{
			get
			{
				return _id;
			}
			set
			{
				if (_id == 0)
					_id = value;
				else
					throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
			}
		}

		public VideoEffect effect
		{
			get
			{
				return _effect;
			}
			set
			{
				_effect = value;
			}
		}

		public VideoEffectPurchase(){}
		public VideoEffectPurchase(VideoEffectPurchase o)
		{
			_id = o.id;
			_effect = o.effect;
		}

		/// <summary>
		/// Two fields, id then effect; a -1 slot in traductor leaves that field as it was, and a
		/// line shorter than numberOfFields is logged and gives false.
		/// </summary>
		public override bool ParseData (string tsv, int[] traductor, int numberOfFields)
		{
			string[] campos = tsv.Split('\t');
			if (campos.Length < numberOfFields)
			{
				Debug.Log("<color=yellow>Wrong parse data VideoEffectPurchase " + campos.Length + " " + numberOfFields + "</color>");
				return false;
			}
			int field_current = 0;
			if (traductor[field_current] >= 0)
				_id = parseint(campos[traductor[field_current]]);
			field_current++;
			if (traductor[field_current] >= 0)
				_effect = parseenum<VideoEffect>(campos[traductor[field_current]]);
			field_current++;
			return true;
		}

		/// <summary>
		/// Writes _id directly, but only while it is 0, so the setter's one-time rule still holds.
		/// With au 10: id 0 becomes 11 and 11 is returned; id 12 stays and 13 is returned.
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
		/// Maps id and effect to their header columns; translator needs at least two slots. For
		/// header "effect\tid" the map starts [1, 0] and 2 is returned.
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
			return lista.Count;
		}

		/// <summary>
		/// Writes id and effect, each followed by a tab, in the order GetColumnNames gives.
		/// </summary>
		public override string FormatData()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_id);sb.Append('\t');
			sb.Append(_effect);sb.Append('\t');
			return sb.ToString();
		}

		public override string GetColumnNames()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id");sb.Append('\t');
			sb.Append("effect");sb.Append('\t');
			return sb.ToString();
		}

	}

	/// <summary>
	/// Writable table of purchases keyed by id; dataList caches the dictionary's values until the
	/// next change.
	/// </summary>
	public class VideoEffectPurchaseDAO : DAOTable<VideoEffectPurchase>
	{
		private DAO db;
		private Dictionary<int, VideoEffectPurchase> data;

		public VideoEffectPurchaseDAO(DAO _db)
		{
			db = _db;
			this.data = new Dictionary<int, VideoEffectPurchase>();
			this.dataList = null;
			this.Init();
		}

		protected override void Init()
		{
			this.tableName = "VideoEffectPurchase";
			// Being writable lets Save, Delete, UpdateData and DeleteData change rows at run time.
			this.isReadOnly = false;
		}

		public override int FillTranslator (string campos, int[] translator)
		{
			VideoEffectPurchase o = new VideoEffectPurchase();
			return o.FillTranslator(campos, translator);
		}

		/// <summary>
		/// A later line whose id is already loaded replaces the earlier row.
		/// </summary>
		public override void AddParseData (string lineData, int[] translator, int numberOfFields)
		{
			VideoEffectPurchase o = new VideoEffectPurchase();
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			data[o.id] = o;
			if (o.id > au)
				au = o.id;
		}

		public override List<VideoEffectPurchase> GetListData()
		{
			return new List<VideoEffectPurchase>(data.Values);
		}

		public override string GetColumnNamesFormat()
		{
			VideoEffectPurchase o = new VideoEffectPurchase();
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

		private void AutoIncrement(VideoEffectPurchase o)
		{
			this.au = o.AutoIncrement(this.au);
		}

		/// <summary>
		/// With autoinc, a row with id 0 gets the next id from au, and a row with its own id is
		/// stored under it, replacing any row already there, while au moves past it. With autoinc
		/// false, the row is stored under its current id, so two new rows both keep id 0 and the
		/// second replaces the first.
		/// </summary>
		public virtual void Save(VideoEffectPurchase o, bool autoinc = true)
		{
			if (this.isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if (autoinc)
				this.AutoIncrement(o);
			this.data[o.id] = o;
			this.dataList = null;
		}

		/// <summary>
		/// Matches by id, not by reference, so any object carrying the same id removes the stored
		/// row.
		/// </summary>
		public virtual bool Delete(VideoEffectPurchase o)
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

		public VideoEffectPurchase GetByID(int _pk)
		{
			VideoEffectPurchase o = null;
			this.data.TryGetValue(_pk, out o);
			return o;
		}

		/// <summary>
		/// The returned list is the shared cache, so changing it changes what the other queries see
		/// until the next save or delete.
		/// </summary>
		public List<VideoEffectPurchase> Fill()
		{
			if (this.dataList == null)
				this.dataList = new List<VideoEffectPurchase>(this.data.Values);
			return this.dataList;
		}

		public List<int> GetIdsList(Predicate<VideoEffectPurchase> pred)
		{
			List<int> lista = new List<int>();
			this.Fill();
			List<VideoEffectPurchase> matches = (pred == null) ? this.dataList : this.dataList.FindAll(pred);
			foreach (VideoEffectPurchase o in matches)
			{
				lista.Add(o.id);
			}
			return lista;
		}

		public VideoEffectPurchase GetData(Predicate<VideoEffectPurchase> pred,
			Comparison<VideoEffectPurchase> comp = null, bool isShuffle = false)
		{
			List<VideoEffectPurchase> lista = this.FillData(pred, comp, 1, isShuffle);
			if (lista.Count > 0)
				return lista[0];
			return null;
		}

		/// <summary>
		/// Same rules as the balance table: a null pred takes every row, shuffle wins over comp,
		/// and trimming happens only for limits above 0.
		/// </summary>
		public List<VideoEffectPurchase> FillData(Predicate<VideoEffectPurchase> pred, 
			Comparison<VideoEffectPurchase> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<VideoEffectPurchase> lista = new List<VideoEffectPurchase>();
			if (pred != null)
			{
				this.Fill();
				if (limit == 1 && !isShuffle && comp == null)
				{
					VideoEffectPurchase o = this.dataList.Find(pred);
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
			if (limit > 0 && limit < lista.Count)
				lista.RemoveRange(limit, lista.Count - limit);
			return lista;
		}

		/// <summary>
		/// Edits the stored objects in place; because effect has a setter here, the callback can
		/// change a purchase directly.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<VideoEffectPurchase> pred)
		{
			this.Fill();
			List<VideoEffectPurchase> lista = (pred == null) ? this.dataList : this.dataList.FindAll(pred);
			if (_updateFunc != null)
			{
				foreach (VideoEffectPurchase o in lista)
				{
					_updateFunc(o);
				}
			}
		}

		/// <summary>
		/// With a null pred this empties the whole table.
		/// </summary>
		public void DeleteData(Predicate<VideoEffectPurchase> pred)
		{
			this.Fill();
			List<VideoEffectPurchase> lista = (pred == null) ? this.dataList : this.dataList.FindAll(pred);
			foreach (VideoEffectPurchase o in lista)
			{
				this.Delete(o);
			}
		}

		/// <summary>
		/// First purchase of this effect in enumeration order, or null; nothing here stops one
		/// effect from having several rows.
		/// </summary>
		public VideoEffectPurchase GetByEffect(VideoEffect _effect)
		{
			foreach (KeyValuePair<int, VideoEffectPurchase> kv in this.data)
			{
				if (kv.Value.effect == _effect)
					return kv.Value;
			}
			return null;
		}

		public VideoEffectPurchase GetLastByEffect(VideoEffect _effect)
		{
			VideoEffectPurchase encontrado = null;
			foreach (KeyValuePair<int, VideoEffectPurchase> kv in this.data)
			{
				if (kv.Value.effect == _effect)
					encontrado = kv.Value;
			}
			return encontrado;
		}

		/// <summary>
		/// All purchases of this effect, collected into a new list.
		/// </summary>
		public List<VideoEffectPurchase> FillByEffect(VideoEffect _effect)
		{
			List<VideoEffectPurchase> lista = new List<VideoEffectPurchase>();
			foreach (KeyValuePair<int, VideoEffectPurchase> kv in this.data)
			{
				if (kv.Value.effect == _effect)
					lista.Add(kv.Value);
			}
			return lista;
		}


		public delegate void UpdateFunction(VideoEffectPurchase obj);
	}
}
