/*
 * Holds every SaveGame record in memory, keyed by id, and lets the game load, save, delete and
 * query them. AddParseData takes the translator array that FillTranslator fills from the header,
 * parses one line into a record, stores it and raises the au counter to the highest id seen. Save,
 * Delete and Clean change the dictionary and drop the cached dataList, which Fill rebuilds on
 * demand. The predicate queries (GetIdsList, FillData, UpdateData, DeleteData) all read that
 * cache, while the GetBy, GetLastBy and FillBy methods scan the dictionary directly with == on one
 * field. Initialize builds a starting record from fixed values and the game balance table, then
 * stores it through Save.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;


namespace DB
{
	/// <summary>
	/// Stores the rows of the table named SaveGame. Every write goes to the data dictionary, and
	/// dataList is a list of the same objects that is rebuilt lazily from it.
	/// </summary>
	public class SaveGameDAO : DAOTable<SaveGame>
	{
		/// <summary>
		/// The owning database object. Only Initialize reads from it, to get the starting money
		/// from GameBalance.
		/// </summary>
		DAO db;
		
		/// <summary>
		/// Every record keyed by its id. A second record with the same id replaces the first, so
		/// ids are unique within this table.
		/// </summary>
		Dictionary<int , SaveGame> data;
       
		#region CONSTANTS

       	#endregion



        /// <summary>
        /// dataList starts null so that the first Fill builds it from data. Init runs last and sets
        /// the table name and the read-only flag that Save and Delete check.
        /// </summary>
        public SaveGameDAO (DAO _db)
		{	
			db = _db;
			data = new Dictionary<int, SaveGame>();
			dataList = null;
			Init();
		}


		/// <summary>
		/// Leaves the table writable. If isReadOnly were true, Save and Delete would throw
		/// ArgumentException before changing anything.
		/// </summary>
		protected override void Init()
		{
			tableName = "SaveGame";
			isReadOnly = false;
		}

		//carga la lina de los campos
		public override int FillTranslator(string campos, int[] translator)
		{
			// A fresh SaveGame parses the header, so the column layout lives in SaveGame. The
			// translator array it fills is the one AddParseData later hands to ParseData, and its
			// int result is passed straight back.
			return new SaveGame().FillTranslator(campos, translator);
		}

		//mete los datos parseados en su estructura
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			// Each parsed line becomes a new object stored under its own id, replacing any earlier
			// line with the same id. Then au is raised to the largest id loaded so far: ids 2, 7,
			// 4 leave au at 7. This step does not clear dataList, so a list built by Fill before
			// loading would not include these rows.
			SaveGame tmp = new SaveGame();
			if (!tmp.ParseData(lineData, translator, numberOfFields)) return;
			data[tmp.id] = tmp;

			//miramos que el correlativo va bien
			if(tmp.id>au) au = tmp.id;
		}


		//nos da la tabla al completo
		public override List<SaveGame> GetListData()
		{
			// Builds a new list on every call, separate from the cached one that Fill returns, so
			// callers may change it without touching the cache. Order follows dictionary
			// enumeration.
			return data.Values.ToList();
		}


		//obtenemos los nombres
		public override string GetColumnNamesFormat()
		{
			// Column names come from a throwaway SaveGame, which keeps this method and
			// FillTranslator tied to the same class layout.
			SaveGame o = new SaveGame();
			return o.GetColumnNames();
		}

		//borrar lgo las estructura 
		public override void Clean()
		{
			// Empties the records and drops the cached list together, so Fill cannot hand back
			// removed rows. au is left unchanged.
			data.Clear();
			dataList = null;
		}



        public override void FinishLoad()
        {
            
        }


		/// <summary>
		/// Passes the current counter to the record's own AutoIncrement and keeps what it returns
		/// as the new counter. Save calls this before storing, so the key used is o.id as it stands
		/// after this call.
		/// </summary>
		private void AutoIncrement(SaveGame o)
		{
			au = o.AutoIncrement(au);
		}


		//simple operacion de guardar y borrar
		//save
		public virtual void Save(SaveGame o, bool autoinc=true)
		{
			// Inserts or replaces by id. With autoinc false and o.id 3, any record already at 3 is
			// replaced by o. With autoinc on, the counter update happens first and the key is read
			// after it. On a read-only table this throws before anything changes.
			if(isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
			
			if(autoinc) AutoIncrement(o);

			data[o.id] = o;

			// Dropping the cache makes the next Fill rebuild from data, so the predicate queries
			// see the new or replaced record.
			dataList = null;
		}
		
		//delete
		public virtual bool Delete(SaveGame o)
		{
			// Removal goes by id alone, so a different instance carrying the same id still removes
			// the stored record. A read-only table throws here before the lookup.
			if(isReadOnly) throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			
			if(data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				// Only a real removal invalidates the cache. When the id is absent, false is
				// returned and dataList is kept.
				dataList = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Direct dictionary lookup. TryGetValue leaves o null when the id is missing, so a missing
		/// id returns null instead of throwing.
		/// </summary>
		public SaveGame GetByID(int _pk)
		{
			SaveGame o = null;
			data.TryGetValue(_pk,out o);
			return o;
		}

       
		//obtener todos de las tablas en lista
		public List<SaveGame> Fill()
		{
			// Returns the shared cached list, built from data only when it is null. The same list
			// object comes back until Save, Delete or Clean clears it, so a caller that changes
			// this list changes what the other predicate queries see.
			if(dataList==null) dataList = data.Values.ToList();
			return dataList;
		}

		//obtener solo los id de la tabla de aquellos que cumplan los predicados
		public List<int> GetIdsList(Predicate<SaveGame> pred)
		{
			List<int> l = new List<int>();
			// Fill must run first because the code below reads dataList directly. With no
			// predicate every id is returned in cached-list order. An empty table gives an empty
			// list.
			Fill();
			
			List<SaveGame> matches = null;
			if(pred==null) matches = dataList;
			else matches = dataList.FindAll(pred);
			
			// Only ids are copied out, so later changes to the table do not alter the returned
			// list.
			foreach(SaveGame o in matches) l.Add(o.id);
			return l;
		}
       

		//obtener un hueco de datos con los predicados posibles
		public SaveGame GetData(Predicate<SaveGame> pred, Comparison<SaveGame> comp=null, bool isShuffle=false)
		{
			// Asks FillData for at most one row. With a predicate and no sort or shuffle, this
			// uses Find and stops at the first match. With a comparison, the whole match set is
			// sorted and the first element after sorting is returned, e.g. the smallest by comp.
			// Returns null when nothing matches.
			List<SaveGame> l = FillData(pred,comp,1,isShuffle);
			if(l.Count>0)
				return l[0];

			return null;
		}

		//obtener un trozo de datos con los predicados posibles
		//si le das predicado te devuelve una cocpia de la lista dnde se han puesto en es predicado los datos
		//si no hay predicado la copia es de toda la lista
		//si le das limit y tienes sort el list est· sorteado antes de recortarse
		//si damos isShuflle barajaremos antes de recortar
		public List<SaveGame> FillData(Predicate<SaveGame> pred, Comparison<SaveGame> comp=null, int limit=-1, bool isShuffle=false)
		{
			// Always returns a new list, so trimming, sorting or shuffling it never touches the
			// cached dataList.
			List<SaveGame> l = new List<SaveGame>();

			
			if(pred!=null)
			{
				//append by pred
				Fill();
				// Shortcut for a single unsorted result: Find stops at the first match instead of
				// collecting them all.
				if(limit==1 && !isShuffle && comp==null)
				{
					SaveGame o = dataList.Find(pred);
					// Find returns null when nothing matches, and that null is not added, so no
					// match gives an empty list.
					if(o!=null) l.Add(o);
				}
				else
				{
					// FindAll already returns a new list, and its contents are copied into l.
					l.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				//append all
				l.AddRange(Fill());
			}

			
			// Shuffle takes precedence: when isShuffle is true, comp is ignored entirely.
			if(isShuffle)
			{
				l.Shuffle();
			}
			else if(comp!=null)
			{
				// List.Sort is not stable, so rows that compare equal may come out in any order.
				l.Sort(comp);
			}

			//remove limit size
			if(limit>0 && limit < l.Count)
			{
				// Keeps the first limit rows after sorting or shuffling. With 5 rows and limit 3,
				// RemoveRange(3, 2) drops the last two. A limit of -1 or 0, or one at or above
				// the count, leaves the list whole.
				l.RemoveRange(limit, l.Count-limit);
			}

			return l;
		}

		//metodo que passa por parametro la funcion que hay que llamar para actualizar el dato
		public delegate void UpdateFunction(SaveGame obj);

		//actualizar datoa de consulta
		public void UpdateData(UpdateFunction _updateFunc, Predicate<SaveGame> pred)
		{
			// Applies the callback to each matching record in place. dataList holds the same
			// objects as data, so the changes are seen by every lookup. The cache is not cleared,
			// since no record is added or removed. A callback that changes o.id leaves the record
			// stored under its old key.
			Fill();
			List<SaveGame> l = null;
			if(pred==null) l = dataList;
			else l = dataList.FindAll(pred);

			// With a null callback, the predicate still runs but nothing is changed.
			if(_updateFunc!=null)
			{
				foreach(SaveGame o in l)
				{
					_updateFunc(o);
				}
			}
		}


		//delete all by pred
		public void DeleteData(Predicate<SaveGame> pred)
		{
			// With no predicate, l is the cached list itself. Delete clears the dataList field but
			// does not alter that list object, so the loop keeps running over every record and
			// empties the table.
			Fill();
			List<SaveGame> l = null;
			if(pred==null) l = dataList;
			else l = dataList.FindAll(pred);
			
			
			// Each Delete checks isReadOnly, so a read-only table throws on the first match.
			foreach(SaveGame o in l) Delete(o);
		}

		/// <summary>
		/// The GetBy methods scan data and return the first record whose field equals the argument,
		/// or null. "First" means first in dictionary enumeration order, which is not defined as id
		/// order. Strings compare with ==, which is ordinal and case-sensitive, so "savegame" does
		/// not match "SaveGame".
		/// </summary>
		public SaveGame GetByName(string _name)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.name==_name) return kvp.Value;
			}
			return null;
		}

		/// <summary>
		/// Float fields match only on exact equality. A money value produced by arithmetic may
		/// differ in its last bits from the literal searched for and then is not found.
		/// </summary>
		public SaveGame GetByMoney(float _money)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.money==_money) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByTubi_Tickets(int _tubi_tickets)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.tubi_tickets==_tubi_tickets) return kvp.Value;
			}
			return null;
		}

		/// <summary>
		/// Enum fields compare by their underlying value.
		/// </summary>
		public SaveGame GetByYoutuber(YoutuberID _youtuber)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.youtuber==_youtuber) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByTime(float _time)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.time==_time) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByBag_Level(int _bag_level)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.bag_level==_bag_level) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByStorage_Space(int _storage_space)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.storage_space==_storage_space) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByHouse_Level(HouseLevel _house_level)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.house_level==_house_level) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetBySubs_Engagement(int _subs_engagement)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.subs_engagement==_subs_engagement) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetBySkill_Points(int _skill_points)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.skill_points==_skill_points) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByReaction_Points(int _reaction_points)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.reaction_points==_reaction_points) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByKarma_Level(float _karma_level)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_level==_karma_level) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByKarma_Selfless_Rank(int _karma_selfless_rank)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_selfless_rank==_karma_selfless_rank) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByKarma_Greedy_Rank(int _karma_greedy_rank)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_greedy_rank==_karma_greedy_rank) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByKarma_Change_Date(float _karma_change_date)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_change_date==_karma_change_date) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByWeather(Weather _weather)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.weather==_weather) return kvp.Value;
			}
			return null;
		}

		/// <summary>
		/// A null argument matches a record whose drone_name is null, because string == treats two
		/// nulls as equal.
		/// </summary>
		public SaveGame GetByDrone_Name(string _drone_name)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.drone_name==_drone_name) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByDrone_Slots(int _drone_slots)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.drone_slots==_drone_slots) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByDrone_State(ItemState _drone_state)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.drone_state==_drone_state) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByDron_Ai_Item_Id(string _dron_ai_item_id)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.dron_ai_item_id==_dron_ai_item_id) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByCurrent_Town(Town _current_town)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_town==_current_town) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetBySetup_Worth(float _Setup_worth)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.Setup_worth==_Setup_worth) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByNetwork_Worth(float _Network_worth)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.Network_worth==_Network_worth) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByHome_Companion(YoutuberID _home_companion)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.home_companion==_home_companion) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByLuck(float _luck)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.luck==_luck) return kvp.Value;
			}
			return null;
		}

		/// <summary>
		/// Keyed on a bool, almost any record matches, so this returns whichever record the
		/// dictionary yields first with that flag.
		/// </summary>
		public SaveGame GetByTheft_Asleep(bool _theft_Asleep)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.theft_Asleep==_theft_Asleep) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByAmountofexercises(int _AmountOfExercises)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.AmountOfExercises==_AmountOfExercises) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByTodayrandomnpcscene(SceneType _todayRandomNPCScene)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.todayRandomNPCScene==_todayRandomNPCScene) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByTodayrandomnpctrend(TrendName _todayRandomNPCTrend)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.todayRandomNPCTrend==_todayRandomNPCTrend) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByStreaming_Request(float _streaming_request)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.streaming_request==_streaming_request) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByHacker_Effect(HackerEffect _hacker_effect)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.hacker_effect==_hacker_effect) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByDay_Monocycle_Breaks(int _day_monocycle_breaks)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.day_monocycle_breaks==_day_monocycle_breaks) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByMonocycle_Broken(bool _monocycle_broken)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.monocycle_broken==_monocycle_broken) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByCurrent_Talent_Points(float _current_talent_points)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_talent_points==_current_talent_points) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByUsed_Talent_Points(int _used_talent_points)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.used_talent_points==_used_talent_points) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByCurrent_Talent_Stars(int _current_talent_stars)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_talent_stars==_current_talent_stars) return kvp.Value;
			}
			return null;
		}

		/// <summary>
		/// Version strings compare exactly, so "1.0" and "1.0.0" are different keys.
		/// </summary>
		public SaveGame GetByVersion(string _version)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.version==_version) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByCurrent_Talent_Points_Factor(float _current_talent_points_factor)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_talent_points_factor==_current_talent_points_factor) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByCurrent_Home_Points(int _current_home_points)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_home_points==_current_home_points) return kvp.Value;
			}
			return null;
		}

		public SaveGame GetByCheated(bool _cheated)
		{
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.cheated==_cheated) return kvp.Value;
			}
			return null;
		}


		//busquedas de tipod e devolver el ultimo
		public SaveGame GetLastByName(string _name)
		{
			// The GetLastBy methods visit every record and overwrite o on each match, so the
			// result is the last match in enumeration order, or null when none match. Unlike
			// GetBy, they never stop early.
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.name==_name) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByMoney(float _money)
		{
			// As with GetByMoney, the float comparison is exact.
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.money==_money) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByTubi_Tickets(int _tubi_tickets)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.tubi_tickets==_tubi_tickets) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByYoutuber(YoutuberID _youtuber)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.youtuber==_youtuber) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByTime(float _time)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.time==_time) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByBag_Level(int _bag_level)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.bag_level==_bag_level) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByStorage_Space(int _storage_space)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.storage_space==_storage_space) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByHouse_Level(HouseLevel _house_level)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.house_level==_house_level) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastBySubs_Engagement(int _subs_engagement)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.subs_engagement==_subs_engagement) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastBySkill_Points(int _skill_points)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.skill_points==_skill_points) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByReaction_Points(int _reaction_points)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.reaction_points==_reaction_points) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByKarma_Level(float _karma_level)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_level==_karma_level) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByKarma_Selfless_Rank(int _karma_selfless_rank)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_selfless_rank==_karma_selfless_rank) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByKarma_Greedy_Rank(int _karma_greedy_rank)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_greedy_rank==_karma_greedy_rank) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByKarma_Change_Date(float _karma_change_date)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_change_date==_karma_change_date) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByWeather(Weather _weather)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.weather==_weather) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByDrone_Name(string _drone_name)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.drone_name==_drone_name) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByDrone_Slots(int _drone_slots)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.drone_slots==_drone_slots) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByDrone_State(ItemState _drone_state)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.drone_state==_drone_state) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByDron_Ai_Item_Id(string _dron_ai_item_id)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.dron_ai_item_id==_dron_ai_item_id) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByCurrent_Town(Town _current_town)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_town==_current_town) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastBySetup_Worth(float _Setup_worth)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.Setup_worth==_Setup_worth) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByNetwork_Worth(float _Network_worth)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.Network_worth==_Network_worth) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByHome_Companion(YoutuberID _home_companion)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.home_companion==_home_companion) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByLuck(float _luck)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.luck==_luck) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByTheft_Asleep(bool _theft_Asleep)
		{
			SaveGame o = null;
			// With a bool key, this returns the last record in enumeration order that carries that
			// flag.
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.theft_Asleep==_theft_Asleep) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByAmountofexercises(int _AmountOfExercises)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.AmountOfExercises==_AmountOfExercises) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByTodayrandomnpcscene(SceneType _todayRandomNPCScene)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.todayRandomNPCScene==_todayRandomNPCScene) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByTodayrandomnpctrend(TrendName _todayRandomNPCTrend)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.todayRandomNPCTrend==_todayRandomNPCTrend) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByStreaming_Request(float _streaming_request)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.streaming_request==_streaming_request) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByHacker_Effect(HackerEffect _hacker_effect)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.hacker_effect==_hacker_effect) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByDay_Monocycle_Breaks(int _day_monocycle_breaks)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.day_monocycle_breaks==_day_monocycle_breaks) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByMonocycle_Broken(bool _monocycle_broken)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.monocycle_broken==_monocycle_broken) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByCurrent_Talent_Points(float _current_talent_points)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_talent_points==_current_talent_points) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByUsed_Talent_Points(int _used_talent_points)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.used_talent_points==_used_talent_points) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByCurrent_Talent_Stars(int _current_talent_stars)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_talent_stars==_current_talent_stars) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByVersion(string _version)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.version==_version) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByCurrent_Talent_Points_Factor(float _current_talent_points_factor)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_talent_points_factor==_current_talent_points_factor) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByCurrent_Home_Points(int _current_home_points)
		{
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_home_points==_current_home_points) o = kvp.Value;
			}
			return o;
		}

		public SaveGame GetLastByCheated(bool _cheated)
		{
			// The cheated flag is matched the same way: the last record with the given value wins.
			SaveGame o = null;
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.cheated==_cheated) o = kvp.Value;
			}
			return o;
		}


		//busuqeda de uq ue devuelve lalista de ellos
		public List<SaveGame> FillByName(string _name)
		{
			// The FillBy methods return a new list of every record whose field equals the
			// argument, in dictionary enumeration order. An empty list, never null, means no
			// match. They read data directly and never touch the cached dataList.
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.name==_name)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByMoney(float _money)
		{
			// Exact float equality again: only records whose money is bit-for-bit equal to the
			// argument are collected.
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.money==_money)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByTubi_Tickets(int _tubi_tickets)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.tubi_tickets==_tubi_tickets)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByYoutuber(YoutuberID _youtuber)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.youtuber==_youtuber)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByTime(float _time)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.time==_time)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByBag_Level(int _bag_level)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.bag_level==_bag_level)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByStorage_Space(int _storage_space)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.storage_space==_storage_space)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByHouse_Level(HouseLevel _house_level)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.house_level==_house_level)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillBySubs_Engagement(int _subs_engagement)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.subs_engagement==_subs_engagement)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillBySkill_Points(int _skill_points)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.skill_points==_skill_points)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByReaction_Points(int _reaction_points)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.reaction_points==_reaction_points)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByKarma_Level(float _karma_level)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_level==_karma_level)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByKarma_Selfless_Rank(int _karma_selfless_rank)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_selfless_rank==_karma_selfless_rank)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByKarma_Greedy_Rank(int _karma_greedy_rank)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_greedy_rank==_karma_greedy_rank)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByKarma_Change_Date(float _karma_change_date)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.karma_change_date==_karma_change_date)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByWeather(Weather _weather)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.weather==_weather)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByDrone_Name(string _drone_name)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.drone_name==_drone_name)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByDrone_Slots(int _drone_slots)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.drone_slots==_drone_slots)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByDrone_State(ItemState _drone_state)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.drone_state==_drone_state)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByDron_Ai_Item_Id(string _dron_ai_item_id)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.dron_ai_item_id==_dron_ai_item_id)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByCurrent_Town(Town _current_town)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_town==_current_town)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillBySetup_Worth(float _Setup_worth)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.Setup_worth==_Setup_worth)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByNetwork_Worth(float _Network_worth)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.Network_worth==_Network_worth)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByHome_Companion(YoutuberID _home_companion)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.home_companion==_home_companion)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByLuck(float _luck)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.luck==_luck)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByTheft_Asleep(bool _theft_Asleep)
		{
			// Filtering on a bool splits the table in two: the true and false lists together hold
			// every record.
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.theft_Asleep==_theft_Asleep)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByAmountofexercises(int _AmountOfExercises)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.AmountOfExercises==_AmountOfExercises)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByTodayrandomnpcscene(SceneType _todayRandomNPCScene)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.todayRandomNPCScene==_todayRandomNPCScene)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByTodayrandomnpctrend(TrendName _todayRandomNPCTrend)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.todayRandomNPCTrend==_todayRandomNPCTrend)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByStreaming_Request(float _streaming_request)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.streaming_request==_streaming_request)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByHacker_Effect(HackerEffect _hacker_effect)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.hacker_effect==_hacker_effect)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByDay_Monocycle_Breaks(int _day_monocycle_breaks)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.day_monocycle_breaks==_day_monocycle_breaks)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByMonocycle_Broken(bool _monocycle_broken)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.monocycle_broken==_monocycle_broken)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByCurrent_Talent_Points(float _current_talent_points)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_talent_points==_current_talent_points)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByUsed_Talent_Points(int _used_talent_points)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.used_talent_points==_used_talent_points)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByCurrent_Talent_Stars(int _current_talent_stars)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_talent_stars==_current_talent_stars)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByVersion(string _version)
		{
			// Collects every save whose version string is exactly equal to the argument. Matching
			// is ordinal and case-sensitive.
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.version==_version)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByCurrent_Talent_Points_Factor(float _current_talent_points_factor)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_talent_points_factor==_current_talent_points_factor)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByCurrent_Home_Points(int _current_home_points)
		{
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.current_home_points==_current_home_points)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}

		public List<SaveGame> FillByCheated(bool _cheated)
		{
			// Returns all records with the given cheated flag. An empty table gives an empty list
			// for both values.
			List<SaveGame> l = new List<SaveGame>();
			
			foreach( KeyValuePair<int, SaveGame> kvp in data)
			{
				if(kvp.Value.cheated==_cheated)
				{
					l.Add(kvp.Value);
				}
			}
			return l;
		}
		

		public SaveGame Initialize()
		{
			// Builds the starting save: startup money, home HouseA in Port, sunny weather, karma 1
			// with both ranks 0, engagement 50, luck 100, and no companion or hacker effect.
			// Fields not set here keep whatever SaveGame gives them on construction.
			SaveGame o = new SaveGame();
			o.id = 1; 
			// db and its GameBalance table must be ready before this call. This is the only place
			// the db given to the constructor is used.
			o.money = db.GameBalance.StartupMoneyDefault.value; 
			o.name = "SaveGame"; 
			o.youtuber = YoutuberID.you;
			o.time = 0f; 
			o.house_level = HouseLevel.HouseA; 
			o.drone_state = ItemState.Fine; 
			o.weather = Weather.SunnyInPhiladelphia; 
			o.skill_points = 0; 
			o.karma_level = 1f; 
			o.karma_greedy_rank = 0; 
			o.karma_selfless_rank = 0; 
			o.current_town = Town.Port; 
			o.home_companion = YoutuberID.None; 
			o.subs_engagement = 50; 
			o.drone_name = "Drone"; 
			o.luck = 100f; 
			o.streaming_request = 0f; 
			o.hacker_effect = HackerEffect.None;
			// Save runs with autoinc on, so the counter update happens first and the record is
			// stored under o.id as it stands after that. Any record already under that id is
			// replaced, and a read-only table would throw here.
			Save(o);
			return o;
		}
					
	}
}
