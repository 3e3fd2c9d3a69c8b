/*
 * Keeps every PurchasedItems row in a dictionary keyed by int id, loaded from tab-separated lines
 * and editable through Save and Delete. The counter au, raised by AddParseData and advanced by
 * Save, supplies ids for new rows. A cached list built by Fill serves FillData, GetData,
 * GetIdsList, UpdateData and DeleteData. Any change to the dictionary resets the cache to null so
 * the next Fill sees current rows. The Search methods bypass the cache and match one column at a
 * time.
 */
namespace DB {
	using System;
	using System.Collections.Generic;

	public class PurchasedItemsDAO : DAOTable<PurchasedItems> {
		DAO db;
		/// <summary>
		/// Values are the same objects handed out by queries, so edits to a returned row change the
		/// stored row.
		/// </summary>
		Dictionary<Int32, PurchasedItems> data;
		public PurchasedItemsDAO (DAO _db) {
			db = _db;
			data = new Dictionary<Int32, PurchasedItems> ();
			dataList = null;
			Init ();
		}

		protected override void Init () {
			tableName = "PurchasedItems";
			isReadOnly = false;
		}

		public override int FillTranslator (String campos, int[] translator) {
			var o = new PurchasedItems ();
			return o.FillTranslator (campos, translator);
		}

		public override void AddParseData (String lineData, int[] translator, int numberOfFields) {
			var o = new PurchasedItems ();
			if (!o.ParseData (lineData, translator, numberOfFields)) return;
			data [o.id] = o;
			// A later line with the same id overwrites the earlier one; au ends at the largest id
			// read.
			if(o.id > au) au = o.id;
		}

		public override List<PurchasedItems> GetListData () {
			return new List<PurchasedItems> (data.Values);
		}

		public override String GetColumnNamesFormat () {
			var o = new PurchasedItems ();
			return o.GetColumnNames ();
		}

		public override void Clean () {
			data.Clear ();
			dataList = null;		
		}

		public override void FinishLoad () {}

		void AutoIncrement(PurchasedItems o) {
			au = o.AutoIncrement (au);
		}

