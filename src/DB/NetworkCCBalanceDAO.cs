/*
 * Defines NetworkCCBalance, one balance row with a tier, a fame-level range, XP and follower
 * rewards, a duration in hours and a video cap. It also defines NetworkCCBalanceDAO, a read-only
 * in-memory table of those rows keyed by id. Loading runs FillTranslator once on the header to map
 * column positions, then ParseData on each row through AddParseData. FormatData and GetColumnNames
 * write the same eight fields in the same order, so their output reads back through
 * FillTranslator. The table answers lookups by id, by predicate or by exact match on any single
 * field, while its Save and Delete refuse changes.
 */
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using DG.Tweening;

namespace DB
{

	// =========================================
	// NetworkCCBalance
	/*
		este es el autoincrement, se actualiza automaticamente en el Save
		acordate de llamar al final del update para que se actualize cuando carga
		busca en el if id y actualiza el codigo de abajo
		Linea:22
			au = int.Parse(p.id.ToString());
	*/
	[System.Serializable]
	public class NetworkCCBalance :  DAOData {
		/// <summary>
		/// The eight fields are serialized by Unity and exposed only through getters, so after
		/// construction a row changes only through ParseData or AutoIncrement. Adding a field means
		/// updating the copy constructor, ParseData, FillTranslator, FormatData and GetColumnNames,
		/// each at the same position.
		/// </summary>
		[UnityEngine.SerializeField]
		private int _id; //id
		[UnityEngine.SerializeField]
		private  TierCC _tier; //tier
		[UnityEngine.SerializeField]
		private int _min_fame_level; //min_fame_level
		[UnityEngine.SerializeField]
		private int _max_fame_level; //max_fame_level
		[UnityEngine.SerializeField]
		private float _xp_reward; //xp_reward
		[UnityEngine.SerializeField]
		private float _followers_reward; //followers_reward
		[UnityEngine.SerializeField]
		private float _duration_in_hours; //duration_in_hours
		[UnityEngine.SerializeField]
		private int _max_video_amount; //max_video_amount

		//  ----------------------
		//  Propiedades
		//  ----------------------

		public  int id {
			get{  return _id;}
		}
		public  TierCC tier {
			get{  return _tier;}
		}
		public  int min_fame_level {
			get{  return _min_fame_level;}
		}
		public  int max_fame_level {
			get{  return _max_fame_level;}
		}
		public float xp_reward {
			get{  return _xp_reward;}
		}
		public float followers_reward {
			get{  return _followers_reward;}
		}
		public float duration_in_hours {
			get{  return _duration_in_hours;}
		}
		public int max_video_amount {
			get{  return _max_video_amount;}
		}

		



		/// <summary>
		/// Leaves every field at its default value; ParseData then fills in the columns that the
		/// translator maps.
		/// </summary>
		public NetworkCCBalance(){
			
		}

		/// <summary>
		/// Copies all eight fields into a new record that carries the same id.
		/// </summary>
		public NetworkCCBalance(NetworkCCBalance o){
			_id=o.id;
			_tier=o.tier;
			_min_fame_level=o.min_fame_level;
			_max_fame_level=o.max_fame_level;
			_xp_reward=o.xp_reward;
			_followers_reward=o.followers_reward;
			_duration_in_hours=o.duration_in_hours;
			_max_video_amount=o.max_video_amount;
		}

