/*
 * Keeps MissionState records in memory as a table keyed by id, filled row by row from
 * tab-separated text and then queried or edited by callers. Loading goes through FillTranslator,
 * which maps header columns, then AddParseData once per line, which also raises the inherited au
 * counter to the highest id seen. Save and Delete change the dictionary and drop the cached list,
 * which Fill rebuilds on demand, so predicate queries read a list that reflects the latest writes.
 * The GetBy, GetLastBy and FillBy families scan the dictionary directly and never touch the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DB{
/// <summary>
/// The inherited dataList, tableName, isReadOnly and au members are read and written throughout
/// this class.
/// </summary>
public class MissionStateDAO : DAOTable <MissionState> {

	private DAO db;
	/// <summary>
	/// The store of record, one entry per id; a later write with the same id replaces the earlier
	/// object rather than adding a second one.
	/// </summary>
	Dictionary <int,MissionState> data;

	public MissionStateDAO(DAO _db){
		db = _db;
		data = new Dictionary<int, MissionState>();
		// Starting the cache as null makes the first Fill build it from the dictionary.
		dataList = null;
		Init();
	}

	/// <summary>
	/// Marks the table writable, so Save and Delete pass their isReadOnly checks.
	/// </summary>
	protected override void Init () {
		tableName = "MissionState";
		isReadOnly = false;
	}

	/// <summary>
	/// Delegates header mapping to a fresh MissionState and returns its result unchanged;
	/// translator is filled in place and must then be passed to every AddParseData call.
	/// </summary>
	public override int FillTranslator( string campos, int[] translator	){
		return new MissionState().FillTranslator(campos, translator);
	}

	public override void AddParseData (string lineData, int[] translator, int numberOfFields)	{
		MissionState d = new MissionState();
		// A line that fails to parse is dropped without notice: nothing is stored and au is
		// unchanged.
		if (!d.ParseData(lineData, translator, numberOfFields)) return;
		// Indexer assignment, so when the input repeats an id the last line read wins.
		data[d.id] = d;
		// au follows the largest loaded id; loading ids 3, 9 and 4 onto an au of 0 leaves it at 9.
		if (d.id>au){
			au = d.id;
		}
	}

	/// <summary>
	/// Builds a new list on each call, unlike Fill, which hands back the shared cached list.
	/// </summary>
	public override List<MissionState> GetListData () {
		return data.Values.ToList();
	}

	public override string GetColumnNamesFormat()	{
		return new MissionState().GetColumnNames();
	}

	/// <summary>
	/// Empties both the dictionary and the cache; au is not reset here.
	/// </summary>
	public override void Clean () {
		data.Clear();
		dataList = null;
	}
	public override void FinishLoad ()	{}
	/// <summary>
	/// Passes the counter to the record, which may assign its id, and keeps whatever counter value
	/// it returns.
	/// </summary>
	private void AutoIncrement(MissionState o)	{
		au = o.AutoIncrement(au);
	}
	/// <summary>
	/// Inserts or replaces by id; with autoinc false the object is stored under whatever o.id
	/// already holds.
	/// </summary>
	public virtual void Save (MissionState o, bool autoinc = true)	{
		if (isReadOnly){
			throw new ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
		}
		if(autoinc){
		AutoIncrement(o);}

		data[o.id] = o;
		// Dropping the cache makes the next Fill include this object.
		dataList = null;
	}

	/// <summary>
	/// Removes whatever entry is stored under o.id, whether or not it is this same instance;
	/// returns false when no entry has that id.
	/// </summary>
	public virtual  bool Delete(MissionState o)	{
		if (isReadOnly){
			throw new ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
		}
		if(data.ContainsKey(o.id)){
			data.Remove(o.id);
			dataList = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Dictionary lookup; returns null when the id is absent.
	/// </summary>
	public MissionState GetByID( int _pk ){
		MissionState tmp = null;
		data.TryGetValue(_pk, out tmp);
		return tmp;
	}
	/// <summary>
	/// Lazily builds the cached list and returns that very list object, so callers share it until
	/// Save, Delete or Clean set the field back to null.
	/// </summary>
	public	List<MissionState> Fill(){
		if(dataList == null){
			dataList = data.Values.ToList();
		}

		return dataList;
	}

	/// <summary>
	/// With a null predicate every cached record contributes its id; the result is empty when the
	/// table is.
	/// </summary>
	public	List<int> GetIdsList( Predicate<MissionState> pred ){
		List<int> ids = new List<int>();
		Fill();
		List<MissionState> selection = null;
		if(pred == null){
			selection = dataList;
		}else{
			selection = dataList.FindAll(pred);
		}
		foreach(MissionState d in selection ) {
			ids.Add( d.id );
		}
		return ids;
	}
	
	/// <summary>
	/// Asks FillData for at most one item, so with no comparer and no shuffle it takes the Find
	/// shortcut; returns null when nothing matches.
	/// </summary>
	public	MissionState GetData( Predicate<MissionState> pred, Comparison<MissionState> comp = null, bool isShuffle = false  ){
	List<MissionState> list = FillData(pred, comp, 1, isShuffle);
		if(list.Count>0){
			return list[0];
		}
		return null;
	}
	
	/// <summary>
	/// Selection, ordering and trimming run in that order. Example: five matches, a comparer and
	/// limit 2 sort all five, then RemoveRange(2, 3) keeps the first two. A limit of zero or below,
	/// or one not smaller than the count, keeps everything.
	/// </summary>
	public	List<MissionState> FillData( Predicate<MissionState> pred, Comparison<MissionState> comp = null, int limit = -1, bool isShuffle = false ){
		List<MissionState> list = new List<MissionState>();
		if(pred != null){
		Fill();
			// With limit 1 and no ordering requested, Find stops at the first match in cache order
			// instead of collecting all matches.
			if(limit == 1 && isShuffle == false && comp == null){
			MissionState tmp = dataList.Find(pred);
				if(tmp != null){
				list.Add(tmp);
				}
			}
			else
			{
			list.AddRange(dataList.FindAll(pred));
			}
		}
		else
		{
		// Copies the cache into the new list, so the sort or shuffle below never reorders the
		// shared list.
		list.AddRange(Fill());
		}
		// Shuffling takes precedence: comp is ignored whenever isShuffle is true.
		if(isShuffle){
			list.Shuffle();
		}
		else if(comp != null){
			list.Sort(comp);
		}
		if(limit>0 && limit<list.Count){
			list.RemoveRange(limit, list.Count - limit);
		}
		return list;
	}
	
	/// <summary>
	/// Runs the callback on each selected record in place; the cache needs no rebuild because the
	/// dictionary holds the same objects. A null callback does nothing beyond building the cache.
	/// </summary>
	public void UpdateData(UpdateFunction _updateFunc, Predicate<MissionState> pred ){
		Fill();
		List<MissionState> selection = null;
		if(pred == null){
			selection = dataList;
		}else{
			selection = dataList.FindAll(pred);
		}
		if(_updateFunc!=null){
			foreach(MissionState d in selection ) {
				_updateFunc(d);
			}
		}
	}

	/// <summary>
	/// The selection is taken from the cache before deleting starts. Each Delete removes from the
	/// dictionary and nulls the dataList field, but the loop keeps its own reference to the old
	/// list, which is never modified, so enumeration runs to the end. A null predicate deletes
	/// every record.
	/// </summary>
	public void DeleteData(Predicate<MissionState> pred){
		Fill();
		List<MissionState> selection = null;
		if(pred == null){
			selection = dataList;
		}else{
			selection = dataList.FindAll(pred);
		}
		foreach(MissionState d in selection ) {
			Delete(d);
		}
	}

	/// <summary>
	/// Signature of the callback UpdateData applies to each selected record.
	/// </summary>
	public delegate void UpdateFunction(MissionState obj);

	/// <summary>
	/// The GetBy methods scan the dictionary, bypassing the cache, and return the first match in
	/// its enumeration order, or null. Strings compare by value with ==, so a null argument matches
	/// records whose mission_name is null.
	/// </summary>
	public	MissionState GetByMission_Name( string _mission_name ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.mission_name == _mission_name){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByValue( int _value ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.value == _value){
				return tmp.Value;
			}
		}
		return null;
	}
	/// <summary>
	/// Exact float equality: a value reached by a different calculation can miss a stored one that
	/// prints the same.
	/// </summary>
	public	MissionState GetByProgress( float _progress ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.progress == _progress){
				return tmp.Value;
			}
		}
		return null;
	}
	/// <summary>
	/// A flag has only two values, so this returns whichever matching record enumeration reaches
	/// first, not a particular one.
	/// </summary>
	public	MissionState GetByComplete( bool _complete ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.complete == _complete){
				return tmp.Value;
			}
		}
		return null;
	}
	/// <summary>
	/// Same exact float comparison as GetByProgress applies to the date fields.
	/// </summary>
	public	MissionState GetByDate_Created( float _date_created ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_created == _date_created){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByDate_Last_Update( float _date_last_update ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_last_update == _date_last_update){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByDate_Completed( float _date_completed ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_completed == _date_completed){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByTracking( bool _tracking ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.tracking == _tracking){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByDate_Expiry( float _date_expiry ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_expiry == _date_expiry){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByNda( bool _nda ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.nda == _nda){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetBySuccessful( bool _successful ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.successful == _successful){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByReward_Xp( float _reward_xp ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_xp == _reward_xp){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByReward_Karma_Xp( float _reward_karma_xp ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_karma_xp == _reward_karma_xp){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByReward_Currency( float _reward_currency ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_currency == _reward_currency){
				return tmp.Value;
			}
		}
		return null;
	}
	/// <summary>
	/// Enum values compare with ==, so only the identical member matches.
	/// </summary>
	public	MissionState GetByReward_Brand_Id( BrandID _reward_brand_id ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_brand_id == _reward_brand_id){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByReward_Brand_Score( int _reward_brand_score ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_brand_score == _reward_brand_score){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByReward_Youtuber_Id( YoutuberID _reward_youtuber_id ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_youtuber_id == _reward_youtuber_id){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByReward_Youtuber_Xp( float _reward_youtuber_xp ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_youtuber_xp == _reward_youtuber_xp){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByReward_Relation_Points( int _reward_relation_points ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_relation_points == _reward_relation_points){
				return tmp.Value;
			}
		}
		return null;
	}
	public	MissionState GetByMission_Seen( bool _mission_seen ){
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.mission_seen == _mission_seen){
				return tmp.Value;
			}
		}
		return null;
	}

		/// <summary>
		/// The GetLastBy methods visit every entry and overwrite the result on each match,
		/// returning the final match in enumeration order, or null.
		/// </summary>
		public	MissionState GetLastByMission_Name( string _mission_name ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.mission_name == _mission_name){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByValue( int _value ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.value == _value){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByProgress( float _progress ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.progress == _progress){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByComplete( bool _complete ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.complete == _complete){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	/// <summary>
	/// Exact float equality again; the whole dictionary is scanned even after an early match.
	/// </summary>
	public	MissionState GetLastByDate_Created( float _date_created ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_created == _date_created){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByDate_Last_Update( float _date_last_update ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_last_update == _date_last_update){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByDate_Completed( float _date_completed ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_completed == _date_completed){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByTracking( bool _tracking ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.tracking == _tracking){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByDate_Expiry( float _date_expiry ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_expiry == _date_expiry){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByNda( bool _nda ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.nda == _nda){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	/// <summary>
	/// Returns the final record with that flag, which may differ from what GetBySuccessful returns
	/// for the same argument.
	/// </summary>
	public	MissionState GetLastBySuccessful( bool _successful ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.successful == _successful){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByReward_Xp( float _reward_xp ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_xp == _reward_xp){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByReward_Karma_Xp( float _reward_karma_xp ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_karma_xp == _reward_karma_xp){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByReward_Currency( float _reward_currency ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_currency == _reward_currency){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByReward_Brand_Id( BrandID _reward_brand_id ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_brand_id == _reward_brand_id){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByReward_Brand_Score( int _reward_brand_score ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_brand_score == _reward_brand_score){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByReward_Youtuber_Id( YoutuberID _reward_youtuber_id ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_youtuber_id == _reward_youtuber_id){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByReward_Youtuber_Xp( float _reward_youtuber_xp ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_youtuber_xp == _reward_youtuber_xp){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByReward_Relation_Points( int _reward_relation_points ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_relation_points == _reward_relation_points){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}
	public	MissionState GetLastByMission_Seen( bool _mission_seen ){
		MissionState tmp_last = null;
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.mission_seen == _mission_seen){
				tmp_last = tmp.Value;
			}
		}
		return tmp_last;
	}

	/// <summary>
	/// The FillBy methods return a new list of every match, empty when none; unlike FillData they
	/// read the dictionary directly, so the cache is neither built nor used.
	/// </summary>
	public	List<MissionState> FillByMission_Name( string _mission_name ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.mission_name == _mission_name){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByValue( int _value ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.value == _value){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByProgress( float _progress ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.progress == _progress){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	/// <summary>
	/// FillByComplete(true) and FillByComplete(false) together return every record exactly once.
	/// </summary>
	public	List<MissionState> FillByComplete( bool _complete ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.complete == _complete){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByDate_Created( float _date_created ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_created == _date_created){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByDate_Last_Update( float _date_last_update ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_last_update == _date_last_update){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByDate_Completed( float _date_completed ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_completed == _date_completed){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByTracking( bool _tracking ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.tracking == _tracking){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByDate_Expiry( float _date_expiry ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.date_expiry == _date_expiry){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByNda( bool _nda ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.nda == _nda){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillBySuccessful( bool _successful ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.successful == _successful){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	/// <summary>
	/// Exact float equality, so a reward computed at runtime may not match a stored one.
	/// </summary>
	public	List<MissionState> FillByReward_Xp( float _reward_xp ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_xp == _reward_xp){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByReward_Karma_Xp( float _reward_karma_xp ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_karma_xp == _reward_karma_xp){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByReward_Currency( float _reward_currency ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_currency == _reward_currency){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByReward_Brand_Id( BrandID _reward_brand_id ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_brand_id == _reward_brand_id){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByReward_Brand_Score( int _reward_brand_score ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_brand_score == _reward_brand_score){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByReward_Youtuber_Id( YoutuberID _reward_youtuber_id ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_youtuber_id == _reward_youtuber_id){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByReward_Youtuber_Xp( float _reward_youtuber_xp ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_youtuber_xp == _reward_youtuber_xp){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	public	List<MissionState> FillByReward_Relation_Points( int _reward_relation_points ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.reward_relation_points == _reward_relation_points){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}
	/// <summary>
	/// Each call builds its own list, so callers may sort or trim it without affecting the table.
	/// </summary>
	public	List<MissionState> FillByMission_Seen( bool _mission_seen ){
		List<MissionState> tmp_list = new List<MissionState>();
		foreach(KeyValuePair<int,MissionState> tmp in data){
			if(tmp.Value.mission_seen == _mission_seen){
				tmp_list.Add(tmp.Value);
			}
		}
		return tmp_list;
	}

}}
