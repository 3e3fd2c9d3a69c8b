/*
 * Keeps WorldMapData records in a dictionary keyed by integer id. It tracks the inherited au
 * counter as the highest id seen, so Save can give a record with id 0 the next free number. Loaded
 * rows come in through FillTranslator and AddParseData, and Save and Delete reset the cached
 * dataList that Fill rebuilds. Queries either filter that cached list or scan the dictionary by
 * map_spot or viewed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB
{
	public class WorldMapDataDAO : DAOTable<WorldMapData>
	{
		private DAO db;

		//Data

		Dictionary<int, WorldMapData> data;

		public WorldMapDataDAO(DAO _db){
			this.db = _db;
			this.data = new Dictionary<int, WorldMapData>();
			dataList = null;

			Init();
		}

		protected override void Init(){
			tableName = "WorldMapData";
			isReadOnly = false;
		}

		public override int FillTranslator(string campos, int[] translator){
			return new WorldMapData().FillTranslator(campos, translator);
		}

		/// <summary>
		/// Raising au to the largest loaded id makes later ids start above every loaded one. For
		/// example, loaded ids 3 and 7 leave au at 7, and a new record with id 0 is then saved as
		/// 8.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields){
			var obj = new WorldMapData();
			if (!obj.ParseData(lineData, translator, numberOfFields)) return;
			data[obj.id] = obj;
			if(obj.id > au)
			    au = obj.id;
		}

		public override List<WorldMapData> GetListData(){
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat(){
			return new WorldMapData().GetColumnNames();
		}

		public override void Clean(){
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad(){
		}

		/// <summary>
		/// The record's AutoIncrement sets its id and returns the new counter, which is stored back
		/// into au.
		/// </summary>
		void AutoIncrement(WorldMapData o){
			au = o.AutoIncrement(au);
		}

		/// <summary>
		/// With autoinc false, a record with id 0 is stored under key 0 and au is left alone. A
		/// record whose key already exists replaces the stored one.
		/// </summary>
		public virtual void Save(WorldMapData o, bool autoinc = true){
			if (this.isReadOnly) {
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if (autoinc) {
				AutoIncrement(o);
			}

			data[o.id] = o;
			dataList = null;
		}

		/// <summary>
		/// Removal goes by id alone and returns false when the id is absent. Clearing dataList
		/// keeps later Fill calls from returning removed records.
		/// </summary>
		public virtual bool Delete(WorldMapData o){
			if (this.isReadOnly) {
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if (data.ContainsKey(o.id)) {
				data.Remove(o.id);
				dataList = null;
				return true;
            }
			return false;
		}

		public WorldMapData GetByID(int _pk){
			WorldMapData o = null;
			data.TryGetValue(_pk, out o);

			return o;
		}

        public List<WorldMapData> Fill(){
			if (dataList == null) {
				dataList = data.Values.ToList();
            }
			return dataList;
		}

		public List<int> GetIdsList(Predicate<WorldMapData> pred){
			var res = new List<int>();
			Fill();
			List<WorldMapData> d_l = null;
			if (pred == null) {
				d_l = dataList;
			} else {
				d_l = dataList.FindAll(pred);
            }
			foreach (var d in d_l) {
				res.Add(d.id);
			}
			return res;
        }

		public WorldMapData GetData(Predicate<WorldMapData> pred, Comparison<WorldMapData> comp = null, bool isShuffle = false){
			var l = FillData(pred, comp, 1, isShuffle);
			if (l.Count > 0) return l[0];
			return null;
		}

		/// <summary>
		/// The limit-1 shortcut applies only when there is no comparison and no shuffle. Otherwise
		/// all matches are gathered into a new list, shuffled or sorted with shuffle taking
		/// precedence, then cut to the limit when it is positive.
		/// </summary>
		public List<WorldMapData> FillData(Predicate<WorldMapData> pred, Comparison<WorldMapData> comp = null, int limit = -1, bool isShuffle = false){
			var l = new List<WorldMapData>();
			if (pred != null) {
				Fill();

				if (limit == 1 && !isShuffle && comp == null) {
					var o = dataList.Find(pred);
					if (o!=null) l.Add(o);
				} else {
					l.AddRange(dataList.FindAll(pred));
				}
			} else {
				l.AddRange(Fill());
			}
			if (isShuffle) {
				l.Shuffle();
			} else if (comp != null) {
				l.Sort(comp);
			}
			if (limit > 0 && limit < l.Count) {
				l.RemoveRange(limit, l.Count - limit);
			}
            return l;
        }

		public delegate void UpdateFunction(WorldMapData obj);
		public void UpdateData(UpdateFunction _updateFunc, Predicate<WorldMapData> pred){
			Fill();
			List<WorldMapData> l = null;
			if (pred == null) {
				l = dataList;
			} else {
                l = dataList.FindAll(pred);
			}
			if (_updateFunc != null) foreach (var d in l) {
				_updateFunc(d);
			}
        }

		/// <summary>
		/// Each Delete replaces dataList instead of changing l, so the loop still visits every
		/// matched record even when pred is null.
		/// </summary>
		public void DeleteData(Predicate<WorldMapData> pred){
			Fill();
			List<WorldMapData> l = null;
			if (pred == null) {
				l = dataList;
			} else {
				l = dataList.FindAll(pred);
			}
			foreach (var d in l) {
				Delete(d);
			}
		}

		/// <summary>
		/// Several records can share a spot, and this returns the first in the dictionary's
		/// enumeration order, while GetLastByMap_Spot returns the last.
		/// </summary>
		public WorldMapData GetByMap_Spot(EMapSpot _map_spot){
			foreach (var on in data){
				if (on.Value.map_spot == _map_spot) return on.Value;
			}
			return null;
		}

		/// <summary>
		/// The flag has only two values, so this returns the first viewed or unviewed record found,
		/// and FillByViewed gathers all of them.
		/// </summary>
		public WorldMapData GetByViewed(bool _viewed){
			foreach (var on in data){
				if (on.Value.viewed == _viewed) return on.Value;
			}
			return null;
		}

		public WorldMapData GetLastByMap_Spot(EMapSpot _map_spot){
			WorldMapData _o = null;
			foreach (var on in data){
				if (on.Value.map_spot == _map_spot) 
                    _o = on.Value;
			}
			return _o;
		}

		public WorldMapData GetLastByViewed(bool _viewed){
			WorldMapData _o = null;
			foreach (var on in data){
				if (on.Value.viewed == _viewed) 
                    _o = on.Value;
			}
			return _o;
        }

		/// <summary>
		/// Scans the dictionary and returns a new list of every record with this spot, which is
		/// empty when none match.
		/// </summary>
		public List<WorldMapData> FillByMap_Spot(EMapSpot _map_spot){
			var l = new List<WorldMapData>();
			foreach (var on in data){
				if (on.Value.map_spot == _map_spot) l.Add(on.Value);
			}
			return l;
        }

		public List<WorldMapData> FillByViewed(bool _viewed){
			var l = new List<WorldMapData>();
			foreach (var on in data){
				if (on.Value.viewed == _viewed) l.Add(on.Value);
			}
			return l;
        }

    }
}