		/// <summary>
		/// Returns false, leaving the record unchanged, when the row has fewer tab-separated fields
		/// than numberOfFields; e.g. with numberOfFields 8, a row of 7 fields is rejected.
		/// traductor must hold at least eight entries, read in the order FillTranslator wrote them.
		/// </summary>
		public override bool ParseData(string tsv,  int[] traductor,int numberOfFields){
			string[] fields;

	        fields = tsv.Split ('\t');
	        if(fields.Length<numberOfFields){
	        	Debug.Log("<color=yellow>Wrong parse data NetworkCCBalance "+fields.Length+" "+numberOfFields+"</color>");
	        	return false;	
	        }

	        int i=0;
	        
	        // A negative entry means the header lacked this column, so the field keeps its current
	        // value; i still advances so that the later fields stay aligned.
	        if (traductor[i]>=0)
				_id = parseint (fields [traductor [i]]); //_id
			i++;

	        
	        if (traductor[i]>=0)
				_tier = parseenum<TierCC> (fields [traductor [i]]); //_tier
			i++;

	        
	        if (traductor[i]>=0)
				_min_fame_level = parseint (fields [traductor [i]]); //_min_fame_level
			i++;

	        
	        if (traductor[i]>=0)
				_max_fame_level = parseint (fields [traductor [i]]); //_max_fame_level
			i++;

	        
	        if (traductor[i]>=0)
				_xp_reward = parsefloat (fields [traductor [i]]); //_xp_reward
			i++;

	        
	        if (traductor[i]>=0)
				_followers_reward = parsefloat (fields [traductor [i]]); //_followers_reward
			i++;

	        
	        if (traductor[i]>=0)
				_duration_in_hours = parsefloat (fields [traductor [i]]); //_duration_in_hours
			i++;

	        
	        if (traductor[i]>=0)
				_max_video_amount = parseint (fields [traductor [i]]); //_max_video_amount
			i++;

	        return true;
		}

		/// <summary>
		/// A zero id takes the next value: with au 5 the id becomes 6 and 6 is returned. A set id
		/// at or above the counter pushes the counter past it: id 7 with au 5 returns 8. A set id
		/// below au leaves both unchanged.
		/// </summary>
		public int AutoIncrement(int au){
			if(_id == 0)
				_id = ++au;
			else if(_id >=au)
				au = _id+1;
			return au;
		}

		/// <summary>
		/// Every entry is first reset to -1, then slots 0 to 7 get the header index of each field
		/// name, or -1 if the name is missing. E.g. the tab-separated header tier, id, xp_reward
		/// gives 1, 0, -1, -1, 2, -1, -1, -1 and returns 3. translator needs at least eight slots.
		/// </summary>
		public override int FillTranslator(string campos,   int[] translator){
			// Trim strips outer whitespace, including the trailing tab that GetColumnNames writes,
			// so no empty title is left at the end.
			List<string> titles = new List<string>(campos.Trim().Split('\t'));
			for (int i = 0; i < translator.Length; ++i) {
				translator[i]=-1;
			}
			int position;
			position = 0;
			translator[position]=titles.IndexOf("id");
			position++;
			translator[position]=titles.IndexOf("tier");
			position++;
			translator[position]=titles.IndexOf("min_fame_level");
			position++;
			translator[position]=titles.IndexOf("max_fame_level");
			position++;
			translator[position]=titles.IndexOf("xp_reward");
			position++;
			translator[position]=titles.IndexOf("followers_reward");
			position++;
			translator[position]=titles.IndexOf("duration_in_hours");
			position++;
			translator[position]=titles.IndexOf("max_video_amount");
			position++;
			return titles.Count;
		}

		/// <summary>
		/// Writes the fields in the same order FillTranslator maps them, each followed by a tab, so
		/// the line ends with a tab. The tier goes in through string concatenation, which writes
		/// its enum name.
		/// </summary>
		public override string FormatData(){
			StringBuilder sb = new StringBuilder();
			
			// _id
			sb.Append(_id);
			sb.Append('\t');
			// _tier
			sb.Append(""+_tier);
			sb.Append('\t');
			// _min_fame_level
			sb.Append(_min_fame_level);
			sb.Append('\t');
			// _max_fame_level
			sb.Append(_max_fame_level);
			sb.Append('\t');
			// _xp_reward
			sb.Append(_xp_reward);
			sb.Append('\t');
			// _followers_reward
			sb.Append(_followers_reward);
			sb.Append('\t');
			// _duration_in_hours
			sb.Append(_duration_in_hours);
			sb.Append('\t');
			// _max_video_amount
			sb.Append(_max_video_amount);
			sb.Append('\t');

			return sb.ToString();
		}

