/*
 * Keeps the NetworkUpgradeUnlocked rows in memory, keyed by id, and layers network-upgrade
 * building rules on top of them. Rows come in through FillTranslator and then AddParseData for
 * each tab-separated line, or through Save, and they leave through Delete. Queries work on a
 * lazily rebuilt list snapshot held in dataList, which every change resets to null. The upgrade
 * methods read other tables, money, progress and the game clock from the DataManager and
 * TimeManager singletons. They use start_building_time and finish_building_time to tell planned,
 * in-progress and completed levels apart, and AddUpgradeToBuild spends money before it saves a new
 * level row.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace DB
{

	public class NetworkUpgradeUnlockedDAO : DAOTable<NetworkUpgradeUnlocked>
	{
 		private DAO db;
		/// <summary>
		/// Primary store: one row per id, so a later row with the same id replaces the earlier one.
		/// </summary>
		private Dictionary<int, NetworkUpgradeUnlocked> data;
		
		public NetworkUpgradeUnlockedDAO(DAO _db){
			db = _db;
			data = new Dictionary<int, NetworkUpgradeUnlocked>();
			// Cached copy of data.Values; null means stale, and Fill rebuilds it on the next read.
			dataList = null;
			Init();
		}
		
		protected override void Init(){
			tableName = "NetworkUpgradeUnlocked";
			isReadOnly = false;
		}
		
		public override int FillTranslator(string campos, int[] translator)
		{
			NetworkUpgradeUnlocked dao = new NetworkUpgradeUnlocked();
			return dao.FillTranslator(campos, translator);
		}
		
		/// <summary>
		/// A line that fails to parse is dropped silently; otherwise the row overwrites any row
		/// with the same id, and au is raised to the highest id seen so that later auto-increments
		/// start above it.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			NetworkUpgradeUnlocked d = new NetworkUpgradeUnlocked();
			if(!d.ParseData(lineData, translator, numberOfFields))
				return;
			data[d.id] = d;
			if(d.id > au)
				au = d.id;
		}
		
		public override List<NetworkUpgradeUnlocked> GetListData()
		{
			return data.Values.ToList();
		}
		
		public override string GetColumnNamesFormat()
		{
			return new NetworkUpgradeUnlocked().GetColumnNames();
		}
		
		/// <summary>
		/// Resets the cache too, so no Fill result from before the clear survives.
		/// </summary>
		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad()
		{

		}

		/// <summary>
		/// The row decides its own id and returns the new counter; au must be replaced with that
		/// return value or the counter and ids drift apart.
		/// </summary>
		private void AutoIncrement(NetworkUpgradeUnlocked o){
			au = o.AutoIncrement(au);
		}

		/// <summary>
		/// Storing under an id that already exists replaces that row, and clearing dataList makes
		/// the next Fill include the change.
		/// </summary>
		public virtual void Save(NetworkUpgradeUnlocked o, bool autoinc = true){

			if(isReadOnly){
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if(autoinc)
				AutoIncrement(o);

			data[o.id] = o;

			dataList = null;
		}

		/// <summary>
		/// Returns false, changing nothing, when no row has that id.
		/// </summary>
		public virtual bool Delete(NetworkUpgradeUnlocked o){

			if(isReadOnly){
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if(data.ContainsKey(o.id)){
				data.Remove(o.id);
				dataList = null;
				return true;
			}

			return false;

		}

		/// <summary>
		/// Returns null for an unknown id instead of throwing.
		/// </summary>
		public NetworkUpgradeUnlocked GetByID( int _pk ){
			
			NetworkUpgradeUnlocked val = null;
			
			data.TryGetValue(_pk, out val);
			
			return val;
			
		}

		/// <summary>
		/// Returns the cached list itself, not a copy, so a caller that adds to or removes from it
		/// changes what later queries see until the next reset.
		/// </summary>
		public List<NetworkUpgradeUnlocked> Fill(){

			if(dataList == null)
			{
				dataList = data.Values.ToList();
			}

			return dataList;

		}

		/// <summary>
		/// A null predicate returns the ids of every row.
		/// </summary>
		public List<int> GetIdsList(Predicate<NetworkUpgradeUnlocked> pred){

			List<int> ret = new List<int>();

			Fill();

			var toRet = pred == null ? dataList : dataList.FindAll(pred);
			foreach(NetworkUpgradeUnlocked kk in toRet)
			{
				ret.Add(kk.id);
			}

			return ret;
		}

		/// <summary>
		/// Takes the first row after any filter, shuffle or sort, or null when nothing matches.
		/// </summary>
		public NetworkUpgradeUnlocked GetData(Predicate<NetworkUpgradeUnlocked> pred, Comparison<NetworkUpgradeUnlocked> comp = null, bool isShuffle = false){
			var filtered = FillData(pred, comp, 1, isShuffle);
			return filtered.Count > 0 ? filtered[0] : null;
		}

		public List<NetworkUpgradeUnlocked> FillData(Predicate<NetworkUpgradeUnlocked> pred, Comparison<NetworkUpgradeUnlocked> comp = null, int limit = -1, bool isShuffle = false){

			List<NetworkUpgradeUnlocked> ret = new List<NetworkUpgradeUnlocked>();

			if(pred != null)
			{
				Fill();

				// With a single result, no shuffle and no sort, Find stops at the first match
				// instead of collecting them all.
				if(limit == 1 && isShuffle == false && comp == null)
				{
					var item = dataList.Find(pred);
					if(item != null)
					{
						ret.Add(item);
					}
				}
				else
				{
					ret.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				ret.AddRange(Fill());
			}

			// Shuffle wins over comp: when isShuffle is set, the comparison is ignored.
			if(isShuffle == true)
			{
				ret.Shuffle();
			}
			else if(comp != null)
			{
				ret.Sort(comp);
			}

			// The limit is applied after ordering, so with 5 matches and limit 2, RemoveRange(2,
			// 3) keeps the two first-ordered rows; zero or negative means no limit.
			if(limit > 0 && limit < ret.Count)
			{
				ret.RemoveRange(limit, ret.Count - limit);
			}

			return ret;
		}

	    public delegate void UpdateFunction(NetworkUpgradeUnlocked obj);

		/// <summary>
		/// Edits the stored objects in place, so the cache stays valid without being reset; a null
		/// function does nothing.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc, Predicate<NetworkUpgradeUnlocked> pred){

			Fill();

			var toUpdate = pred == null ? dataList : dataList.FindAll(pred);

			if(_updateFunc != null)
			{
				foreach(NetworkUpgradeUnlocked kk in toUpdate)
				{
					_updateFunc(kk);
				}		
			}				
		}

		public void DeleteData( Predicate<NetworkUpgradeUnlocked> pred ){

			Fill();

			// With a null predicate the loop walks dataList itself; Delete only nulls the field
			// and removes dictionary entries, so the list being enumerated is not modified.
			var toDelete = pred == null ? dataList : dataList.FindAll(pred);

			foreach(NetworkUpgradeUnlocked kk in toDelete)
			{
				Delete(kk);
			}			
		}

		/// <summary>
		/// Returns the first match in dictionary enumeration order, or null; the float variants
		/// below compare exactly with ==.
		/// </summary>
		public NetworkUpgradeUnlocked GetByUpgrade_Id( NetworkUpgradeId _upgrade_id ){
			
			var ret = data.Where( x => x.Value.upgrade_id == _upgrade_id );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in ret){
				return kk.Value;
			}
			
			return null;
			
		}

		public NetworkUpgradeUnlocked GetByLevel_Id( int _level_id ){
			
			var ret = data.Where( x => x.Value.level_id == _level_id );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in ret){
				return kk.Value;
			}
			
			return null;
			
		}

		public NetworkUpgradeUnlocked GetByStart_Building_Time( float _start_building_time ){
			
			var ret = data.Where( x => x.Value.start_building_time == _start_building_time );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in ret){
				return kk.Value;
			}
			
			return null;
			
		}

		public NetworkUpgradeUnlocked GetByFinish_Building_Time( float _finish_building_time ){
			
			var ret = data.Where( x => x.Value.finish_building_time == _finish_building_time );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in ret){
				return kk.Value;
			}
			
			return null;
			
		}
		
		/// <summary>
		/// Keeps overwriting ret, so the result is the last match in enumeration order, or null
		/// when none match.
		/// </summary>
		public NetworkUpgradeUnlocked GetLastByUpgrade_Id( NetworkUpgradeId _upgrade_id ){
		
			NetworkUpgradeUnlocked ret = null;			
			var filtered = data.Where( x => x.Value.upgrade_id == _upgrade_id );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in filtered)
			{
				ret = kk.Value;
			}
			
			return ret;
		}
		
		public NetworkUpgradeUnlocked GetLastByLevel_Id( int _level_id ){
		
			NetworkUpgradeUnlocked ret = null;			
			var filtered = data.Where( x => x.Value.level_id == _level_id );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in filtered)
			{
				ret = kk.Value;
			}
			
			return ret;
		}
		
		public NetworkUpgradeUnlocked GetLastByStart_Building_Time( float _start_building_time ){
		
			NetworkUpgradeUnlocked ret = null;			
			var filtered = data.Where( x => x.Value.start_building_time == _start_building_time );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in filtered)
			{
				ret = kk.Value;
			}
			
			return ret;
		}
		
		public NetworkUpgradeUnlocked GetLastByFinish_Building_Time( float _finish_building_time ){
		
			NetworkUpgradeUnlocked ret = null;			
			var filtered = data.Where( x => x.Value.finish_building_time == _finish_building_time );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in filtered)
			{
				ret = kk.Value;
			}
			
			return ret;
		}

		/// <summary>
		/// Builds a new list on each call, in dictionary enumeration order.
		/// </summary>
		public List<NetworkUpgradeUnlocked> FillByUpgrade_Id( NetworkUpgradeId _upgrade_id ){
				
			List<NetworkUpgradeUnlocked> ret = new List<NetworkUpgradeUnlocked>();
			var filtered = data.Where( x => x.Value.upgrade_id == _upgrade_id );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in filtered)
			{
				ret.Add(kk.Value);
			}
			
			return ret;
		}

		public List<NetworkUpgradeUnlocked> FillByLevel_Id( int _level_id ){
				
			List<NetworkUpgradeUnlocked> ret = new List<NetworkUpgradeUnlocked>();
			var filtered = data.Where( x => x.Value.level_id == _level_id );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in filtered)
			{
				ret.Add(kk.Value);
			}
			
			return ret;
		}

		public List<NetworkUpgradeUnlocked> FillByStart_Building_Time( float _start_building_time ){
				
			List<NetworkUpgradeUnlocked> ret = new List<NetworkUpgradeUnlocked>();
			var filtered = data.Where( x => x.Value.start_building_time == _start_building_time );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in filtered)
			{
				ret.Add(kk.Value);
			}
			
			return ret;
		}

		public List<NetworkUpgradeUnlocked> FillByFinish_Building_Time( float _finish_building_time ){
				
			List<NetworkUpgradeUnlocked> ret = new List<NetworkUpgradeUnlocked>();
			var filtered = data.Where( x => x.Value.finish_building_time == _finish_building_time );
			
			foreach(KeyValuePair<int,NetworkUpgradeUnlocked> kk in filtered)
			{
				ret.Add(kk.Value);
			}
			
			return ret;
		}

		//Customize
		public NetworkUpgradeUnlocked GetMaxUpgradeUnlocked(NetworkUpgradeId id, bool completed = false)
		{
			// Picks the highest level_id row for the upgrade; with completed set, only rows whose
			// finish_building_time has passed count, e.g. levels 1, 2 and 3 with level 3 still
			// building give level 2.
			var filtered = ManagerSingleton<DataManager>.get.db.NetworkUpgradeUnlocked.FillData(x => x.upgrade_id == id);

			if(filtered.Count <= 0)
				return null;

			if(completed)
			{
				var currentTime = ManagerSingleton<TimeManager>.get.Time.Value;
				filtered.RemoveAll(x => IsBuildingCompleted(x) == false);
			}

			if(filtered.Count <= 0)
				return null;

			// Sorts descending by level and takes index 0; the count check above guarantees it
			// exists.
			return  filtered.OrderByDescending(x => x.level_id).ToList()[0];
		}

		/// <summary>
		/// Returns 0 when nothing is unlocked, so callers can use max + 1 as the next level.
		/// </summary>
		public int GetMaxUpgradeLevel(NetworkUpgradeId id, bool completed = false)
		{
			var upgradeUnlocked = GetMaxUpgradeUnlocked(id, completed);
			return upgradeUnlocked != null ? upgradeUnlocked.level_id : 0;
		}

		/// <summary>
		/// Counts only finished building, so a level still being built does not satisfy the check.
		/// </summary>
		public bool HasUpgradeLevel(NetworkUpgradeId id, int level)
		{
			var upgradeUnlocked = GetMaxUpgradeUnlocked(id, true);
			return upgradeUnlocked != null && upgradeUnlocked.level_id >= level;
		}

		/// <summary>
		/// The maximum here includes levels not yet finished, so a level still being built counts
		/// as owned and the check moves on to the one after it.
		/// </summary>
		public bool CanBeUpgraded(NetworkUpgradeId id)
		{
			var maxUnlockedUpgrade = GetMaxUpgradeUnlocked(id);

			if(maxUnlockedUpgrade == null)
			{
				//CAN UPGRADE TO FIRST LEVEL
				var filteredLevels = ManagerSingleton<DataManager>.get.db.NetworkUpgradeLevel.FillData(x => x.upgrade_id == id).OrderBy(x => x.level_id).ToList();
				// With nothing unlocked, only the lowest level's room requirement is checked, not
				// fame or money.
				return filteredLevels[0].room_level <= ManagerSingleton<DataManager>.get.db.NetworkRoomUnlocked.NetworkRoomLevel;
			}

			var upgrade = ManagerSingleton<DataManager>.get.db.NetworkUpgrade.GetByID(id);
			// Stops at the upgrade's max_level, e.g. with max_level 3 and level 3 owned, nothing
			// more can be built.
			if(maxUnlockedUpgrade.level_id >= upgrade.max_level)
				return false;

			//CAN UPGRADE TO NEXT LEVEL
			var listFilteredLevels = ManagerSingleton<DataManager>.get.db.NetworkUpgradeLevel.FillData(x => x.upgrade_id == id && x.level_id == maxUnlockedUpgrade.level_id + 1);
			
			// A missing definition for the next level is logged and treated as not upgradable.
			if(listFilteredLevels.Count <= 0)
			{
				Debug.LogError("No found NetworkUpgradeLevel for " + id + " with level = " + (maxUnlockedUpgrade.level_id + 1));
				return false;
			}

			var upgradeLevel = listFilteredLevels.OrderBy(x => x.level_id).ToList()[0];

			//RoomLevel
			if(upgradeLevel.room_level > ManagerSingleton<DataManager>.get.db.NetworkRoomUnlocked.NetworkRoomLevel)
				return false;

			//Fame Level from Progress
			if(upgradeLevel.fame_level > ManagerSingleton<DataManager>.get.progress.FameLevel)
				return false;

			//Enough money
			if (upgradeLevel.currency > ManagerSingleton<DataManager>.get.money.GetMoney())
				return false;

			return true;
		}

		/// <summary>
		/// The amount comes from the network manager's RequiredNetworkUpgradeMoney, and the result
		/// reports whether SpendMoney succeeded.
		/// </summary>
		bool SpendMoneyInUpgrade(NetworkUpgradeId id)
		{
			return ManagerSingleton<DataManager>.get.money.SpendMoney(ManagerSingleton<DataManager>.get.network.RequiredNetworkUpgradeMoney(id));
		}

		/// <summary>
		/// True only while the clock is before the start time of the highest unlocked level.
		/// </summary>
		public bool IsGoingToBeBuilt(NetworkUpgradeId id)
		{
			var upgrade = GetMaxUpgradeUnlocked(id);
			float currentTime = ManagerSingleton<TimeManager>.get.Time.Value;
			return upgrade != null && currentTime < upgrade.start_building_time;
		}

		/// <summary>
		/// Half-open window: with start 12 and finish 13, times 12.0 to 12.99 count as building and
		/// 13 does not.
		/// </summary>
		public bool IsBuilding(NetworkUpgradeId id)
		{
			var upgrade = GetMaxUpgradeUnlocked(id);
			float currentTime = ManagerSingleton<TimeManager>.get.Time.Value;
			return upgrade != null && upgrade.start_building_time <= currentTime && currentTime < upgrade.finish_building_time;
		}

		public bool IsBuildingCompleted(NetworkUpgradeId id)
		{
			var upgrade = GetMaxUpgradeUnlocked(id, true);
			return IsBuildingCompleted(upgrade);
		}

		/// <summary>
		/// Order matters: money is spent only after every requirement passes, and the row is saved
		/// only after spending succeeds.
		/// </summary>
		public bool AddUpgradeToBuild(NetworkUpgradeId id)
		{
			if(CanBeUpgraded(id) == false)
				return false;

			if (!SpendMoneyInUpgrade(id))
				return false;

			// Read before the save so the new row becomes the next level, e.g. with level 2 owned
			// it saves level 3.
			int nextLevel = GetMaxUpgradeLevel(id) + 1;
			float currentTime = ManagerSingleton<TimeManager>.get.Time.Value;

			// The times are floored to whole units, e.g. a clock of 12.7 gives start 12 and finish
			// 13; Save auto-increments the id.
			ManagerSingleton<DataManager>.get.db.NetworkUpgradeUnlocked.Save(new NetworkUpgradeUnlocked()
			{
				upgrade_id = id,
				level_id = nextLevel,
				start_building_time = Mathf.FloorToInt(currentTime),
				finish_building_time = Mathf.FloorToInt(currentTime + 1)
			});

			return true;
		}

		/// <summary>
		/// A null upgrade counts as not completed.
		/// </summary>
		bool IsBuildingCompleted(NetworkUpgradeUnlocked upgrade)
		{
			var currentTime = ManagerSingleton<TimeManager>.get.Time.Value;
			return upgrade != null && upgrade.finish_building_time <= currentTime;
		}

	}	
	
}
