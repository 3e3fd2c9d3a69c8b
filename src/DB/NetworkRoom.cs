/*
 * Holds rows of a table of rooms, read from and written as tab-separated text, and keeps them in
 * memory keyed by id. FillTranslator first turns a header line into an index map from each known
 * field to its column. AddParseData then parses each data line through that map, stores the row
 * and raises the au counter to the highest id seen. FormatData and GetColumnNames write the same
 * eight fields in one fixed order. NetworkRoomDAO answers lookups by id, predicate or single
 * field, caching the dictionary's values in dataList until Save, Delete or Clean sets it back to
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace DB{
	[System.Serializable]
	public class NetworkRoom: DAOData{


		[SerializeField]
		private int _id;

		[SerializeField]
		private string _room_name;

		[SerializeField]
		private string _room_scene;

		[SerializeField]
		private int _room_level;

		[SerializeField]
		private int _fame_level;

		[SerializeField]
		private string _mission_name;

		[SerializeField]
		private float _currency;

		[SerializeField]
		private float _building_time_in_days;


		public int id{ 
			get { return _id; } 
		}

		public string room_name{ 
			get { return _room_name; } 
		}

		public string room_scene{ 
			get { return _room_scene; } 
		}

		public int room_level{ 
			get { return _room_level; } 
		}

		public int fame_level{ 
			get { return _fame_level; } 
		}

		public string mission_name{ 
			get { return _mission_name; } 
		}

		public float currency{ 
			get { return _currency; } 
		}

		public float building_time_in_days{ 
			get { return _building_time_in_days; } 
		}


		public NetworkRoom() {}
		/// <summary>
		/// Copies all eight fields one by one; the strings are shared by reference, which is
		/// harmless because strings are immutable.
		/// </summary>
		public NetworkRoom(NetworkRoom o) {
			_id = o.id;
			_room_name = o.room_name;
			_room_scene = o.room_scene;
			_room_level = o.room_level;
			_fame_level = o.fame_level;
			_mission_name = o.mission_name;
			_currency = o.currency;
			_building_time_in_days = o.building_time_in_days;
		}

		/// <summary>
		/// traductor holds, for each field in declaration order, the column index in the line, or
		/// -1 when the header lacked that column; such a field keeps its current value. For header
		/// "room_name\tid" and line "Lobby\t7", traductor starts {1, 0, -1, ...}, so _id becomes 7
		/// and _room_name becomes "Lobby". traductor needs at least eight entries.
		/// </summary>
		public override bool ParseData(string tsv, int[] traductor, int numberOfFields){
			string[] datos = tsv.Split ('\t');

			// A line with fewer columns than expected is logged and rejected, and false tells the
			// caller to skip it; extra columns are ignored.
			if (datos.Length < numberOfFields) {
				Debug.Log ("<color=yellow>Wrong parse data NetworkRoom "+datos.Length+" "+numberOfFields+"</color>");
				return false;
			}
			// p walks traductor in the same field order that FillTranslator fills it, so the two
			// sequences must change together.
			int p = 0;

			if (traductor[p] >= 0)
				_id = parseint(datos [traductor[p]]);
			p++;

			if (traductor[p] >= 0)
				_room_name = parsestring(datos [traductor[p]]);
			p++;

			if (traductor[p] >= 0)
				_room_scene = parsestring(datos [traductor[p]]);
			p++;

			if (traductor[p] >= 0)
				_room_level = parseint(datos [traductor[p]]);
			p++;

			if (traductor[p] >= 0)
				_fame_level = parseint(datos [traductor[p]]);
			p++;

			if (traductor[p] >= 0)
				_mission_name = parsestring(datos [traductor[p]]);
			p++;

			if (traductor[p] >= 0)
				_currency = parsefloat(datos [traductor[p]]);
			p++;

			if (traductor[p] >= 0)
				_building_time_in_days = parsefloat(datos [traductor[p]]);
			p++;

			return true;
		}

		/// <summary>
		/// Gives a row with id 0 the number after au and returns the counter to keep. With au 5: id
		/// 0 becomes 6 and 6 is returned; id 9 returns 10; id 3 leaves 5 unchanged.
		/// </summary>
		public int AutoIncrement(int au){
			if (_id == 0) {
				au = au + 1;
				_id = au;
			} else if (_id >= au) {
				au = _id + 1;
			}
			return au;
		}


		/// <summary>
		/// Maps the header's column names onto this row's field order in translator and returns how
		/// many columns the header has. Trim drops the trailing tab that GetColumnNames writes, so
		/// no empty name is counted.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator){

			List<string> listaAttribs = new List<string>(campos.Trim().Split('\t'));


			// Every slot is reset to -1 first, so slots beyond the eight fields, and fields whose
			// name is absent (IndexOf gives -1), read as missing.
			for (int i=0; i < translator.Length; i++) {
				translator [i] = -1;
			}


			int p=0;
			translator[p]= listaAttribs.IndexOf ("id");
			p++;
			translator[p]= listaAttribs.IndexOf ("room_name");
			p++;
			translator[p]= listaAttribs.IndexOf ("room_scene");
			p++;
			translator[p]= listaAttribs.IndexOf ("room_level");
			p++;
			translator[p]= listaAttribs.IndexOf ("fame_level");
			p++;
			translator[p]= listaAttribs.IndexOf ("mission_name");
			p++;
			translator[p]= listaAttribs.IndexOf ("currency");
			p++;
			translator[p]= listaAttribs.IndexOf ("building_time_in_days");
			p++;

			return listaAttribs.Count;
		}
				
		/// <summary>
		/// Writes the fields in GetColumnNames order, each followed by a tab, so the line ends with
		/// a tab. Newlines inside strings become a backslash and n to keep one row per line, and
		/// null strings write as empty. Numbers use StringBuilder's default formatting for the
		/// current culture.
		/// </summary>
		public override string FormatData(){
			System.Text.StringBuilder tsv = new System.Text.StringBuilder ();

			tsv.Append (_id);
			tsv.Append ('\t');
			if (_room_name != null)
				tsv.Append (_room_name.Replace("\n", "\\n"));
			tsv.Append ('\t');
			if (_room_scene != null)
				tsv.Append (_room_scene.Replace("\n", "\\n"));
			tsv.Append ('\t');
			tsv.Append (_room_level);
			tsv.Append ('\t');
			tsv.Append (_fame_level);
			tsv.Append ('\t');
			if (_mission_name != null)
				tsv.Append (_mission_name.Replace("\n", "\\n"));
			tsv.Append ('\t');
			tsv.Append (_currency);
			tsv.Append ('\t');
			tsv.Append (_building_time_in_days);
			tsv.Append ('\t');

			return tsv.ToString();
		}

		/// <summary>
		/// Header line in the same column order as FormatData, also ending with a tab.
		/// </summary>
		public override string GetColumnNames(){

			System.Text.StringBuilder tsv = new System.Text.StringBuilder ();

			tsv.Append ("id");
			tsv.Append ('\t');
			tsv.Append ("room_name");
			tsv.Append ('\t');
			tsv.Append ("room_scene");
			tsv.Append ('\t');
			tsv.Append ("room_level");
			tsv.Append ('\t');
			tsv.Append ("fame_level");
			tsv.Append ('\t');
			tsv.Append ("mission_name");
			tsv.Append ('\t');
			tsv.Append ("currency");
			tsv.Append ('\t');
			tsv.Append ("building_time_in_days");
			tsv.Append ('\t');

			return tsv.ToString();
		}

	}

	/// <summary>
	/// Keeps NetworkRoom rows keyed by id. Init marks the table read-only, so Save and Delete throw
	/// an ArgumentException while isReadOnly stays true.
	/// </summary>
	public class NetworkRoomDAO : DAOTable<NetworkRoom> {

		private DAO db;


		/// <summary>
		/// Rows by id; a later row with a repeated id replaces the earlier one.
		/// </summary>
		private Dictionary<int, NetworkRoom> data;

		public NetworkRoomDAO(DAO _db){
			db = _db;
			data = new Dictionary<int, NetworkRoom>();
			dataList = null;
			Init ();
		}

		protected override void Init(){
			tableName = "NetworkRoom";
			isReadOnly = true;
		}

		/// <summary>
		/// Uses a throwaway row because the mapping depends only on field order, not on any row
		/// state.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator){

			NetworkRoom _emptyRow = new NetworkRoom ();
			return _emptyRow.FillTranslator (campos, translator);
		}
		/// <summary>
		/// A line that fails parsing is dropped here after ParseData has logged it. au is raised to
		/// the largest id loaded, so an id later assigned by AutoIncrement starts above it.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields){
			NetworkRoom addingO = new NetworkRoom();

			if (!addingO.ParseData(lineData, translator, numberOfFields))
				return;
			data[addingO.id] = addingO;

			if (addingO.id > au) {
				au = addingO.id;
			}
		}

		/// <summary>
		/// Builds a new list on each call, unlike Fill, which hands back the cached one.
		/// </summary>
		public override List<NetworkRoom> GetListData(){
			return data.Values.ToList ();
		}

		public override string GetColumnNamesFormat(){
			NetworkRoom _emptyRow = new NetworkRoom ();

			return _emptyRow.GetColumnNames ();
		}

		/// <summary>
		/// Empties the rows and drops the cache; au is not reset here.
		/// </summary>
		public override void Clean(){

			data.Clear ();
			dataList = null;
		}

		public override void FinishLoad(){}

		private void AutoIncrement(NetworkRoom o){

			au = o.AutoIncrement (au);
		}

		/// <summary>
		/// With autoinc, a row with id 0 receives a fresh id before it is stored; otherwise it is
		/// stored under its current id and replaces any row with that id. Clearing dataList makes
		/// the next Fill rebuild the list.
		/// </summary>
		public virtual void Save(NetworkRoom o, bool autoinc=true){

			if (isReadOnly) {
				throw new System.ArgumentException ("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if (autoinc) {
				AutoIncrement (o);
			}
			data [o.id] = o;

			dataList = null;
		}
		/// <summary>
		/// Matches by id only, so any object carrying a stored id removes that row; returns false
		/// when no row has the id.
		/// </summary>
		public virtual bool Delete(NetworkRoom o){

			if (isReadOnly) {
				throw new System.ArgumentException ("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if (data.ContainsKey (o.id)) {
				data.Remove (o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null when no row has that id.
		/// </summary>
		public NetworkRoom GetByID(int _pk){
			NetworkRoom element = null;
			data.TryGetValue (_pk, out element);
			return element;
		}
		/// <summary>
		/// Builds the cached list on first use and returns that same instance afterwards, so a
		/// caller that changes the list changes the cache. Order follows Dictionary enumeration.
		/// </summary>
		public List<NetworkRoom> Fill(){

			if (dataList == null) {

				dataList = data.Values.ToList ();
			}

			return dataList;
		}
		/// <summary>
		/// A null predicate selects every row; ids come back in cached-list order.
		/// </summary>
		public List<int> GetIdsList(System.Predicate<NetworkRoom> pred){

			List<int> listaId = new List<int> ();
			Fill ();

			List<NetworkRoom> tempL = null;
			if (pred == null) {
				tempL = dataList;
			} else {		
				tempL = dataList.FindAll (pred);
			}

			foreach (NetworkRoom element in tempL) {
				listaId.Add (element.id);
			}

			return listaId;
		}	
		/// <summary>
		/// Returns the single row FillData yields with limit 1, or null when nothing matches.
		/// </summary>
		public NetworkRoom GetData(System.Predicate<NetworkRoom> pred, System.Comparison<NetworkRoom> comp = null, bool isShuffle = false){
			List<NetworkRoom> temp = FillData (pred, comp, 1, isShuffle);

			if (temp.Count > 0)
				return temp[0];

			return null;
		}

		/// <summary>
		/// A null predicate takes all rows. Shuffle wins over comp: when isShuffle is true the
		/// comparison is ignored. The limit is applied after ordering, and zero or a negative value
		/// means no limit. With 10 matches, limit 3 and a comp, the first three in comp order are
		/// returned.
		/// </summary>
		public List<NetworkRoom> FillData(System.Predicate<NetworkRoom> pred, System.Comparison<NetworkRoom> comp = null, int limit = -1, bool isShuffle = false){

			List<NetworkRoom> listaRet = new List<NetworkRoom> ();

			if (pred != null) {
				Fill ();
				// With one result wanted and no reordering, Find stops at the first match instead
				// of collecting every match.
				if (limit == 1 && !isShuffle && comp == null) {
					NetworkRoom encontrado = dataList.Find (pred);

					if (encontrado != null)
						listaRet.Add (encontrado);

				} else {
					listaRet.AddRange (dataList.FindAll (pred));
				}	
			} else {
				listaRet.AddRange (Fill());
			}
			if (isShuffle) {
				listaRet.Shuffle ();
			} else if (comp != null) {
				listaRet.Sort (comp); 
			}

			if (limit > 0 && limit < listaRet.Count) {
				listaRet.RemoveRange (limit, listaRet.Count - limit);
			}

			return listaRet;
		}

		public delegate void UpdateFunction(NetworkRoom obj);

		/// <summary>
		/// Runs _updateFunc on each matching row in place; these are the stored objects, so the
		/// effects persist. A null function does nothing.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, System.Predicate<NetworkRoom> pred){

			Fill ();
			List<NetworkRoom> tempL = null;
			if (pred == null) {
				tempL = dataList;
			} else {		
				tempL = dataList.FindAll (pred);
			}
			if (_updateFunc != null) {
				foreach (NetworkRoom elemento in tempL) {
					_updateFunc(elemento);
				}
			}
		}
		/// <summary>
		/// Calls Delete for each matching row, so a read-only table throws on the first one. With a
		/// null pred, tempL is the old cached list, and Delete only replaces dataList with null
		/// rather than changing that list, so the loop goes on over all rows.
		/// </summary>
		public void DeleteData(System.Predicate<NetworkRoom> pred){
			Fill ();
			List<NetworkRoom> tempL = null;
			if (pred == null) {
				tempL = dataList;
			} else {		
				tempL = dataList.FindAll (pred);
			}
			foreach (NetworkRoom elemento in tempL) {
				Delete(elemento);
			}
		}


		/// <summary>
		/// Returns the first row whose room_name equals the argument by ordinal string equality, or
		/// null. The first row follows Dictionary enumeration order, which is not defined. The
		/// other GetBy methods work the same way for their own field.
		/// </summary>
		public NetworkRoom GetByRoom_Name(string _room_name){

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.room_name == _room_name){
					return obj.Value;
				}
			}
			return null;
		}

		public NetworkRoom GetByRoom_Scene(string _room_scene){

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.room_scene == _room_scene){
					return obj.Value;
				}
			}
			return null;
		}

		public NetworkRoom GetByRoom_Level(int _room_level){

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.room_level == _room_level){
					return obj.Value;
				}
			}
			return null;
		}

		public NetworkRoom GetByFame_Level(int _fame_level){

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.fame_level == _fame_level){
					return obj.Value;
				}
			}
			return null;
		}

		public NetworkRoom GetByMission_Name(string _mission_name){

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.mission_name == _mission_name){
					return obj.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Uses exact == on floats, so a value that differs only in its last bit does not match;
		/// GetByBuilding_Time_In_Days does the same.
		/// </summary>
		public NetworkRoom GetByCurrency(float _currency){

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.currency == _currency){
					return obj.Value;
				}
			}
			return null;
		}

		public NetworkRoom GetByBuilding_Time_In_Days(float _building_time_in_days){

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.building_time_in_days == _building_time_in_days){
					return obj.Value;
				}
			}
			return null;
		}


		/// <summary>
		/// Scans every row and keeps the last match in enumeration order, or null; the other
		/// GetLastBy methods repeat this for their own field.
		/// </summary>
		public NetworkRoom GetLastByRoom_Name(string _room_name){
			NetworkRoom _return = null;
			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.room_name == _room_name){
					_return = obj.Value;
				}
			}
			return _return;
		}

		public NetworkRoom GetLastByRoom_Scene(string _room_scene){
			NetworkRoom _return = null;
			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.room_scene == _room_scene){
					_return = obj.Value;
				}
			}
			return _return;
		}

		public NetworkRoom GetLastByRoom_Level(int _room_level){
			NetworkRoom _return = null;
			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.room_level == _room_level){
					_return = obj.Value;
				}
			}
			return _return;
		}

		public NetworkRoom GetLastByFame_Level(int _fame_level){
			NetworkRoom _return = null;
			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.fame_level == _fame_level){
					_return = obj.Value;
				}
			}
			return _return;
		}

		public NetworkRoom GetLastByMission_Name(string _mission_name){
			NetworkRoom _return = null;
			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.mission_name == _mission_name){
					_return = obj.Value;
				}
			}
			return _return;
		}

		public NetworkRoom GetLastByCurrency(float _currency){
			NetworkRoom _return = null;
			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.currency == _currency){
					_return = obj.Value;
				}
			}
			return _return;
		}

		public NetworkRoom GetLastByBuilding_Time_In_Days(float _building_time_in_days){
			NetworkRoom _return = null;
			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.building_time_in_days == _building_time_in_days){
					_return = obj.Value;
				}
			}
			return _return;
		}
		/// <summary>
		/// Collects every row whose field equals the argument into a new list, which is empty when
		/// nothing matches; the other FillBy methods repeat this for their own field.
		/// </summary>
		public List<NetworkRoom> FillByRoom_Name(string _room_name){

			List<NetworkRoom> _list = new List<NetworkRoom>();

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.room_name == _room_name){
					_list.Add (obj.Value);
				}
			}
			return _list;
		}

		public List<NetworkRoom> FillByRoom_Scene(string _room_scene){

			List<NetworkRoom> _list = new List<NetworkRoom>();

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.room_scene == _room_scene){
					_list.Add (obj.Value);
				}
			}
			return _list;
		}

		public List<NetworkRoom> FillByRoom_Level(int _room_level){

			List<NetworkRoom> _list = new List<NetworkRoom>();

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.room_level == _room_level){
					_list.Add (obj.Value);
				}
			}
			return _list;
		}

		public List<NetworkRoom> FillByFame_Level(int _fame_level){

			List<NetworkRoom> _list = new List<NetworkRoom>();

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.fame_level == _fame_level){
					_list.Add (obj.Value);
				}
			}
			return _list;
		}

		public List<NetworkRoom> FillByMission_Name(string _mission_name){

			List<NetworkRoom> _list = new List<NetworkRoom>();

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.mission_name == _mission_name){
					_list.Add (obj.Value);
				}
			}
			return _list;
		}

		public List<NetworkRoom> FillByCurrency(float _currency){

			List<NetworkRoom> _list = new List<NetworkRoom>();

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.currency == _currency){
					_list.Add (obj.Value);
				}
			}
			return _list;
		}

		public List<NetworkRoom> FillByBuilding_Time_In_Days(float _building_time_in_days){

			List<NetworkRoom> _list = new List<NetworkRoom>();

			foreach (KeyValuePair<int, NetworkRoom> obj in data) {
				if(obj.Value.building_time_in_days == _building_time_in_days){
					_list.Add (obj.Value);
				}
			}
			return _list;
		}

	}
		
}