		/// <summary>
		/// Produces the header that matches FormatData's column order, also ending with a tab that
		/// FillTranslator trims away.
		/// </summary>
		public override string GetColumnNames(){
			StringBuilder sb = new StringBuilder();
			
			// _id
			sb.Append( "id"); // _id
			sb.Append('\t');		// _tier
			sb.Append( "tier"); // _tier
			sb.Append('\t');		// _min_fame_level
			sb.Append( "min_fame_level"); // _min_fame_level
			sb.Append('\t');		// _max_fame_level
			sb.Append( "max_fame_level"); // _max_fame_level
			sb.Append('\t');		// _xp_reward
			sb.Append( "xp_reward"); // _xp_reward
			sb.Append('\t');		// _followers_reward
			sb.Append( "followers_reward"); // _followers_reward
			sb.Append('\t');		// _duration_in_hours
			sb.Append( "duration_in_hours"); // _duration_in_hours
			sb.Append('\t');		// _max_video_amount
			sb.Append( "max_video_amount"); // _max_video_amount
			sb.Append('\t');

			return sb.ToString();
		}


	}
	/// <summary>
	/// Init sets isReadOnly to true, so rows enter only through AddParseData during loading. Save,
	/// Delete and DeleteData with any match throw ArgumentException.
	/// </summary>
	public class NetworkCCBalanceDAO  : DAOTable<NetworkCCBalance>{

		DAO db;
		Dictionary<int,NetworkCCBalance> data; 

		/// <summary>
		/// Init runs after the dictionary is created, and dataList starts null so that the first
		/// Fill builds it.
		/// </summary>
		public NetworkCCBalanceDAO(DAO _db) {
			db=_db;
			data= new Dictionary<int,NetworkCCBalance>();
			dataList=null;
			Init();
		}	

		protected override void Init(){
			tableName = "NetworkCCBalance";
			isReadOnly = true;
		}

		public override int FillTranslator(string campos,  int[] translator){
			NetworkCCBalance o = new NetworkCCBalance();
			return o.FillTranslator(campos,  translator);
		}

		/// <summary>
		/// Each parsed row is stored under its id, replacing any earlier row with that id. au
		/// follows the highest id; e.g. rows 2, 7 and 3 leave it at 7.
		/// </summary>
		public override void AddParseData(string lineData,  int[] translator,int numberOfFields){
	        NetworkCCBalance o =new NetworkCCBalance();
	        if(!o.ParseData(lineData, translator, numberOfFields))
	        	return;
	        data[o.id] = o;
	        if(o.id>au)
	          au = o.id;
		}

