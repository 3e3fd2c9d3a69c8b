/*
 * Keeps an in-memory table of ReactionUnlocked rows keyed by id and ties it to the Reaction assets
 * loaded from Resources. Rows arrive from tab-separated lines through FillTranslator and
 * AddParseData, and they change through Save and Delete. Save, Delete and Clean each drop the
 * cached list that Fill rebuilds on demand, and the query methods filter that list. A reaction
 * counts as unlocked when a row with its name exists, so UnlockReaction adds such a row.
 * UnlockCardsBySubs runs as a coroutine that unlocks each reaction whose follower threshold is met
 * and queues notifications for it. The Reaction and ReactionEvent arrays load lazily on first use,
 * and UnloadReactions releases the reactions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace DB
{
public class ReactionUnlockedDAO :DAOTable <ReactionUnlocked>{
	private DAO db;
	/// <summary>
	/// Rows keyed by id; AddParseData and Save overwrite any row already stored under the same id.
	/// </summary>
	Dictionary <int, ReactionUnlocked> data;
	
	
	public ReactionUnlockedDAO(DAO _db)
	{
		db = _db;
		data = new Dictionary <int, ReactionUnlocked>();
		this.dataList = null;
		Init();
	}
	
	protected override void Init()
	{
		tableName = "ReactionUnlocked";
			isReadOnly = false;
		}
	
	public override int FillTranslator(string campos, int [] translator)
	{
		return new ReactionUnlocked().FillTranslator(campos, translator);
	}
	
	/// <summary>
	/// Lines that fail to parse are dropped silently. au is raised to the highest id seen, so ids
	/// handed out later by Save start above the loaded rows.
	/// </summary>
	public override void AddParseData (string lineData, int[] translator, int numberOfFields)
	{
		ReactionUnlocked o = new ReactionUnlocked ();
		if (!o.ParseData (lineData, translator, numberOfFields)) return;
		data [o.id] = o;
		if (o.id > this.au) {
			this.au = o.id;
		}
	}
	
	public override List<ReactionUnlocked> GetListData()
	{
		return data.Values.ToList();
	}
	
	public override string GetColumnNamesFormat() {
		return new ReactionUnlocked().GetColumnNames();
	}
	
	public override void Clean()
	{
		data.Clear();
		this.dataList = null;		
	}
	
	public override void FinishLoad()
	{
	}

	private void AutoIncrement (ReactionUnlocked o) {
		au = o.AutoIncrement (au);
	}

	/// <summary>
	/// Throws when the table is read-only. With autoinc true, the row's AutoIncrement receives the
	/// counter and returns the new one. A row already stored under the resulting id is replaced,
	/// and the cached list is dropped so the next Fill sees the change.
	/// </summary>
	virtual public void Save(ReactionUnlocked o,bool autoinc = true)
	{
		if (this.isReadOnly) {
			throw new System.ArgumentException ("no puedes cambiar el valor de una tabla estatica", "estatica");
		}
		
		if (autoinc) {
			AutoIncrement(o);
		}
		
		data [o.id] = o;
		this.dataList = null;
	}
	
	/// <summary>
	/// Returns false when no row has this id. Removal is by id, so whatever row holds that key is
	/// removed, not only this instance.
	/// </summary>
	virtual public bool Delete(ReactionUnlocked o)
	{
		if (this.isReadOnly) {
			throw new System.ArgumentException ("no puedes cambiar el valor de una tabla estatica", "estatica");
		}
		
		if (data.ContainsKey(o.id)) {
			data.Remove(o.id);
			this.dataList = null;
			return true; 
		}else{
			return false;
		}
	}

	/// <summary>
	/// Returns null when no row has the key.
	/// </summary>
	public ReactionUnlocked GetByID(int _pk)
	{
		ReactionUnlocked o = null;
		data.TryGetValue(_pk, out o);
		return o;
	}

	/// <summary>
	/// Builds the list of dictionary values once and reuses it until Save, Delete or Clean clears
	/// it. Callers get the cached list itself, not a copy.
	/// </summary>
	public List<ReactionUnlocked> Fill ()
	{
		if (this.dataList == null) {
			this.dataList = data.Values.ToList();
		}
		return this.dataList;
	}

		
	public List<int> GetIdsList (System.Predicate<ReactionUnlocked> pred)
	{
			List<int> lista= new List<int>();
		this.Fill();
		
		List<ReactionUnlocked> datalist = null; 
		if (pred == null) {
			datalist = this.dataList;
		}else{
			datalist = this.dataList.FindAll (pred);
		}
		
		foreach (ReactionUnlocked o in datalist) {
			lista.Add(o.id);
		}		
		return lista;
	}

	/// <summary>
	/// Asks FillData for at most one row, so with no comparison and no shuffle the first match in
	/// cache order is returned; null when nothing matches.
	/// </summary>
	public ReactionUnlocked GetData(System.Predicate<ReactionUnlocked> pred, System.Comparison<ReactionUnlocked> comp = null, bool isShuffle = false)
	{
			List<ReactionUnlocked> lista = FillData(pred, comp, 1, isShuffle);
		if (lista.Count > 0){
			return lista[0];
		}
		return null;
	}
	
	/// <summary>
	/// With a predicate, the single-row fast path stops at the first match; otherwise all matches
	/// are collected. Shuffle takes precedence over comp, and the cut to limit comes last, so limit
	/// 2 with 5 matches calls RemoveRange(2, 3). A limit of zero or less keeps every row. The
	/// result is always a new list, so sorting it leaves the cache order intact.
	/// </summary>
	public List<ReactionUnlocked> FillData(System.Predicate<ReactionUnlocked> pred, System.Comparison<ReactionUnlocked> comp = null, int limit = -1, bool isShuffle = false)
	{
			List<ReactionUnlocked> newList = new List<ReactionUnlocked>();
		
		if (pred != null) {
			Fill();
			if (limit == 1 && !isShuffle && comp == null) {
				ReactionUnlocked t = dataList.Find(pred);
				if (t != null) {
					newList.Add(t);
				}
			}else{
				newList.AddRange(dataList.FindAll(pred));
			}
		}else{
			newList.AddRange(Fill());
		}
		
		if(isShuffle){
			newList.Shuffle();
		}else if (comp != null){
			newList.Sort(comp);
		}
		
		if (limit > 0 && limit < newList.Count) {
			newList.RemoveRange(limit, newList.Count - limit);
		}
		
		return newList;
	}
	
	public delegate void UpdateFunction(ReactionUnlocked obj);	
	
	/// <summary>
	/// Runs the callback on each matching row in place; it neither saves nor resets the cache.
	/// </summary>
	public void UpdateData(UpdateFunction _updateFunc, System.Predicate<ReactionUnlocked> pred)
	{
		this.Fill();
		List<ReactionUnlocked> lista = null;
		if (pred == null) {
			lista = dataList;
		}else{
			lista = dataList.FindAll(pred);
		}
		if (_updateFunc!=null){
			foreach (ReactionUnlocked o in lista) {
				_updateFunc(o);
			}
		}
	}

	/// <summary>
	/// Each Delete removes from the dictionary and clears dataList. The loop keeps walking the list
	/// it fetched before, which Delete does not change.
	/// </summary>
	public void DeleteData(System.Predicate<ReactionUnlocked> pred)
	{
		this.Fill();
		List<ReactionUnlocked> lista = null;
		if (pred == null) {
			lista = dataList;
		}else{
			lista = dataList.FindAll(pred);
		}
		foreach (ReactionUnlocked o in lista) {
			Delete(o);
		}
	}
	
		/// <summary>
		/// Linear scan returning the first match in dictionary enumeration order, or null;
		/// IsUnlocked and UnlockReaction rely on it.
		/// </summary>
		public ReactionUnlocked GetByReaction_Name(string _reaction_name)
	{
		foreach (KeyValuePair<int,ReactionUnlocked> pair in data) {
			if (pair.Value.reaction_name == _reaction_name) {
				return pair.Value;
			}
		}
		return null;
	}
	
			public ReactionUnlocked GetByViewed(bool _viewed)
	{
		foreach (KeyValuePair<int,ReactionUnlocked> pair in data) {
			if (pair.Value.viewed == _viewed) {
				return pair.Value;
			}
		}
		return null;
	}
	
		/// <summary>
		/// Same scan, but it keeps the last match the enumeration yields instead of the first.
		/// </summary>
		public ReactionUnlocked GetLastByReaction_Name(string _reaction_name)
	{
		ReactionUnlocked oret = null;
		foreach (KeyValuePair<int,ReactionUnlocked> pair in data) {
			if (pair.Value.reaction_name == _reaction_name) {
				oret = pair.Value;
			}
		}
		return oret;
	}
	
	public ReactionUnlocked GetLastByViewed(bool _viewed)
	{
		ReactionUnlocked oret = null;
		foreach (KeyValuePair<int,ReactionUnlocked> pair in data) {
			if (pair.Value.viewed == _viewed) {
				oret = pair.Value;
			}
		}
		return oret;
	}
	
	
	
		/// <summary>
		/// Collects every row with that name; empty when there are none.
		/// </summary>
		public List<ReactionUnlocked> FillByReaction_Name (string _reaction_name)
	{
		List<ReactionUnlocked> newList = new List<ReactionUnlocked> ();
		foreach (KeyValuePair<int,ReactionUnlocked> pair in data) {
			if (pair.Value.reaction_name == _reaction_name) {
				newList.Add (pair.Value);
			}
		}
		return newList;
	}
	
		public List<ReactionUnlocked> FillByViewed (bool _viewed)
	{
		List<ReactionUnlocked> newList = new List<ReactionUnlocked> ();
		foreach (KeyValuePair<int,ReactionUnlocked> pair in data) {
			if (pair.Value.viewed == _viewed) {
				newList.Add (pair.Value);
			}
		}
		return newList;
	}
	
	/// <summary>
	/// Coroutine that yields an end-of-frame wait whenever the real time since the last yield
	/// exceeds a fixed threshold, spreading loading and unlocking over frames. Candidates are
	/// reactions with a positive unlockSubs no greater than followers whose name has no row yet, so
	/// unlockSubs 0 is never picked. With 1200 followers, a reaction needing 1000 qualifies and one
	/// needing 1500 does not.
	/// </summary>
	public IEnumerator UnlockCardsBySubs(int followers)
	{
		float lastTimeCheck = Time.realtimeSinceStartup;
		
		WaitForEndOfFrame endFrame = new WaitForEndOfFrame();
		
		LoadReactions();
		
		if((Time.realtimeSinceStartup - lastTimeCheck) > 0.04347826f)
		{
			yield return endFrame;
			lastTimeCheck = Time.realtimeSinceStartup;
		}
		
		var unlockedReactions = this.Fill();
		var unlockedReactionsNames =  unlockedReactions.ConvertAll<string>(r => r.reaction_name);
		var unlockableCards = new List<Reaction>(Array.FindAll(allReactions, r => r.unlockSubs > 0 && r.unlockSubs <= followers && !unlockedReactionsNames.Contains(r.name)));
		
		for(int i = 0; i < unlockableCards.Count; i++)
		{
			// Notifications are queued only for reactions newly unlocked here. The first carries
			// the reaction name, and the second expires at the current game time plus one.
			if (UnlockReaction(unlockableCards[i]))
			{
				ManagerSingleton<NotificationManager>.get.AddNotification(new Notification()                                       
			    {                                          
					expiry_date = 0.0f,                                          
					extra_data = unlockableCards[i].name,                                          
					notification_queue = NotificationQueueType.ReactionObtained,                                          
					text = "",                                    
				}, true);
				
				ManagerSingleton<NotificationManager>.get.AddNotification(new Notification(){
								expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1.0f, 
								extra_data = string.Empty, 
								notification_queue = NotificationQueueType.NotificationApp, 
								param1 = "GameStateUIReactionsDeck",
								text = ""
							}, true);
			}
		
			if((Time.realtimeSinceStartup - lastTimeCheck) > 0.04347826f)
			{
				yield return endFrame;
				lastTimeCheck = Time.realtimeSinceStartup;
			}
		}
	}
	
	public bool UnlockReaction(Reaction reaction)
	{
		return UnlockReaction(reaction.name);
	}
	
	/// <summary>
	/// For a name not yet stored, adds a row with id 0 so that Save assigns the id. It then
	/// broadcasts onAllReactionsUnlocked once no loaded reaction remains locked. Returns false,
	/// adding nothing, when the name already has a row.
	/// </summary>
	public bool UnlockReaction(string reactionName)
	{
		var reaction = GetByReaction_Name(reactionName);
		if(reaction == null)
		{
			reaction = new ReactionUnlocked(){id = 0, reaction_name = reactionName};
			Save(reaction, true);
			
			
			var CheckifAllUnlocked = GetReactions((Reaction r) => { return !IsUnlocked(r.name); });
			
			if (CheckifAllUnlocked != null && CheckifAllUnlocked.Count == 0)
			{
				ManagerSingleton<DataManager>.get.onAllReactionsUnlocked.Broadcast();
			}		
				
			return true;
		}
		
		return false;
	}
	
	public bool IsUnlocked(string rectionName)
	{
		return GetByReaction_Name(rectionName) != null;
	}
	
	
	/// <summary>
	/// The filter accepts every reaction, so this returns all loaded reactions.
	/// </summary>
	public List<Reaction> GetDeckReactions()
	{		
		var validReactions = new Func<Reaction, bool>((Reaction r) => 
		{
			return true;
		});
		
		return GetReactions(validReactions);
	}

	/// <summary>
	/// Loads the events from the ReactionEvents resource folder on first call. An event is kept
	/// when it lists the screenplay, followers reach minSubs, and the level lies in the inclusive
	/// min-max range, so level 3 passes min 2, max 5.
	/// </summary>
	public List<ReactionEvent> GetReactionEvents(Screenplay screenplay, int followers, ScreenplayLevel level)
	{
		List<ReactionEvent> availableReactions = new List<ReactionEvent>();		
		
		if(reactionEvents == null)
			reactionEvents = Resources.LoadAll<ReactionEvent>("ReactionEvents");
			
		foreach(ReactionEvent re in reactionEvents)
		{	
			if(re.screenplaysValid.Contains(screenplay) && followers >= re.minSubs && level.level >= re.screenplayLevelMin && level.level <= re.screenplayLevelMax)
			{
				availableReactions.Add(re);
			}		
		}
			
		return availableReactions;
	}
	
	public List<Reaction> GetAllValidReactions(Screenplay screenplay)
	{		
		var isValid = new Func<Reaction, bool>((Reaction r) => 
		{
			return IsUnlocked(r.name) && r.screenplaysValid.Contains(screenplay);
		});
		LoadReactions();

		return GetReactions(isValid);
	}
	
	public List<Reaction> GetAllReactions(Screenplay screenplay)
	{
		var isValid = new Func<Reaction, bool>((Reaction r) => 
		{
			return r.screenplaysValid.Contains(screenplay);
		});
		LoadReactions();

		return GetReactions(isValid);
	}

	public Reaction[] GetAllReactions ()
	{
		LoadReactions();
		return this.allReactions;
	}

	/// <summary>
	/// With skipTalentReactions set, unlocked reactions marked as talent reactions are left out.
	/// </summary>
	public List<Reaction> GetAllUnlockedReactions(bool skipTalentReactions = false)
	{
		var isValid = new Func<Reaction, bool>((Reaction r) => 
		{
			return skipTalentReactions ? IsUnlocked(r.name) && !r.isTalentReaction : IsUnlocked(r.name);
		});
		LoadReactions();
		return GetReactions(isValid);
	}

	/// <summary>
	/// True when at least one unlocked reaction has the given trend.
	/// </summary>
	public bool IsReactionTrendUnlocked(TrendName trend)
	{
		var isValid = new Func<Reaction, bool>((Reaction r) => 
		{
			return IsUnlocked(r.name) && r.TrendName == trend;
		});
		LoadReactions();
		return GetReactions(isValid).Count > 0;
	}
	
	/// <summary>
	/// Loaded lazily by LoadReactions and cleared by UnloadReactions; every reaction query reads
	/// it.
	/// </summary>
	Reaction[] allReactions;
	ReactionEvent[] reactionEvents;
	
	/// <summary>
	/// Returns a new list of the loaded reactions that the validation accepts, in array order.
	/// </summary>
	public List<Reaction> GetReactions(Func<Reaction, bool> validation)
	{
		LoadReactions();
		var method = validation;
		var validReactions = new List<Reaction>();
		
		for(int i = 0; i < allReactions.Length; i++)
		{
			if(method(allReactions[i]))
			{
				validReactions.Add(allReactions[i]);
			}
		}
		
		return validReactions;
	}

	/// <summary>
	/// Returns the first accepted reaction in array order, or null.
	/// </summary>
	public Reaction GetReaction(Func<Reaction, bool> validation)
	{
		LoadReactions();
		var method = validation;

		for (int i = 0; i < allReactions.Length; i++)
		{
			if (method(allReactions[i]))
			{
				return allReactions[i];
			}
		}

		return null;
	}
	
	private void LoadReactions()
	{
		if(allReactions == null)
		{
			allReactions = Resources.LoadAll<Reaction>("Reactions");
		}
	}

	/// <summary>
	/// Unloads each asset and drops the array, so the next query loads the reactions again.
	/// </summary>
	public void UnloadReactions()
	{
		if(allReactions != null)
		{
			for (int i = 0; i < allReactions.Length; i++)
			{
				if(allReactions[i] != null)
				{
					Resources.UnloadAsset(allReactions[i]);
					allReactions[i] = null;
				}
			}

			allReactions = null;
		}
	}
}
}