		virtual public void Save (PurchasedItems o, bool autoinc = true) {
			if (isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			// The row fixes its id from au first, so the dictionary key below is the assigned id.
			if(autoinc) AutoIncrement (o);
			data [o.id] = o;		
			dataList = null;
		}

		virtual public bool Delete (PurchasedItems o) {
			if (isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			// A row missing from the dictionary yields false and the cache stays valid.
			if(data.ContainsKey(o.id)) {
				data.Remove (o.id);		
				dataList = null;
				return true;
			}
			return false;
		}

		public PurchasedItems GetByID(Int32 _pk) {
			PurchasedItems o = null;
			data.TryGetValue (_pk, out o);
			return o;
		}

		#region FILL
		public List<PurchasedItems> Fill() {
			if(dataList == null) dataList = new List<PurchasedItems> (data.Values);
			// The list is built only when the cache is null and is returned itself rather than
			// copied.
			return dataList;
		}

		public List<Int32> GetIdsList(Predicate<PurchasedItems> pred) {
			List<Int32> list = new List<Int32>();
			Fill ();
			List<PurchasedItems> aux = null;
			if(pred == null)
			{
				aux = dataList;
			}
			else
			{
				aux = dataList.FindAll(pred);
			}
			foreach (PurchasedItems o in aux) {
				list.Add(o.id);
			}
			return list;
		}

		public delegate void UpdateFunction(PurchasedItems obj);
		public PurchasedItems GetData(Predicate<PurchasedItems> pred, Comparison<PurchasedItems> comp = null, bool isShuffle = false) {
			
			// FillData does the work with a limit of 1; an empty result becomes null.
			var ret = FillData(pred, comp, 1, isShuffle);
			if(ret.Count > 0)
			{
				return ret[0];
			}
			return null;
		}

		public List<PurchasedItems> FillData(Predicate<PurchasedItems> pred, Comparison<PurchasedItems> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<PurchasedItems> list = new List<PurchasedItems>();
			if(pred != null)
			{
				Fill();
				// With no ordering and one row wanted, Find returns the first match without
				// building a full list.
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
			// Shuffle wins over comp, which is skipped whenever isShuffle is true.
			if(isShuffle)
			{
				Extensions.Shuffle(list);		
			}
			else if(comp != null)
			{
				list.Sort(comp);
			}
			// For example, 5 rows and limit 2 remove 3 starting at index 2; a limit of the list's
			// size or more removes nothing.
			if(limit > 0 && limit < list.Count)
			{
				list.RemoveRange(limit, list.Count - limit);
			}
			return list;
		}

		public void UpdateData(UpdateFunction _updateFunc, Predicate<PurchasedItems> pred)
		{
			Fill();
			List<PurchasedItems> aux = null;
			if(pred == null)
			{
				aux = dataList;
			}
			else
			{
				aux = dataList.FindAll(pred);
			}
			// A null callback does nothing. Rows are changed in place, so the dictionary and cache
			// see the edits without a Save.
			if(_updateFunc != null)
			{
				foreach(var o in aux)
				{
					_updateFunc(o);
				}
			}
		}

		public void DeleteData(Predicate<PurchasedItems> pred)
		{
			Fill();
			List<PurchasedItems> aux = null;
			if(pred == null)
			{
				aux = dataList;
			}
			else
			{
				aux = dataList.FindAll(pred);
			}
			// Each row goes through Delete, which removes it from the dictionary and clears the
			// cache; iteration continues over aux unaffected.
			foreach (var o in aux)
			{
				Delete(o);
			}
		}
		#endregion

		#region Search

		public PurchasedItems GetByItem_Id(String _item_id){
			foreach (KeyValuePair<Int32, PurchasedItems> entry in data) {
				// String equality compares values, so a null argument matches rows whose item_id
				// is null.
				if(entry.Value.item_id == _item_id) return entry.Value;
			}
			return null;
		}

		public PurchasedItems GetByAmount(Int32 _amount){
			foreach (KeyValuePair<Int32, PurchasedItems> entry in data) {
				if(entry.Value.amount == _amount) return entry.Value;
			}
			return null;
		}

		public PurchasedItems GetByPurchase_Date(float _purchase_date){
			foreach (KeyValuePair<Int32, PurchasedItems> entry in data) {
				// Uses exact float equality, so only a stored date equal to the argument matches.
				if(entry.Value.purchase_date == _purchase_date) return entry.Value;
			}
			return null;
		}

		public PurchasedItems GetLastByItem_Id(String _item_id){
			PurchasedItems ret = null;
			foreach (KeyValuePair<Int32, PurchasedItems> entry in data) {
				// Each later match replaces ret, so the row returned is the last in dictionary
				// enumeration order.
				if(entry.Value.item_id == _item_id) ret = entry.Value;
			}
			return ret;
		}

		public PurchasedItems GetLastByAmount(Int32 _amount){
			PurchasedItems ret = null;
			foreach (KeyValuePair<Int32, PurchasedItems> entry in data) {
				if(entry.Value.amount == _amount) ret = entry.Value;
			}
			return ret;
		}

		public PurchasedItems GetLastByPurchase_Date(float _purchase_date){
			PurchasedItems ret = null;
			foreach (KeyValuePair<Int32, PurchasedItems> entry in data) {
				if(entry.Value.purchase_date == _purchase_date) ret = entry.Value;
			}
			return ret;
		}

		public List<PurchasedItems> FillByItem_Id(String _item_id){
			List<PurchasedItems> ret = new List<PurchasedItems>();
			foreach (KeyValuePair<Int32, PurchasedItems> entry in data) {
				// Collects every match in dictionary order; an empty list means none matched.
				if(entry.Value.item_id == _item_id) ret.Add(entry.Value);
			}
			return ret;
		}

		public List<PurchasedItems> FillByAmount(Int32 _amount){
			List<PurchasedItems> ret = new List<PurchasedItems>();
			foreach (KeyValuePair<Int32, PurchasedItems> entry in data) {
				if(entry.Value.amount == _amount) ret.Add(entry.Value);
			}
			return ret;
		}

		public List<PurchasedItems> FillByPurchase_Date(float _purchase_date){
			List<PurchasedItems> ret = new List<PurchasedItems>();
			foreach (KeyValuePair<Int32, PurchasedItems> entry in data) {
				if(entry.Value.purchase_date == _purchase_date) ret.Add(entry.Value);
			}
			return ret;
		}
		#endregion
	}
}
