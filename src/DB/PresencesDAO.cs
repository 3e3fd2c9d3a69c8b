/*
 * Keeps Presences rows in memory, keyed by PresenceID and loaded from tab-separated text.
 * FillTranslator maps the header columns once, then AddParseData parses and stores each line.
 * Queries go through Fill, which builds a cached list from the dictionary only when the cache is
 * null. Every change to the dictionary sets that cache back to null so the next Fill rebuilds it.
 * Init marks the table read-only, so Save and Delete throw an ArgumentException while that flag
 * stays set.
 */
namespace DB {
	using System;
	using System.Collections.Generic;

	public class PresencesDAO : DAOTable<Presences> {
		DAO db;
		/// <summary>
		/// This is the primary store; dataList only caches its values and is rebuilt on demand.
		/// </summary>
		Dictionary<PresenceID, Presences> data;
		public PresencesDAO (DAO _db) {
			db = _db;
			data = new Dictionary<PresenceID, Presences> ();
			dataList = null;
			Init ();
		}

		protected override void Init () {
			tableName = "Presences";
			isReadOnly = true;
		}

		public override int FillTranslator (String campos, int[] translator) {
			var o = new Presences ();
			return o.FillTranslator (campos, translator);
		}

		public override void AddParseData (String lineData, int[] translator, int numberOfFields) {
			var o = new Presences ();
			if (!o.ParseData (lineData, translator, numberOfFields)) return;
			// A line that fails to parse is dropped, and a later line with an id already present
			// replaces the earlier row.
			data [o.id] = o;
		}

		public override List<Presences> GetListData () {
			return new List<Presences> (data.Values);
		}

		public override String GetColumnNamesFormat () {
			var o = new Presences ();
			return o.GetColumnNames ();
		}

		public override void Clean () {
			data.Clear ();
			dataList = null;		
		}

		public override void FinishLoad () {}

		void AutoIncrement(Presences o) {}

		virtual public void Save (Presences o, bool autoinc = true) {
			if (isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if(autoinc) AutoIncrement (o);
			data [o.id] = o;		
			dataList = null;
		}

		virtual public bool Delete (Presences o) {
			if (isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if(data.ContainsKey(o.id)) {
				data.Remove (o.id);		
				dataList = null;
				return true;
			}
			return false;
		}

		public Presences GetByID(PresenceID _pk) {
			Presences o = null;
			data.TryGetValue (_pk, out o);
			return o;
		}

		#region FILL
		public List<Presences> Fill() {
			// Returns the cached list itself, not a copy, so a caller's changes to it stay in the
			// cache until Save or Delete clears it.
			if(dataList == null) dataList = new List<Presences> (data.Values);
			return dataList;
		}

		public List<PresenceID> GetIdsList(Predicate<Presences> pred) {
			List<PresenceID> list = new List<PresenceID>();
			Fill ();
			List<Presences> aux = null;
			if(pred == null)
			{
				aux = dataList;
			}
			else
			{
				aux = dataList.FindAll(pred);
			}
			foreach (Presences o in aux) {
				list.Add(o.id);
			}
			return list;
		}

		public delegate void UpdateFunction(Presences obj);
		/// <summary>
		/// Calls FillData with a limit of 1 and returns its only element, or null when nothing
		/// matches.
		/// </summary>
		public Presences GetData(Predicate<Presences> pred, Comparison<Presences> comp = null, bool isShuffle = false) {
			
			var ret = FillData(pred, comp, 1, isShuffle);
			if(ret.Count > 0)
			{
				return ret[0];
			}
			return null;
		}

		public List<Presences> FillData(Predicate<Presences> pred, Comparison<Presences> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<Presences> list = new List<Presences>();
			if(pred != null)
			{
				Fill();
				// With one result wanted and no reordering, Find stops at the first match instead
				// of collecting all of them.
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
			// Shuffling takes precedence, so a comparison passed together with isShuffle is
			// ignored.
			if(isShuffle)
			{
				Extensions.Shuffle(list);		
			}
			else if(comp != null)
			{
				list.Sort(comp);
			}
			// Only a positive limit truncates. For example, 10 matches with limit 3 keep the first
			// 3 through RemoveRange(3, 7), while the default of -1 returns them all.
			if(limit > 0 && limit < list.Count)
			{
				list.RemoveRange(limit, list.Count - limit);
			}
			return list;
		}

		public void UpdateData(UpdateFunction _updateFunc, Predicate<Presences> pred)
		{
			Fill();
			List<Presences> aux = null;
			if(pred == null)
			{
				// With no predicate the callback runs on every row of the cached list, and the
				// rows are changed in place.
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

		public void DeleteData(Predicate<Presences> pred)
		{
			Fill();
			List<Presences> aux = null;
			if(pred == null)
			{
				aux = dataList;
			}
			else
			{
				aux = dataList.FindAll(pred);
			}
			foreach (var o in aux)
			{
				// Each Delete repeats the read-only check, so while isReadOnly is set the first
				// row reached throws.
				Delete(o);
			}
		}
		#endregion

		#region Search

		public Presences GetByRepeatable(Boolean _repeatable){
			// Scans linearly and returns the first match in dictionary enumeration order, or null.
			foreach (KeyValuePair<PresenceID, Presences> entry in data) {
				if(entry.Value.repeatable == _repeatable) return entry.Value;
			}
			return null;
		}

		public Presences GetLastByRepeatable(Boolean _repeatable){
			Presences ret = null;
			foreach (KeyValuePair<PresenceID, Presences> entry in data) {
				// Each match overwrites ret, so the result is the last match in enumeration order.
				if(entry.Value.repeatable == _repeatable) ret = entry.Value;
			}
			return ret;
		}

		public List<Presences> FillByRepeatable(Boolean _repeatable){
			List<Presences> ret = new List<Presences>();
			foreach (KeyValuePair<PresenceID, Presences> entry in data) {
				if(entry.Value.repeatable == _repeatable) ret.Add(entry.Value);
			}
			return ret;
		}
		#endregion
	}
}
