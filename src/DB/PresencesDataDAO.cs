/*
 * Holds the editable PresencesData table in memory, keyed by int id, along with the id counter au.
 * AddParseData parses each line through the translator built by FillTranslator and raises au to
 * the highest id seen. Save assigns ids from au before storing a row. Fill builds a cached list of
 * the rows lazily, and Save, Delete and Clean set it back to null so later queries see the change.
 * FillData and its helpers filter, order and cap that list, while the Search methods scan the
 * dictionary directly.
 */
namespace DB {
	using System;
	using System.Collections.Generic;

	public class PresencesDataDAO : DAOTable<PresencesData> {
		DAO db;
		Dictionary<Int32, PresencesData> data;
		public PresencesDataDAO (DAO _db) {
			db = _db;
			data = new Dictionary<Int32, PresencesData> ();
			dataList = null;
			Init ();
		}

		protected override void Init () {
			tableName = "PresencesData";
			isReadOnly = false;
		}

		public override int FillTranslator (String campos, int[] translator) {
			var o = new PresencesData ();
			return o.FillTranslator (campos, translator);
		}

		public override void AddParseData (String lineData, int[] translator, int numberOfFields) {
			var o = new PresencesData ();
			if (!o.ParseData (lineData, translator, numberOfFields)) return;
			// A duplicate id replaces the earlier row. au only grows, so after loading it holds
			// the largest id read.
			data [o.id] = o;
			if(o.id > au) au = o.id;
		}

		public override List<PresencesData> GetListData () {
			return new List<PresencesData> (data.Values);
		}

		public override String GetColumnNamesFormat () {
			var o = new PresencesData ();
			return o.GetColumnNames ();
		}

		public override void Clean () {
			data.Clear ();
			dataList = null;		
		}

		public override void FinishLoad () {}

		void AutoIncrement(PresencesData o) {
			// Lets the row pick its id from au and keeps the updated counter.
			au = o.AutoIncrement (au);
		}

		virtual public void Save (PresencesData o, bool autoinc = true) {
			if (isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			// With autoinc false the row is stored under whatever id it already has and au is left
			// unchanged, so an id of 0 is also accepted as a key.
			if(autoinc) AutoIncrement (o);
			data [o.id] = o;		
			// Dropping the cached list makes the next Fill include this row.
			dataList = null;
		}

		virtual public bool Delete (PresencesData o) {
			if (isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			// Returns false and leaves the cache alone when no row has this id.
			if(data.ContainsKey(o.id)) {
				data.Remove (o.id);		
				dataList = null;
				return true;
			}
			return false;
		}

		public PresencesData GetByID(Int32 _pk) {
			PresencesData o = null;
			data.TryGetValue (_pk, out o);
			return o;
		}

		#region FILL
		public List<PresencesData> Fill() {
			// Dictionary value order decides the list order, and every caller shares this list
			// until a change resets it.
			if(dataList == null) dataList = new List<PresencesData> (data.Values);
			return dataList;
		}

		public List<Int32> GetIdsList(Predicate<PresencesData> pred) {
			List<Int32> list = new List<Int32>();
			Fill ();
			List<PresencesData> aux = null;
			if(pred == null)
			{
				aux = dataList;
			}
			else
			{
				aux = dataList.FindAll(pred);
			}
			foreach (PresencesData o in aux) {
				list.Add(o.id);
			}
			return list;
		}

		public delegate void UpdateFunction(PresencesData obj);
		public PresencesData GetData(Predicate<PresencesData> pred, Comparison<PresencesData> comp = null, bool isShuffle = false) {
			
			// Sorting or shuffling runs on all matches before the cap of 1, so comp decides which
			// row comes back.
			var ret = FillData(pred, comp, 1, isShuffle);
			if(ret.Count > 0)
			{
				return ret[0];
			}
			return null;
		}

		public List<PresencesData> FillData(Predicate<PresencesData> pred, Comparison<PresencesData> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<PresencesData> list = new List<PresencesData>();
			if(pred != null)
			{
				Fill();
				// A single unordered result is found with Find, which stops at the first match.
				if(limit == 1 && !isShuffle && comp == null)
				{
					var elemet = dataList.Find(pred);
					if(elemet != null) list.Add(elemet);
				}
				else
				{
					list.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				list.AddRange(Fill());
			}
			// When shuffling, comp is never applied.
			if(isShuffle)
			{
				Extensions.Shuffle(list);		
			}
			else if(comp != null)
			{
				list.Sort(comp);
			}
			// A limit of 0 or less keeps every row.
			if(limit > 0 && limit < list.Count)
			{
				list.RemoveRange(limit, list.Count - limit);
			}
			return list;
		}

		public void UpdateData(UpdateFunction _updateFunc, Predicate<PresencesData> pred)
		{
			Fill();
			List<PresencesData> aux = null;
			if(pred == null)
			{
				aux = dataList;
			}
			else
			{
				aux = dataList.FindAll(pred);
			}
			if(_updateFunc != null)
			{
				foreach(var o in aux)
				{
					_updateFunc(o);
				}
			}
		}

		public void DeleteData(Predicate<PresencesData> pred)
		{
			Fill();
			List<PresencesData> aux = null;
			if(pred == null)
			{
				aux = dataList;
			}
			else
			{
				aux = dataList.FindAll(pred);
			}
			// aux is a separate list object, and Delete only removes from the dictionary and nulls
			// the field, so this loop runs to the end even when aux is the cached list.
			foreach (var o in aux)
			{
				Delete(o);
			}
		}
		#endregion

		#region Search

		public PresencesData GetByPresence_Viewed(PresenceID _presence_viewed){
			// Returns the first match in dictionary order, or null. The GetLastBy methods below
			// return the last match instead, and the FillBy methods return every match.
			foreach (KeyValuePair<Int32, PresencesData> entry in data) {
				if(entry.Value.presence_viewed == _presence_viewed) return entry.Value;
			}
			return null;
		}

		public PresencesData GetByNum_Viewed(Int32 _num_viewed){
			foreach (KeyValuePair<Int32, PresencesData> entry in data) {
				if(entry.Value.num_viewed == _num_viewed) return entry.Value;
			}
			return null;
		}

		public PresencesData GetLastByPresence_Viewed(PresenceID _presence_viewed){
			PresencesData ret = null;
			foreach (KeyValuePair<Int32, PresencesData> entry in data) {
				if(entry.Value.presence_viewed == _presence_viewed) ret = entry.Value;
			}
			return ret;
		}

		public PresencesData GetLastByNum_Viewed(Int32 _num_viewed){
			PresencesData ret = null;
			foreach (KeyValuePair<Int32, PresencesData> entry in data) {
				if(entry.Value.num_viewed == _num_viewed) ret = entry.Value;
			}
			return ret;
		}

		public List<PresencesData> FillByPresence_Viewed(PresenceID _presence_viewed){
			List<PresencesData> ret = new List<PresencesData>();
			foreach (KeyValuePair<Int32, PresencesData> entry in data) {
				if(entry.Value.presence_viewed == _presence_viewed) ret.Add(entry.Value);
			}
			return ret;
		}

		public List<PresencesData> FillByNum_Viewed(Int32 _num_viewed){
			List<PresencesData> ret = new List<PresencesData>();
			foreach (KeyValuePair<Int32, PresencesData> entry in data) {
				if(entry.Value.num_viewed == _num_viewed) ret.Add(entry.Value);
			}
			return ret;
		}
		#endregion
	}
}