		public override List<NetworkCCBalance> GetListData(){
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat(){
			NetworkCCBalance o =new NetworkCCBalance();
			return o.GetColumnNames();
		}

		/// <summary>
		/// Clears the rows and the cache only; au keeps its value.
		/// </summary>
		public override void Clean(){
			data.Clear();
			dataList=null;
		}

		public override void FinishLoad() {
			// Add here logic to execute on table load finish

		}



		/// <summary>
		/// Passes the counter to the record and stores what it returns; it is reached only from
		/// Save, which on this table throws first.
		/// </summary>
		private void AutoIncrement(NetworkCCBalance o){
			au = o.AutoIncrement(au);
		}

		/// <summary>
		/// On this read-only table this always throws before touching au or the data.
		/// </summary>
		public virtual void Save(NetworkCCBalance o, bool autoinc=true){
			if(isReadOnly)
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if(autoinc)
				AutoIncrement(o);

			data[o.id] = o;
			dataList=null;
		}

		/// <summary>
		/// Throws on this table even when the id is absent.
		/// </summary>
		public virtual bool Delete(NetworkCCBalance o){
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
		/// Direct dictionary lookup that returns null for an unknown id.
		/// </summary>
		public NetworkCCBalance GetByID(int _pk){
			NetworkCCBalance o=null;
			data.TryGetValue(_pk, out o);
			return o;
		}

		//  ====================================
		// data comunes
		// si cambia dataList ya esta actualizada en el Fill
		public List<NetworkCCBalance> Fill() {
			// The list is built once and reused until Clean sets it to null, because Save and
			// Delete never succeed on this table.
			if(dataList==null){
				dataList = data.Values.ToList();
			}
			return dataList;
		}

		//  ====================================

		public List<int> GetIdsList(Predicate<NetworkCCBalance> pred) {
			// A null predicate returns all ids, in the cached list's order.
			List<int> temp = new List<int>();
			Fill();
			List<NetworkCCBalance> dl=null;
			if(pred==null)
				dl=dataList;
			else
				dl = dataList.FindAll(pred);

			foreach (NetworkCCBalance obj in dl) {
				temp.Add(obj.id);
			}

			return temp;
		}

		/// <summary>
		/// Passes limit 1, so FillData returns at most one row, sorted or shuffled first when asked;
		/// this picks that element. An empty result gives null.
		/// </summary>
		public NetworkCCBalance GetData(Predicate<NetworkCCBalance> pred, Comparison<NetworkCCBalance> comp = null, bool isShuffle = false) {
			List<NetworkCCBalance> temp = FillData(pred, comp, 1, isShuffle);
			return temp.Count > 0 ? temp[0] : null;
		}

		/// <summary>
		/// With a predicate, limit 1 and neither comp nor shuffle, Find returns only the first
		/// match; otherwise all matches are collected. Shuffle takes precedence over comp. Any
		/// positive limit trims; e.g. limit 2 over four matches keeps the first two after sorting.
		/// </summary>
		public List<NetworkCCBalance> FillData(Predicate<NetworkCCBalance> pred, Comparison<NetworkCCBalance> comp = null, int limit = -1, bool isShuffle = false) {
			List<NetworkCCBalance> temp = new List<NetworkCCBalance>();
			if(pred!=null){

				Fill();

				// // si es uno solo, encuentra solo uno y devuelve
				if(limit == 1 && !isShuffle && comp== null){
					NetworkCCBalance one = dataList.Find(pred);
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

		public delegate void UpdateFunction(NetworkCCBalance obj);

		/// <summary>
		/// The callback edits the cached objects, which are the same instances the dictionary
		/// holds, so the changes show in every lookup; a null callback does nothing.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<NetworkCCBalance> pred){
			
			Fill();
			List<NetworkCCBalance> dl=null;
			if(pred==null)
				dl=dataList;
			else
				dl = dataList.FindAll(pred);

			if( _updateFunc !=null){
				foreach (NetworkCCBalance obj in dl) {
					_updateFunc( obj);
				}
			}
		}

		/// <summary>
		/// Throws on the first matching row because Delete refuses read-only tables; with no
		/// matches it returns without error.
		/// </summary>
		public void DeleteData(Predicate<NetworkCCBalance> pred) {
			Fill();
			List<NetworkCCBalance> dl=null;
			if(pred==null)
				dl=dataList;
			else
				dl = dataList.FindAll(pred);

			foreach (NetworkCCBalance obj in dl) {
				Delete(obj);
			}
		}
		//  ====================================
		//  ====================================
		//  ====================================

		public NetworkCCBalance GetByTier(TierCC _tier){
			// Returns the first row with this tier in the dictionary's enumeration order, or null;
			// the other GetBy methods do the same for their own field.
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.tier==_tier)
					return entry.Value;
			}
			return null;
		}

		public NetworkCCBalance GetByMin_Fame_Level(int _min_fame_level){
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.min_fame_level==_min_fame_level)
					return entry.Value;
			}
			return null;
		}

