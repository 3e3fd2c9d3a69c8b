/*
 * Keeps every YoutuberBody row in memory in a dictionary keyed by id, with a lazily rebuilt list
 * for predicate queries. Loading calls FillTranslator once, then AddParseData per line. Save and
 * Delete change the dictionary and drop the cached list so the next Fill rebuilds it. The
 * inherited counter au is raised by loading and by Save so new rows get fresh ids. LoadCosmetics
 * hands unowned body parts to a character the first time that character is asked for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
namespace DB
{
    public class YoutuberBodyDAO : DAOTable<YoutuberBody>
    {
        DAO db;
		private Dictionary<int, YoutuberBody> data = null;
		public YoutuberBodyDAO(DAO _db)
        {
			this.db = _db;
			this.data = new Dictionary<int, YoutuberBody>();
			this.dataList = null;
            this.Init();
        }

        protected override void Init()
        {
			this.tableName = "YoutuberBody";
			this.isReadOnly = false;
		}

        public override int FillTranslator(string campos, int[] translator)
        {
			return new YoutuberBody().FillTranslator(campos, translator);
		}


        /// <summary>
        /// A short line, which ParseData rejects, is skipped. A later row with the same id replaces
        /// the earlier one, and au
        /// follows the highest id loaded.
        /// </summary>
        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
			YoutuberBody o = new YoutuberBody();
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			this.data[o.id] = o;
			if (o.id > this.au) au = o.id;
		}

		public override List<YoutuberBody> GetListData()
		{
			return this.data.Values.ToList<YoutuberBody>();
		}

		public override string GetColumnNamesFormat()
        {
            return new YoutuberBody().GetColumnNames();
        }

        public override void Clean()
        {
			this.data.Clear();
			this.dataList = null;
		}

		public override void FinishLoad()
		{
		}

		public delegate void UpdateFunction(YoutuberBody obj);

		private void AutoIncrement(YoutuberBody o)
		{
			this.au = o.AutoIncrement(this.au);
		}

		/// <summary>
		/// Throws on a read-only table. With autoinc, an id of 0 gets the next counter value, while
		/// a nonzero id only lifts the counter. The row then replaces any row with the same id, and
		/// the cached list is dropped.
		/// </summary>
		public virtual void Save(YoutuberBody o, bool autoinc = true)
		{
			if (this.isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if ( autoinc ) AutoIncrement(o);
			this.data[o.id] = o;
			this.dataList = null;
		}

		/// <summary>
		/// Matches by id, not by reference, so any stored row with that id is removed; returns
		/// false when none is stored.
		/// </summary>
		public virtual bool Delete(YoutuberBody o)
		{
			if (this.isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if (this.data.ContainsKey(o.id))
			{
				this.data.Remove(o.id);
				this.dataList = null;
				return true;
			}
			else return false;
		}

		public YoutuberBody GetByID(int _pk)
		{
			YoutuberBody el = null; this.data.TryGetValue(_pk, out el);
			return el;
		}
		
		/// <summary>
		/// Returns the cached list itself, not a copy. It lasts until Save, Delete or Clean nulls
		/// it, and is then rebuilt from the dictionary values.
		/// </summary>
		public List<YoutuberBody> Fill()
		{
			if (this.dataList == null)
			{
				this.dataList = this.data.Values.ToList();
			}
			return this.dataList;
		}

		public List<int> GetIdsList(Predicate<YoutuberBody> pred)
		{
			var resp = new List<int>();
			Fill();
			List<YoutuberBody> lista = null;
			if (pred == null) lista = this.dataList; else lista = this.dataList.FindAll(pred);
			foreach (YoutuberBody row in lista)
			{
				resp.Add(row.id);
			}
			return resp;
		}

		public YoutuberBody GetData(Predicate<YoutuberBody> pred, Comparison<YoutuberBody> comp = null, bool isShuffle = false)
		{
			List<YoutuberBody> resp = FillData(pred, comp, 1, isShuffle);
			if (resp.Count > 0) return resp[0]; else return null;
		}
		/// <summary>
		/// A predicate with limit 1 and no sort or shuffle uses Find for the first match; otherwise
		/// all matches are collected. Shuffle wins and the comparison is then ignored. Only limit
		/// &gt; 0 truncates: limit 3 with 5 matches removes 2. With limit 1 plus sort or shuffle,
		/// the first row after ordering is kept.
		/// </summary>
		public List<YoutuberBody> FillData(Predicate<YoutuberBody> pred, Comparison<YoutuberBody> comp = null, int limit = -1, bool isShuffle = false)
		{
			var resp = new List<YoutuberBody>();
			if (pred != null)
			{
				Fill();
				if (limit == 1 && !isShuffle && comp == null)
				{
					var at = this.dataList.Find(pred);
					if (at != null ) 	resp.Add(at);
				}
				else
					resp.AddRange(this.dataList.FindAll(pred));
			}
			else
			{
				resp.AddRange(Fill());
			}
			if ( isShuffle) Extensions.Shuffle(resp);
			else
				if (comp != null) resp.Sort(comp);
			if ( limit > 0 && limit < resp.Count ) resp.RemoveRange(limit, resp.Count - limit);
			return resp;
		}
		/// <summary>
		/// Calls the update function on each matching row in place. Rows are the objects held by
		/// the dictionary, so changes are kept without Save and the cache stays valid.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<YoutuberBody> pred)
		{
			Fill();
			List<YoutuberBody> lista =null;
			if ( pred == null ) lista = this.dataList; else lista = this.dataList.FindAll(pred);
			if ( _updateFunc != null )
				foreach (var row in lista)
				{
					_updateFunc(row);
				}
		}

		/// <summary>
		/// Loops over a list fetched before deleting. Delete only nulls the dataList field, so the
		/// loop keeps walking the old list.
		/// </summary>
		public void DeleteData(Predicate<YoutuberBody> pred)
		{
			Fill();
			List<YoutuberBody> lista = null;
			if ( pred == null ) lista = this.dataList; else lista = this.dataList.FindAll(pred);
			foreach (var row in lista)
			{
				Delete(row);
			}
		}
		

		/// <summary>
		/// Scans all rows in dictionary enumeration order and returns the first whose id_item
		/// equals the argument, or null. The GetBy methods below work the same on other fields.
		/// </summary>
		public YoutuberBody GetById_Item(string _id_item)
		{
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.id_item == _id_item) return entry.Value;
			}
			return null;
		}

		public YoutuberBody GetBySkin_Variant(int _skin_variant)
		{
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.skin_variant == _skin_variant) return entry.Value;
			}
			return null;
		}

		public YoutuberBody GetByIdgroup(int _IdGroup)
		{
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.IdGroup == _IdGroup) return entry.Value;
			}
			return null;
		}

		public YoutuberBody GetByYoutuberid(YoutuberID _YoutuberID)
		{
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.YoutuberID == _YoutuberID) return entry.Value;
			}
			return null;
		}


		public YoutuberBody GetByRandomnpcage(RandomNPCAge _RandomNPCAge)
		{
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.RandomNPCAge == _RandomNPCAge) return entry.Value;
			}
			return null;
		}

		public YoutuberBody GetByEsex(ESex _ESex)
		{
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.ESex == _ESex) return entry.Value;
			}
			return null;
		}

		/// <summary>
		/// Like GetBy but keeps scanning, so the last match in enumeration order is returned, or
		/// null.
		/// </summary>
		public YoutuberBody GetLastById_Item(string _id_item)
		{
			YoutuberBody _ret_e = null;
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.id_item == _id_item) _ret_e = entry.Value;
			}
			return _ret_e;
		}

		public YoutuberBody GetLastBySkin_Variant(int _skin_variant)
		{
			YoutuberBody _ret_e = null;
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.skin_variant == _skin_variant) _ret_e = entry.Value;
			}
			return _ret_e;
		}

		public YoutuberBody GetLastByIdgroup(int _IdGroup)
		{
			YoutuberBody _ret_e = null;
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.IdGroup == _IdGroup) _ret_e = entry.Value;
			}
			return _ret_e;
		}

		public YoutuberBody GetLastByYoutuberid(YoutuberID _YoutuberID)
		{
			YoutuberBody _ret_e = null;
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.YoutuberID == _YoutuberID) _ret_e = entry.Value;
			}
			return _ret_e;
		}


		public YoutuberBody GetLastByRandomnpcage(RandomNPCAge _RandomNPCAge)
		{
			YoutuberBody _ret_e = null;
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.RandomNPCAge == _RandomNPCAge) _ret_e = entry.Value;
			}
			return _ret_e;
		}

		public YoutuberBody GetLastByEsex(ESex _ESex)
		{
			YoutuberBody _ret_e = null;
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.ESex == _ESex) _ret_e = entry.Value;
			}
			return _ret_e;
		}
		

		/// <summary>
		/// Collects every match into a new list, which is empty when nothing matches; the FillBy
		/// methods below differ only in the field compared.
		/// </summary>
		public List<YoutuberBody> FillById_Item(string _id_item)
		{
			var ret_e = new List<YoutuberBody>();
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.id_item == _id_item) ret_e.Add(entry.Value);
			}
			return ret_e;
		}

		public List<YoutuberBody> FillBySkin_Variant(int _skin_variant)
		{
			var ret_e = new List<YoutuberBody>();
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.skin_variant == _skin_variant) ret_e.Add(entry.Value);
			}
			return ret_e;
		}

		public List<YoutuberBody> FillByIdgroup(int _IdGroup)
		{
			var ret_e = new List<YoutuberBody>();
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.IdGroup == _IdGroup) ret_e.Add(entry.Value);
			}
			return ret_e;
		}

		public List<YoutuberBody> FillByYoutuberid(YoutuberID _YoutuberID)
		{
			var ret_e = new List<YoutuberBody>();
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.YoutuberID == _YoutuberID) ret_e.Add(entry.Value);
			}
			return ret_e;
		}


		public List<YoutuberBody> FillByRandomnpcage(RandomNPCAge _RandomNPCAge)
		{
			var ret_e = new List<YoutuberBody>();
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.RandomNPCAge == _RandomNPCAge) ret_e.Add(entry.Value);
			}
			return ret_e;
		}

		public List<YoutuberBody> FillByEsex(ESex _ESex)
		{
			var ret_e = new List<YoutuberBody>();
			foreach (KeyValuePair<int, YoutuberBody> entry in this.data)
			{
				if (entry.Value.ESex == _ESex) ret_e.Add(entry.Value);
			}
			return ret_e;
		}

		/// <summary>
		/// Returns the item ids of the character's body parts. If none are assigned, unowned parts
		/// (YoutuberID.None) are claimed. The first part with the character's sex fixes the group,
		/// and later parts join by that group whatever their sex. For unowned parts in order [group
		/// 2 female, group 5 male, group 5 female] and a male character, the second sets group 5,
		/// the third joins, and the first is skipped.
		/// </summary>
		public List<ItemID> LoadCosmetics(Youtuber youtuber)
		{
			var resp = new List<ItemID>();
			if (youtuber != null)
			{
				List<YoutuberBody> list = this.FillByYoutuberid(youtuber.id);
				if ( list.Count == 0)
				{
					ESex sex = youtuber.sex;
					int idGrupo = -1;
					var novios = this.FillByYoutuberid(YoutuberID.None);
					foreach (var novio in novios)
					{
						// idGrupo of -1 means no group has been chosen yet, so only the sex test
						// applies until the first match.
						if ( (idGrupo != -1 && novio.IdGroup == idGrupo) ||
							(idGrupo == -1 && novio.ESex == sex))
						{
							idGrupo = novio.IdGroup;
							list.Add(novio);
							// Each claimed part is assigned and saved at once, so later calls find
							// it through FillByYoutuberid. novios is a separate list, so saving
							// inside the loop does not alter the sequence being walked.
							novio.YoutuberID = youtuber.id;
							this.Save(novio);
						}
					}
				}

				foreach (var it in list)
				{
					resp.Add(new ItemID(it.id_item));
				}
			}
			// A null character or an empty result logs an error and returns an empty list.
			if (resp.Count == 0 ) Debug.LogError($"Youtuber -{youtuber}- BodyParts not found");
			return resp;
		}
	}
}
