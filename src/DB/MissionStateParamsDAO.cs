/*
 * Keeps MissionStateParams records in memory, keyed by id, for the writable table
 * "MissionStateParams". Loading calls FillTranslator once to map the header columns and then
 * AddParseData once per row. After that, Save, Delete and the predicate helpers all work on the
 * same dictionary. A cached list, dataList, is built lazily by Fill and dropped whenever the
 * dictionary changes, so every list-based helper calls Fill first. The GetBy, GetLastBy and FillBy
 * families scan the dictionary directly and return the first match, the last match or all matches
 * on one field.
 */
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace DB
{

	// =========================================
	// MissionStateParams
	/*
		este es el autoincrement, se actualiza automaticamente en el Save
		acordate de llamar al final del update para que se actualize cuando carga
		busca en el if number y actualiza el codigo de abajo
		Linea:159
			au = int.Parse(p.number.ToString());
	*/
	public class MissionStateParamsDAO  : DAOTable<MissionStateParams>{

		DAO db;
		/// <summary>
		/// Primary store with one record per id; a record whose id is already present replaces the
		/// earlier one, both on load and on Save.
		/// </summary>
		Dictionary<int,MissionStateParams> data; 

		/// <summary>
		/// Init runs after the dictionary exists, and dataList starts null so that the first Fill
		/// builds it.
		/// </summary>
		public MissionStateParamsDAO(DAO _db) {
			db=_db;
			data= new Dictionary<int,MissionStateParams>();
			dataList=null;
			Init();
		}	

		protected override void Init(){
			tableName = "MissionStateParams";
			isReadOnly = false;
		}

		/// <summary>
		/// Delegates to a throwaway record, because the column layout lives on MissionStateParams.
		/// </summary>
		public override int FillTranslator(string campos,  int[] translator){
			MissionStateParams o = new MissionStateParams();
			return o.FillTranslator(campos,  translator);
		}

		/// <summary>
		/// au is raised to the largest id seen, so later auto-incremented saves start above every
		/// loaded id; e.g. loading ids 4 and 9 leaves au at 9.
		/// </summary>
		public override void AddParseData(string lineData,  int[] translator,int numberOfFields){
	        MissionStateParams o =new MissionStateParams();
	        if (!o.ParseData(lineData, translator, numberOfFields)) return;
	        data[o.id] = o;
	        if(o.id>au)
	          au = o.id;
		}

		public override List<MissionStateParams> GetListData(){
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat(){
			MissionStateParams o =new MissionStateParams();
			return o.GetColumnNames();
		}

		/// <summary>
		/// Empties the records and the cache but leaves au at its current value.
		/// </summary>
		public override void Clean(){
			data.Clear();
			dataList=null;
		}

		public override void FinishLoad() {
			// Add here logic to execute on table load finish

		}



		/// <summary>
		/// The record's own AutoIncrement decides its id from au and returns the new counter, which
		/// is stored back here.
		/// </summary>
		private void AutoIncrement(MissionStateParams o){
			au = o.AutoIncrement(au);
		}

		/// <summary>
		/// Throws ArgumentException on a read-only table; with autoinc false the record is stored
		/// under whatever id it already carries.
		/// </summary>
		public virtual void Save(MissionStateParams o, bool autoinc=true){
			if(isReadOnly)
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if(autoinc)
				AutoIncrement(o);

			data[o.id] = o;
			// Dropping the cache makes the next Fill include this record.
			dataList=null;
		}

		/// <summary>
		/// Returns false, without touching the cache, when no record has this id.
		/// </summary>
		public virtual bool Delete(MissionStateParams o){
			if(isReadOnly)
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if(data.ContainsKey(o.id)){
				data.Remove(o.id);
				dataList=null;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns null when the id is absent.
		/// </summary>
		public MissionStateParams GetByID(int _pk){
			MissionStateParams o=null;
			data.TryGetValue(_pk, out o);
			return o;
		}

		//  ====================================
		// data comunes
		// si cambia dataList ya esta actualizada en el Fill
		public List<MissionStateParams> Fill() {
			// Reuses the cached list until Save, Delete or Clean sets it to null; records edited
			// in place stay visible because the list holds the same objects as the dictionary.
			if(dataList==null){
				dataList = data.Values.ToList();
			}
			return dataList;
		}

		//  ====================================

		public List<int> GetIdsList(Predicate<MissionStateParams> pred) {
			// A null predicate returns the ids of every record.
			List<int> temp = new List<int>();
			Fill();
			List<MissionStateParams> dl=null;
			if(pred==null)
				dl=dataList;
			else
				dl = dataList.FindAll(pred);

			foreach (MissionStateParams obj in dl) {
				temp.Add(obj.id);
			}

			return temp;
		}

		/// <summary>
		/// FillData trims to one, so with no predicate, a comparer or shuffling this receives the
		/// first match after ordering; e.g. a comparer ordering by id over ids 3, 1, 2 yields id 1.
		/// An empty result gives null.
		/// </summary>
		public MissionStateParams GetData(Predicate<MissionStateParams> pred, Comparison<MissionStateParams> comp = null, bool isShuffle = false) {
			List<MissionStateParams> temp = FillData(pred, comp, 1, isShuffle);
			return temp.Count > 0 ? temp[0] : null;
		}

		/// <summary>
		/// Limit 1 with no comparer and no shuffle takes the Find path, which stops at the first
		/// match. When isShuffle is set, comp is ignored. Limits of zero or below never trim; e.g.
		/// limit 3 with five matches removes the last two.
		/// </summary>
		public List<MissionStateParams> FillData(Predicate<MissionStateParams> pred, Comparison<MissionStateParams> comp = null, int limit = -1, bool isShuffle = false) {
			List<MissionStateParams> temp = new List<MissionStateParams>();
			if(pred!=null){

				Fill();

				// // si es uno solo, encuentra solo uno y devuelve
				if(limit == 1 && !isShuffle && comp== null){
					MissionStateParams one = dataList.Find(pred);
					if(one!=null)
						temp.Add(one);
				}else{
					temp.AddRange(dataList.FindAll(pred));
				}

			}else{
				temp.AddRange( Fill());

			}
			if (isShuffle) {
	            temp.Shuffle();
			}else if(comp != null){
				temp.Sort (comp);
			}

			if(limit>0 && limit< temp.Count)
				temp.RemoveRange (limit, temp.Count - limit);

			return temp;
		}
		//  ====================================

		public delegate void UpdateFunction(MissionStateParams obj);

		/// <summary>
		/// Edits records in place; since they are the same objects the dictionary holds, no cache
		/// reset is needed.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<MissionStateParams> pred){
			
			Fill();
			List<MissionStateParams> dl=null;
			if(pred==null)
				dl=dataList;
			else
				dl = dataList.FindAll(pred);

			if( _updateFunc !=null){
				foreach (MissionStateParams obj in dl) {
					_updateFunc( obj);
				}
			}
		}

		/// <summary>
		/// dl keeps its own reference, so Delete setting dataList to null does not disturb the
		/// loop, and removing entries from the dictionary does not modify this list.
		/// </summary>
		public void DeleteData(Predicate<MissionStateParams> pred) {
			Fill();
			List<MissionStateParams> dl=null;
			if(pred==null)
				dl=dataList;
			else
				dl = dataList.FindAll(pred);

			foreach (MissionStateParams obj in dl) {
				Delete(obj);
			}
		}
		//  ====================================
		//  ====================================
		//  ====================================

		public MissionStateParams GetByMission_Id(int _mission_id){
			// Returns the first match in the dictionary's enumeration order, or null; each GetBy
			// method below follows the same pattern for its own field.
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.mission_id==_mission_id)
					return entry.Value;
			}
			return null;
		}

		public MissionStateParams GetByItem_Id(string _item_id){
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.item_id==_item_id)
					return entry.Value;
			}
			return null;
		}

		public MissionStateParams GetByTrend(TrendName _trend){
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.trend==_trend)
					return entry.Value;
			}
			return null;
		}

		public MissionStateParams GetByChannel(ChannelType _channel){
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.channel==_channel)
					return entry.Value;
			}
			return null;
		}

		public MissionStateParams GetByYoutuber(YoutuberID _youtuber){
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.youtuber==_youtuber)
					return entry.Value;
			}
			return null;
		}

		public MissionStateParams GetByBrand(BrandID _brand){
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.brand==_brand)
					return entry.Value;
			}
			return null;
		}

		public MissionStateParams GetByValue(int _value){
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.value==_value)
					return entry.Value;
			}
			return null;
		}

		public MissionStateParams GetByScene(SceneType _scene){
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.scene==_scene)
					return entry.Value;
			}
			return null;
		}

		public MissionStateParams GetLastByMission_Id(int _mission_id){
			MissionStateParams res=null;
			// Keeps overwriting res, so the last match in enumeration order wins; the result is
			// null when nothing matches.
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.mission_id==_mission_id)
					res = entry.Value;
			}
			return res;
		}

		public MissionStateParams GetLastByItem_Id(string _item_id){
			MissionStateParams res=null;
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.item_id==_item_id)
					res = entry.Value;
			}
			return res;
		}

		public MissionStateParams GetLastByTrend(TrendName _trend){
			MissionStateParams res=null;
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.trend==_trend)
					res = entry.Value;
			}
			return res;
		}

		public MissionStateParams GetLastByChannel(ChannelType _channel){
			MissionStateParams res=null;
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.channel==_channel)
					res = entry.Value;
			}
			return res;
		}

		public MissionStateParams GetLastByYoutuber(YoutuberID _youtuber){
			MissionStateParams res=null;
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.youtuber==_youtuber)
					res = entry.Value;
			}
			return res;
		}

		public MissionStateParams GetLastByBrand(BrandID _brand){
			MissionStateParams res=null;
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.brand==_brand)
					res = entry.Value;
			}
			return res;
		}

		public MissionStateParams GetLastByValue(int _value){
			MissionStateParams res=null;
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.value==_value)
					res = entry.Value;
			}
			return res;
		}

		public MissionStateParams GetLastByScene(SceneType _scene){
			MissionStateParams res=null;
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.scene==_scene)
					res = entry.Value;
			}
			return res;
		}

		public List<MissionStateParams> FillByMission_Id(int _mission_id) {
			// Returns an empty list, never null, when nothing matches; the other FillBy methods
			// differ only in the field compared.
			List<MissionStateParams> res=new List<MissionStateParams>();
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.mission_id==_mission_id)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<MissionStateParams> FillByItem_Id(string _item_id) {
			List<MissionStateParams> res=new List<MissionStateParams>();
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.item_id==_item_id)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<MissionStateParams> FillByTrend(TrendName _trend) {
			List<MissionStateParams> res=new List<MissionStateParams>();
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.trend==_trend)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<MissionStateParams> FillByChannel(ChannelType _channel) {
			List<MissionStateParams> res=new List<MissionStateParams>();
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.channel==_channel)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<MissionStateParams> FillByYoutuber(YoutuberID _youtuber) {
			List<MissionStateParams> res=new List<MissionStateParams>();
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.youtuber==_youtuber)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<MissionStateParams> FillByBrand(BrandID _brand) {
			List<MissionStateParams> res=new List<MissionStateParams>();
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.brand==_brand)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<MissionStateParams> FillByValue(int _value) {
			List<MissionStateParams> res=new List<MissionStateParams>();
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.value==_value)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<MissionStateParams> FillByScene(SceneType _scene) {
			List<MissionStateParams> res=new List<MissionStateParams>();
			foreach (KeyValuePair<int,MissionStateParams> entry in data){
				if (entry.Value.scene==_scene)
					res.Add(entry.Value);
			}
			return res;
		}

		/// <summary>
		/// A null logic is ignored. Otherwise every row whose mission_id, written as text, equals
		/// logic.name is deleted through the table reached via the DataManager singleton; e.g. the
		/// name "12" removes the rows with mission_id 12.
		/// </summary>
		public void Delete(MissionLogic logic)
		{
			if (logic == null)		return;
			ManagerSingleton<DataManager>.get.db.MissionStateParams.DeleteData(x => x.mission_id.ToString().CompareTo(logic.name) == 0);
		}

	}
}