		public NetworkCCBalance GetByMax_Fame_Level(int _max_fame_level){
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.max_fame_level==_max_fame_level)
					return entry.Value;
			}
			return null;
		}

		/// <summary>
		/// Float fields are compared with ==, so the argument must equal the parsed value exactly
		/// for a row to match.
		/// </summary>
		public NetworkCCBalance GetByXp_Reward(float _xp_reward){
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.xp_reward==_xp_reward)
					return entry.Value;
			}
			return null;
		}

		public NetworkCCBalance GetByFollowers_Reward(float _followers_reward){
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.followers_reward==_followers_reward)
					return entry.Value;
			}
			return null;
		}

		public NetworkCCBalance GetByDuration_In_Hours(float _duration_in_hours){
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.duration_in_hours==_duration_in_hours)
					return entry.Value;
			}
			return null;
		}

		public NetworkCCBalance GetByMax_Video_Amount(int _max_video_amount){
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.max_video_amount==_max_video_amount)
					return entry.Value;
			}
			return null;
		}

		/// <summary>
		/// Scans every row and keeps the last match, or returns null if there is none; the
		/// GetLastBy methods below repeat this for each field.
		/// </summary>
		public NetworkCCBalance GetLastByTier(TierCC _tier){
			NetworkCCBalance res=null;
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.tier==_tier)
					res = entry.Value;
			}
			return res;
		}

		public NetworkCCBalance GetLastByMin_Fame_Level(int _min_fame_level){
			NetworkCCBalance res=null;
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.min_fame_level==_min_fame_level)
					res = entry.Value;
			}
			return res;
		}

		public NetworkCCBalance GetLastByMax_Fame_Level(int _max_fame_level){
			NetworkCCBalance res=null;
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.max_fame_level==_max_fame_level)
					res = entry.Value;
			}
			return res;
		}

		public NetworkCCBalance GetLastByXp_Reward(float _xp_reward){
			NetworkCCBalance res=null;
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.xp_reward==_xp_reward)
					res = entry.Value;
			}
			return res;
		}

		public NetworkCCBalance GetLastByFollowers_Reward(float _followers_reward){
			NetworkCCBalance res=null;
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.followers_reward==_followers_reward)
					res = entry.Value;
			}
			return res;
		}

		public NetworkCCBalance GetLastByDuration_In_Hours(float _duration_in_hours){
			NetworkCCBalance res=null;
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.duration_in_hours==_duration_in_hours)
					res = entry.Value;
			}
			return res;
		}

		public NetworkCCBalance GetLastByMax_Video_Amount(int _max_video_amount){
			NetworkCCBalance res=null;
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.max_video_amount==_max_video_amount)
					res = entry.Value;
			}
			return res;
		}

		/// <summary>
		/// Collects every row with this tier into a new list, which is empty when none match; the
		/// FillBy methods after it differ only in the field compared.
		/// </summary>
		public List<NetworkCCBalance> FillByTier(TierCC _tier) {
			List<NetworkCCBalance> res=new List<NetworkCCBalance>();
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.tier==_tier)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<NetworkCCBalance> FillByMin_Fame_Level(int _min_fame_level) {
			List<NetworkCCBalance> res=new List<NetworkCCBalance>();
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.min_fame_level==_min_fame_level)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<NetworkCCBalance> FillByMax_Fame_Level(int _max_fame_level) {
			List<NetworkCCBalance> res=new List<NetworkCCBalance>();
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.max_fame_level==_max_fame_level)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<NetworkCCBalance> FillByXp_Reward(float _xp_reward) {
			List<NetworkCCBalance> res=new List<NetworkCCBalance>();
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.xp_reward==_xp_reward)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<NetworkCCBalance> FillByFollowers_Reward(float _followers_reward) {
			List<NetworkCCBalance> res=new List<NetworkCCBalance>();
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.followers_reward==_followers_reward)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<NetworkCCBalance> FillByDuration_In_Hours(float _duration_in_hours) {
			List<NetworkCCBalance> res=new List<NetworkCCBalance>();
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.duration_in_hours==_duration_in_hours)
					res.Add(entry.Value);
			}
			return res;
		}
		public List<NetworkCCBalance> FillByMax_Video_Amount(int _max_video_amount) {
			List<NetworkCCBalance> res=new List<NetworkCCBalance>();
			foreach (KeyValuePair<int,NetworkCCBalance> entry in data){
				if (entry.Value.max_video_amount==_max_video_amount)
					res.Add(entry.Value);
			}
			return res;
		}




	}
}
