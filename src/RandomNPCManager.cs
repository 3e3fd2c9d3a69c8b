/*
 * Spawns and tracks random street NPCs for a scene. Definition flags (age, dressing, sex) are read
 * once from every asset under the "RandomNPCCosmetics" key and kept with their paths. Cosmetic
 * prefabs are then loaded on demand and cached by path, and concurrent requests for one path share
 * a single load. Init snapshots the scene walkpoints and loads definitions before StartScene.
 * StartScene spawns at every walkpoint of the enabled groups, then adds the starting NPCs; hourly
 * broadcasts add more, capped at the scene maximum. Cosmetic choice favours the paths picked least
 * often, and DeInit despawns everything and releases the cached prefabs.
 */
using System.Collections.Generic;
using System;
using ObjectsPools;
using UnityEngine;
using UnityEngine.AI;
using MelroTia.Dialogues;
using MelroTia.Manager;

[Serializable]
public class RandomNPCManager : IGameEventListener
{
    /// <summary>
    /// Margin for the least-used choice in GetMinValidRandomCosmeticPath: a candidate replaces the
    /// current best only if its pick count is more than this value below the best's count.
    /// </summary>
    [SerializeField] private int                            thresholdRepeatNPC = 2;
	/// <summary>
	/// Flags and paths of every known definition, filled by LoadDefinitions; a non-empty list
	/// counts as loaded.
	/// </summary>
	private List<RandomNPCDefinitionWrap> predRandomNPCDefinitions = new List<RandomNPCDefinitionWrap>();
    /// <summary>
    /// Cache of loaded cosmetic prefabs keyed by asset path; entries stay until
    /// UnloadSpecificAssets or UnloadLoadedDefinitionAssets releases them.
    /// </summary>
    private Dictionary<string, RandomNPCDefinition> loadedDefinitionAssets = new Dictionary<string, RandomNPCDefinition>();
    /// <summary>
    /// Callbacks waiting on a cosmetic load that is in flight, keyed by path; a key being present
    /// is what marks the load as pending.
    /// </summary>
    private Dictionary<string, List<Action<string>>> afterLoadingAssetsCallback = new Dictionary<string, List<Action<string>>>();
    /// <summary>
    /// Makes OnHourTime ignore the first hour broadcast it receives.
    /// </summary>
    private bool                        firstTime = true;
	/// <summary>
	/// Callbacks queued until the definitions load finishes; CompleteDefinitionsLoading runs and
	/// empties them.
	/// </summary>
	private readonly List<Action> _onCompleteDefinitions = new List<Action>();

    [SerializeField]
    private GameObjetsCount             spawnedCount;

    /// <summary>
    /// Lookup from a caller-chosen key to a live controller; registering a key again replaces the
    /// old entry.
    /// </summary>
    private Dictionary<string, RandomCharacterController> identifierRandomKeys = new Dictionary<string, RandomCharacterController>();
    /// <summary>
    /// Separate pick counts per group id, used with a threshold of 0; reset at each StartScene.
    /// </summary>
    private readonly Dictionary<string, GameObjetsCount> _groupSpawnedCount = new Dictionary<string, GameObjetsCount>();


    /// <summary>
    /// Id/count pairs kept in a list and searched linearly; Clear also creates the list when it is
    /// null, which is why a new instance is cleared right after construction.
    /// </summary>
    [Serializable]
    class GameObjetsCount
    {
        [SerializeField]
        private List<GameObjetCount>    npcsCount;
        
        public void Clear()
        {
            if (npcsCount == null)
                npcsCount = new List<GameObjetCount>();
            else
                npcsCount.Clear();
        }

        public void Add(string id)
        {
            // An id not yet in the list is added with count 1; a known id has its count raised by
            // one.
            int index = npcsCount.FindIndex((GameObjetCount c) => { return c.Id == id; });
            if (index == -1 && !string.IsNullOrEmpty(id) && !string.IsNullOrWhiteSpace(id))
            {
                npcsCount.Add(new GameObjetCount(id));
            }
            else
                npcsCount[index].AddOne();
        }

        public int GetCount(string id)
        {
            // Unknown ids report 0, so a path never picked before always has the lowest count.
            int index = npcsCount.FindIndex((GameObjetCount c) => { return c.Id.CompareTo(id) == 0; });
            if (index == -1)
                return 0;

            return npcsCount[index].count;
        }

        [Serializable]
        class GameObjetCount
        {
            public string Id;
            public int count;

            /// <summary>
            /// A new entry starts at 1 because it is only created when its first pick is recorded.
            /// </summary>
            public GameObjetCount(string id)
            {
                Id = id;
                count = 1;
            }

            public void AddOne()
            {
                count++;
            }
        }
    }
	
	[SerializeField]
	private RandomCharacterController RandomNPCBase;

	public DialogueGraph DefaultDialogue;

	[SerializeField]
	private TimeEvent _eventHour;
	/// <summary>
	/// Hour broadcasts counted since the last hourly spawn batch.
	/// </summary>
	private int hoursCount;

    /// <summary>
    /// The walkpoint list is a snapshot taken here, so walkpoints created later are not used.
    /// StartScene runs as soon as definitions are ready, at once if they were already loaded.
    /// </summary>
    public void Init()
    {
        paused = false;
        hoursCount = 0;
        walkpoints = new List<WalkPoint>(UnityEngine.Object.FindObjectsOfType<WalkPoint>());

		LoadDefinitions(StartScene);
    }
	
	/// <summary>
	/// Stays false while a load is running, even if some definitions have already been added.
	/// </summary>
	public bool HasNPCDefinitions => !_loadingDefinitions && predRandomNPCDefinitions != null && predRandomNPCDefinitions.Count > 0;

	private bool _loadingDefinitions;
	/// <summary>
	/// There are three outcomes: during a load the callback is queued; with definitions already
	/// present it runs at once; otherwise it is queued and a load starts. Without an AssetsManager
	/// the callback stays queued until a later load completes.
	/// </summary>
	public void LoadDefinitions(Action onComplete)
	{
        if (_loadingDefinitions)
        {
            _onCompleteDefinitions.Add(onComplete);
            return;
        }

        if (predRandomNPCDefinitions != null && predRandomNPCDefinitions.Count > 0)
		{
			Debug.Log("Definitions have been already loaded");
			onComplete?.Invoke();
			return;
		}
		
		_onCompleteDefinitions.Add(onComplete);
		
		if (ManagerSingleton<AssetsManager>.get != null)
		{
			_loadingDefinitions = true;
			ManagerSingleton<AssetsManager>.get.GetAllAssetsWithKey("RandomNPCCosmetics",list =>
			{
			
				// If the asset manager has gone, the load is abandoned here without calling
				// CompleteDefinitionsLoading.
				if (CheckIfValidConditions()) return;

				if (list != null && list.Count > 0)
				{
					// Counter shared by all load closures. Completion fires when every listed
					// asset has answered, including null results and assets with no
					// RandomNPCDefinition. For example, 3 keys with one lacking the component give
					// 2 entries, with completion on the third answer.
					int completed = 0;
					foreach (var cosm in list)
					{
					
						ManagerSingleton<AssetsManager>.get.LoadGameAsset<GameObject>(cosm,obj =>
						{
						
							if (CheckIfValidConditions()) return;

							if (obj != null)
							{
								var randomNPCDefinition = obj.GetComponent<RandomNPCDefinition>();
								if (randomNPCDefinition != null)
								{
									predRandomNPCDefinitions.Add(new RandomNPCDefinitionWrap(randomNPCDefinition, cosm));
								}
								
								// Only the flags and path are kept in the wrap, so the prefab is
								// released here; it is reloaded later through LoadCosmeticAsset
								// when actually needed.
								ManagerSingleton<AssetsManager>.get.UnloadGameAsset(obj); //Forcing always to delete all the assets at this step
							}
							
							if(++completed >= list.Count)
								CompleteDefinitionsLoading();
						});
					}
					
				}
				else
					CompleteDefinitionsLoading();
			});
		}
	}

    /// <summary>
    /// Returns true when there is no asset manager, which tells the loading callbacks to stop.
    /// </summary>
    bool CheckIfValidConditions()
    {
        if (ManagerSingleton<AssetsManager>.get == null) return true;

        return false;
    }

    /// <summary>
    /// The prefab under the path is released before the entry is removed. The removal happens after
    /// the loop because changing a dictionary during foreach throws.
    /// </summary>
    public void UnloadSpecificAssets(string cosmPath)
    {
        if (loadedDefinitionAssets != null)
        {
            foreach (var loadedAsset in loadedDefinitionAssets)
            {
                if (loadedAsset.Key == cosmPath)
                {
                    ManagerSingleton<AssetsManager>.get.UnloadGameAsset(loadedAsset.Value.gameObject);
                }
            }
            
            loadedDefinitionAssets.Remove(cosmPath);
        }
    }
    
    /// <summary>
    /// After this the cache is empty, and spawning a path needs LoadCosmeticAsset again;
    /// SpawnOneNPCAtWalkpoint simply does nothing for an uncached path.
    /// </summary>
    public void UnloadLoadedDefinitionAssets()
    {
        if (loadedDefinitionAssets != null)
        {
            foreach (var loadedAsset in loadedDefinitionAssets)
            {
                ManagerSingleton<AssetsManager>.get.UnloadGameAsset(loadedAsset.Value.gameObject);
            }
            loadedDefinitionAssets.Clear();
        }
    }

    /// <summary>
    /// With the pending keys gone, any cosmetic load that completes afterwards takes the error
    /// branch in LoadCosmeticAsset and releases its object instead of caching it.
    /// </summary>
    void ClenUpAfterLoadingAssetCallbacks()
    {
        foreach (var callbackList in afterLoadingAssetsCallback)
        {
            callbackList.Value.Clear();
        }
        
        afterLoadingAssetsCallback.Clear();
    }

	/// <summary>
	/// Emptying the list makes the next LoadDefinitions fetch everything again.
	/// </summary>
	public void UnloadDefinitions()
	{
		if (predRandomNPCDefinitions != null)
		{
			predRandomNPCDefinitions.Clear();
		}
	}
	
	/// <summary>
	/// The flag is reset first so that callbacks see the definitions as loaded. Invoking from a
	/// copy means a callback that queues another one does not change the list being iterated.
	/// </summary>
	void CompleteDefinitionsLoading()
	{
		_loadingDefinitions = false;
		if (_onCompleteDefinitions.Count > 0)
		{
			var callbacks = new List<Action>(_onCompleteDefinitions);
			_onCompleteDefinitions.Clear();

			for(int i = 0; i < callbacks.Count; i++)
				callbacks[i]?.Invoke();
		}
	}
    
    /// <summary>
    /// Setting paused blocks StartScene and OnHourTime until Init clears it. Despawning works over
    /// a copy of the active instances so the loop is not walking the collection it changes.
    /// </summary>
    public void PauseRandomNPC()
    {
        paused = true;
        var activeInstances = new List<PoolMember>(SimplePool.GetActiveInstances(RandomNPCBase));
        for (int i = 0; i < activeInstances.Count; i++)
        {
            if (activeInstances[i] is RandomCharacterController act)
            {
                act.Despawn();
            }
        }
    }

    /// <summary>
    /// Despawns first, then drops pending load callbacks so late loads release themselves, then
    /// releases the cached prefabs.
    /// </summary>
    public void DeInit()
    {
        PauseRandomNPC();
        ClenUpAfterLoadingAssetCallbacks();
        UnloadLoadedDefinitionAssets();
    }

    /// <summary>
    /// A group counts as unused when it is null, has no walkpoint list, an empty one, or only null
    /// entries.
    /// </summary>
    static bool IsUnusedGroup(WalkpointGroup group)
    {
        if (group == null || group.walkPoints == null || group.walkPoints.Count <= 0)
        {
            return true;
        }

        for (int i = 0; i < group.walkPoints.Count; i++)
        {
            if (group.walkPoints[i] != null)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Counts every walkpoint of the enabled groups first, then starts a preload and spawn for
    /// each; the starting NPCs follow once the last of them answers.
    /// </summary>
    void StartScene()
    {
        if (paused)
        {
            return;
        }
        
        //Cleaning empty Walkpoints groups if needed
        ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.walkpointGroups.RemoveAll(IsUnusedGroup);
        // Shuffling changes which groups fall inside the first numWalkpointGroupsEnabled on each
        // scene start.
        Extensions.Shuffle(ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.walkpointGroups);

        
        // restart RandomNPCDefinition dressed Threshold
        spawnedCount.Clear();
        _groupSpawnedCount.Clear();

        // The total must be known before any preload starts, because a cached or empty path
        // invokes its callback synchronously. For example, enabled groups with 3 and 2 walkpoints
        // give a total of 5, and the fifth callback calls SpawnNPCsSceneStart.
        int totalCounter = 0;
        for (int i = 0; i < ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.numWalkpointGroupsEnabled; i++)
        {
            // Guards against numWalkpointGroupsEnabled being larger than the number of groups left
            // after the removal.
            if (i < ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.walkpointGroups.Count)
            {
                totalCounter += ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.walkpointGroups[i].walkPoints.Count;
            }
        }
        
        int currentCounter = 0;
        for (int i = 0; i < ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.numWalkpointGroupsEnabled; i++)
        {
            if (i < ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.walkpointGroups.Count)
            {
                for (int j = 0; j < ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.walkpointGroups[i].walkPoints.Count; j++)
                {
                    var wp = ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.walkpointGroups[i].walkPoints[j];
                    PreLoadRandomNPCAtWalkpoint(wp, (cosmPath) =>
                    {
                        // Passing true for isPreInit skips the maxRandomNPCs cap at scene start.
                        SpawnOneNPCAtWalkpoint(wp, cosmPath, true);
                        if (++currentCounter == totalCounter)
                        {
                            SpawnNPCsSceneStart();
                        }
                    });
                }
            }
        }

        // With no walkpoints no callback ever runs, so the starting NPCs are spawned directly.
        if (totalCounter == 0)
        {
            SpawnNPCsSceneStart();
        }
    }
    

    /// <summary>
    /// The starting NPCs go to free walkpoints that are not enter/exit points. Afterwards, if today
    /// has a trend, one randomly chosen active NPC receives it.
    /// </summary>
    void SpawnNPCsSceneStart()
    {
        Debug.Log("Spawning NPCs after Initializing all of them");
        SpawnNPCs(ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.startingRandomNPCs, true);
        var trend = ManagerSingleton<DataManager>.get.trends.GetTodayRandomNPCTrend();
            
        if (trend != TrendName.None)
        {
            var instancesActives = new List<PoolMember>(SimplePool.GetActiveInstances(RandomNPCBase));
            if (instancesActives.Count > 0)
            {
                // Keeps only instances whose objects are still active, so the trend goes to a
                // visible NPC.
                instancesActives = instancesActives.FindAll(act=>act != null && act.gameObject != null && act.gameObject.activeSelf);
                if (instancesActives.Count > 0)
                {
                    if (instancesActives[UnityEngine.Random.Range(0, instancesActives.Count)] is RandomCharacterController controller)
                    {
                        controller.SetTrendName(trend);
                    }
                }
            }
        }
    }

    
    public void RegisterRandomNPC(string key, RandomCharacterController randomCharacterController)
    {
        if (identifierRandomKeys.ContainsKey(key))
        {
            identifierRandomKeys[key] = randomCharacterController;
        }
        else
        {
            identifierRandomKeys.Add(key, randomCharacterController);
        }
    }

    public void RemoveRandomNPC(string key)
    {
        if (identifierRandomKeys.ContainsKey(key))
        {
            identifierRandomKeys.Remove(key);
        }
    }

    /// <summary>
    /// Returns null for a key that was never registered or was removed.
    /// </summary>
    public RandomCharacterController GetRandomNPC(string key)
    {
        if (identifierRandomKeys.ContainsKey(key))
        {
            return identifierRandomKeys[key];
        }

        return null;
    }



    /// <summary>
    /// Each attempt is independent, so fewer NPCs appear when free walkpoints run out.
    /// </summary>
    void SpawnNPCs(int numberOfNPCs, bool isPreInit)
	{
		for (int i = 0; i < numberOfNPCs; i++)
		{
			SpawnOneNPC(isPreInit);
		}
    }

	void SpawnOneNPC(bool isPreInit)
	{
		// Scene-start spawns (isPreInit true) use points that are not enter/exit points, while
		// hourly spawns use only enter/exit points.
		var InitialWalkpoint = GetStartingWalkPoint(!isPreInit);
        if (InitialWalkpoint != null)
        {
            PreLoadRandomNPCAtWalkpoint(InitialWalkpoint, (cosmPath) =>
            {
                SpawnOneNPCAtWalkpoint(InitialWalkpoint, cosmPath, isPreInit);
            });
        }
    }

    /// <summary>
    /// Picking the path records a pick count even if the spawn later fails. A null walkpoint
    /// reports an empty path.
    /// </summary>
    public void PreLoadRandomNPCAtWalkpoint(WalkPoint initialWalkpoint, Action<string> onComplete)
    {
        if (initialWalkpoint != null)
        {
            var cosmPath = GetValidCosmeticPath(initialWalkpoint);
            LoadCosmeticAsset(cosmPath, onComplete);
        }
        else
            onComplete?.Invoke(string.Empty);
    }

    /// <summary>
    /// A cached path answers at once, an empty path answers with an empty string, and a path
    /// already loading just adds its callback. Only the first request for a path starts the asset
    /// load.
    /// </summary>
    public void LoadCosmeticAsset(string cosmeticPath, Action<string> onComplete)
    {
        if(!string.IsNullOrEmpty(cosmeticPath))
        {
            if (!loadedDefinitionAssets.ContainsKey(cosmeticPath))
            {
                if (!afterLoadingAssetsCallback.ContainsKey(cosmeticPath))
                {
                    var afterLoading = new List<Action<string>>();
                    afterLoading.Add(onComplete);
                    afterLoadingAssetsCallback.Add(cosmeticPath, afterLoading);
                    ManagerSingleton<AssetsManager>.get.LoadGameAsset<GameObject>(cosmeticPath,(GameObject obj) =>
                    {
                        // A missing key means ClenUpAfterLoadingAssetCallbacks ran while the load
                        // was in flight.
                        if (afterLoadingAssetsCallback.ContainsKey(cosmeticPath))
                        {
                            // Without a RandomNPCDefinition nothing is cached, yet the callbacks
                            // still receive the path; the spawn methods then find no cache entry
                            // and do nothing.
                            RandomNPCDefinition randomNPCDefinition = obj.GetComponent<RandomNPCDefinition>();
                            if (randomNPCDefinition != null)
                            {
                                loadedDefinitionAssets.Add(cosmeticPath, randomNPCDefinition);
                            }

                            for (int i = 0; i < afterLoadingAssetsCallback[cosmeticPath].Count; i++)
                            {
                                //call the after loading assets that initialized a load before I finish
                                afterLoadingAssetsCallback[cosmeticPath][i]?.Invoke(cosmeticPath);
                            }
                            afterLoadingAssetsCallback.Remove(cosmeticPath);
                        }
                        else
                        {
                            Debug.LogError("Asset Unloaded in Runtime");
                            ManagerSingleton<AssetsManager>.get.UnloadGameAsset(obj);
                        }

                    });
                }
                else
                {
                    afterLoadingAssetsCallback[cosmeticPath].Add(onComplete);
                }
            }
            else
            {
                onComplete?.Invoke(cosmeticPath);
            }
        }
        else
        {
            //empty path
            onComplete?.Invoke(string.Empty);
        }
    }
    
    /// <summary>
    /// Spawns the NPC body from the RandomNPCBase pool and hands it a pooled cosmetic instance. The
    /// reservation made by GetStartingWalkPoint is cleared first, so it is released even when the
    /// spawn is skipped below.
    /// </summary>
    public void SpawnOneNPCAtWalkpoint(WalkPoint initialWalkpoint, string cosmeticPath, bool isPreInit)
    {
        if (initialWalkpoint == null)
        {
            Debug.LogError("Walkpoint trying to spawn an NPC was NULL");
            return;
        }
            
        initialWalkpoint.spawningNPCThere = false;
        
        if (initialWalkpoint.IsOccupied())
        {
            Debug.Log($"Trying to spawn an NPC in a ocuppied WP = {initialWalkpoint.name} cosmetic was = {cosmeticPath}");
            return;
        }
        
        if (!isPreInit)
        {
            // Hourly spawns stop once the active pooled NPCs reach the scene maximum.
            if (SimplePool.GetActiveInstances(RandomNPCBase).Count >= ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.maxRandomNPCs)
            {
                return;
            }
        }

        // An empty path or a failed load leaves nothing cached, so no NPC is spawned.
        if (loadedDefinitionAssets.ContainsKey(cosmeticPath))
        {
            var cosmeticInst = (RandomNPCDefinition) SimplePool.Spawn(loadedDefinitionAssets[cosmeticPath], Vector3.zero, Quaternion.identity);
            if (cosmeticInst)
            {
                Vector3 NPCPos = initialWalkpoint.transform.position;
                // Snaps to the navmesh within 1 unit; otherwise the raw walkpoint position is used
                // and an error is logged.
                if (NavMesh.SamplePosition(initialWalkpoint.transform.position, out NavMeshHit hit, 1f, NavMesh.AllAreas))
                {
                    NPCPos = hit.position;
                }
                else
                    Debug.LogError("No found navmesh position for walkpoint " + initialWalkpoint.wpName.ToString());
                
                var randCharacterController = (RandomCharacterController) SimplePool.Spawn(RandomNPCBase, NPCPos, Quaternion.identity);
                randCharacterController.IsStreetRandom = true;
                randCharacterController.Init(initialWalkpoint, cosmeticInst);
            }
        }
        
    }

	
	/// <summary>
	/// Chooses a cosmetic by flags, keeping separate pick counts for a non-empty groupId, and loads
	/// it; onComplete receives the path, which SpawnOneRandomCharacter needs afterwards.
	/// </summary>
	public void PreLoadOneRandomCharacter(RandomNPCAge randomNPCAge, RandomNPCDressing randomNPCDressing,
	                                 ESex eSex, string groupId, Action<string> onComplete)
	{
		var cosmeticPath = GetValidCosmetic(eSex, randomNPCAge, randomNPCDressing, groupId);
		LoadCosmeticAsset(cosmeticPath, onComplete);
	}
	
	/// <summary>
	/// The path must already be cached, otherwise null is returned. The body spawns with identity
	/// rotation, and the requested rotation is only passed on to Init.
	/// </summary>
	public RandomCharacterController SpawnOneRandomCharacter(Vector3 NPCPos, Quaternion NPCRot, string cosmeticPath, bool placeOnNavmesh = true)
	{
		if (loadedDefinitionAssets.ContainsKey(cosmeticPath))
		{
            RandomNPCDefinition cosmeticInst = (RandomNPCDefinition)SimplePool.Spawn(loadedDefinitionAssets[cosmeticPath],Vector3.zero, Quaternion.identity);
			if (cosmeticInst)
			{
                if (placeOnNavmesh)
                {
                    if (NavMesh.SamplePosition(NPCPos, out NavMeshHit hit, 1f, NavMesh.AllAreas))
                    {
                        NPCPos = hit.position;
                    }
                    else
                        Debug.LogError("No found navmesh position");
                }

                var randController = (RandomCharacterController) SimplePool.Spawn(RandomNPCBase, NPCPos, Quaternion.identity);

                randController.Init(NPCPos, NPCRot, cosmeticInst);
				return randController;
            }
		}

		return null;
	}
	
	/// <summary>
	/// The chosen point is marked spawningNPCThere so another asynchronous spawn cannot pick it
	/// before this one finishes; SpawnOneNPCAtWalkpoint clears the mark.
	/// </summary>
	WalkPoint GetStartingWalkPoint(bool isEnterExit)
	{
		var freePoints = new List<WalkPoint>();
		
		for (int i = 0; i < walkpoints.Count; i++)
		{
			if (walkpoints[i] != null && walkpoints[i].gameObject != null && walkpoints[i].positionAnchor != null && walkpoints[i].isForNPC && !walkpoints[i].IsOccupied() && !walkpoints[i].spawningNPCThere &&
			    walkpoints[i].isEnterExit == isEnterExit && walkpoints[i].IsAvailableThisSeason() && !walkpoints[i].IsStoryNPCTarget() && walkpoints[i].IsAvailableOnCalendar())
			{
				freePoints.Add(walkpoints[i]);
			}
		}

        if (freePoints.Count > 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, freePoints.Count);
            freePoints[randomIndex].spawningNPCThere = true;
            return freePoints[randomIndex];
        }
		else
			return null;
    }
    
    /// <summary>
    /// Accepts free points and enter/exit points that are not occupied or reserved, and reserves
    /// nothing itself.
    /// </summary>
    public WalkPoint GetRandomFreeWalkPoint()
    {
        var freePoints = new List<WalkPoint>();
				
        for (int i = 0; i < walkpoints.Count; i++)
        {
            if (walkpoints[i].isForNPC && (walkpoints[i].isFreeForNPC || walkpoints[i].isEnterExit) && !walkpoints[i].IsOccupied() && !walkpoints[i].spawningNPCThere
                && walkpoints[i].IsAvailableThisSeason() && walkpoints[i].IsAvailableOnCalendar())
            {
                freePoints.Add(walkpoints[i]);
            }
        }
		
        if (freePoints.Count > 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, freePoints.Count);
            return freePoints[randomIndex];
        }
		else
			return null;
    }

    /// <summary>
    /// Occupancy is not checked, so any enter/exit point available this season and on the calendar
    /// can be returned.
    /// </summary>
    public WalkPoint GetRandomExitWalkPoint()
    {
        var exitPoints = new List<WalkPoint>();
				
        for (int i = 0; i < walkpoints.Count; i++)
        {
            if (walkpoints[i].isForNPC && walkpoints[i].isEnterExit && walkpoints[i].IsAvailableThisSeason() && walkpoints[i].IsAvailableOnCalendar())
            {
                exitPoints.Add(walkpoints[i]);
            }
        }
		
        if (exitPoints.Count > 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, exitPoints.Count);
            return exitPoints[randomIndex];
        }
		else
			return null;
    }

    /// <summary>
    /// LoadDefinitions is asynchronous, so when nothing is loaded yet this call can still find an
    /// empty list and return an empty path.
    /// </summary>
    string GetValidCosmeticPath(WalkPoint initialWalkpoint)
	{
		if (predRandomNPCDefinitions == null || predRandomNPCDefinitions.Count == 0)
		{
			LoadDefinitions(null);
		}
		
		var ValidrandNPCSPrefs = predRandomNPCDefinitions.FindAll(x => x.CanUseWalkPoint(initialWalkpoint));

        return GetMinValidRandomCosmeticPath(ValidrandNPCSPrefs);
    }

    /// <summary>
    /// Walks the candidates circularly from a random start and keeps the least-picked path within
    /// the threshold margin. The result is counted as picked, and an empty string is returned when
    /// there are no candidates.
    /// </summary>
    string GetMinValidRandomCosmeticPath(List<RandomNPCDefinitionWrap> ValidrandNPCSPrefs, string groupId = null)
    {
        string outputPath = string.Empty;

        if (ValidrandNPCSPrefs != null)
        {
            GameObjetsCount spawnCount;
            int threshold;

            if (string.IsNullOrEmpty(groupId) || string.IsNullOrWhiteSpace(groupId))
            {
                spawnCount = this.spawnedCount;
                threshold = this.thresholdRepeatNPC;
            }
            else
            {
                if (!_groupSpawnedCount.ContainsKey(groupId))
                {
                    _groupSpawnedCount.Add(groupId, new GameObjetsCount());
                    _groupSpawnedCount[groupId].Clear();
                }

                spawnCount = _groupSpawnedCount[groupId];
                threshold = 0;
            }

            int count = ValidrandNPCSPrefs.Count;
           
            if (count > 0)
            {
                int minSpawned = int.MaxValue;
                int randomStartIndex = UnityEngine.Random.Range(0, count); //random circular iteration
                outputPath = ValidrandNPCSPrefs[randomStartIndex].Path;
                for (int i = 0; i < count; ++i)
                {
                    int curr = (randomStartIndex + i) % count;
                    int spawnCounter = spawnCount.GetCount(ValidrandNPCSPrefs[curr].Path);

                    // Example with threshold 2, counts A=0, B=1, C=5 and a start at B: B wins
                    // against int.MaxValue, then C needs less than -1 and A needs less than -1, so
                    // B stays and becomes 2. With a group's threshold of 0 the strictly lowest
                    // count wins, and ties go to the earliest in circular order.
                    if (spawnCounter < minSpawned - threshold)
                    {
                        minSpawned = spawnCounter;
                        outputPath = ValidrandNPCSPrefs[curr].Path;
                    }
                }

                // The pick is counted here, at selection time, whether or not the NPC is later
                // spawned.
                spawnCount.Add(outputPath);

                //result return
                return outputPath;
            }
        }

        return outputPath;
    }

    /// <summary>
    /// Takes the first definition in list order with the same sex and age whose dressing lies
    /// within validDresses, without balancing or counting picks; no match reports an empty path.
    /// </summary>
    public void PreLoadCosmeticDress(RandomNPCDefinition cosmeticInst, RandomNPCDressing validDresses, Action<string> onComplete)
	{
		var randNPCSPref = predRandomNPCDefinitions
			.Find(x => x.eSex == cosmeticInst.eSex && x.randomNPCAge == cosmeticInst.randomNPCAge 
			          && validDresses.HasFlag(x.randomNPCDressing));
		
		if (randNPCSPref != null)
		{
			LoadCosmeticAsset(randNPCSPref.Path, onComplete);
		}
		else
		{
			onComplete?.Invoke(string.Empty);
		}
    }

    /// <summary>
    /// This is when we are already loaded from previous preload
    /// </summary>
    public RandomNPCDefinition GetValidCosmeticDressInstance(RandomNPCDefinition cosmeticInst, string cosmPath)
	{
        // A non-empty path must already be cached by an earlier PreLoadCosmeticDress, since the
        // dictionary indexer throws for a missing key; an empty path keeps the current cosmetic.
        if (!string.IsNullOrEmpty(cosmPath))
        {
            return (RandomNPCDefinition) SimplePool.Spawn(loadedDefinitionAssets[cosmPath], Vector3.zero, Quaternion.identity);
		}
		else
			return cosmeticInst;
    }

    public RandomNPCDefinition GetCosmeticInstance(string cosmPath)
    {
        // Returns null for a path that has not been loaded.
        if (loadedDefinitionAssets.ContainsKey(cosmPath))
        {
            return (RandomNPCDefinition) SimplePool.Spawn(loadedDefinitionAssets[cosmPath], Vector3.zero, Quaternion.identity);
        }

        return null;
    }

    /// <summary>
    /// This is when I dont have any definitions loaded, so different than GetValidCosmeticPath, which means I have something loaded before
    /// </summary>
    public string GetValidCosmetic(ESex cosmeticSex, RandomNPCAge cosmeticAge, RandomNPCDressing validDresses, string groupId = null)
    {
        // Same early check as GetValidCosmeticPath: the load it starts is not awaited here.
        if (predRandomNPCDefinitions == null || predRandomNPCDefinitions.Count == 0)
        {
            LoadDefinitions(null);
        }

        // Each definition's flags must be contained in the requested masks, so passing combined
        // flags widens the choice.
        var ValidrandNPCSPrefs = predRandomNPCDefinitions.FindAll(x => cosmeticSex.HasFlag(x.eSex) && cosmeticAge.HasFlag(x.randomNPCAge)
                                                                                                   && validDresses.HasFlag(x.randomNPCDressing));

        return GetMinValidRandomCosmeticPath(ValidrandNPCSPrefs, groupId);
    }

    /// <summary>
    /// The first broadcast is ignored. With eachHours 3, counting starts at the second broadcast,
    /// and newRandomNPCs spawn on the fourth, seventh and so on.
    /// </summary>
    public void OnHourTime()
    {
        if (paused)
        {
            return;
        }
        
        if (firstTime)
        {
            firstTime = false;
            return;
        }

        hoursCount++;
        if (hoursCount >= ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.eachHours)
        {
            SpawnNPCs(ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.newRandomNPCs, false);
            hoursCount = 0;
        }
    }

    public string GetObjectName() => $"NPCManager.RandomNPCManager";

    /// <summary>
    /// The event data is ignored; every broadcast counts as one hour.
    /// </summary>
    public void OnBroadcast(GameEventData data)
    {
        OnHourTime();
    }

    public void OnEnable()
    {
        if (_eventHour != null)
        {
            _eventHour.AddListener(this);
        }
    }

    public void OnDisable()
    {
        if (_eventHour != null)
        {
            _eventHour.RemoveListener(this);
        }
        // Clearing the definitions here means a later LoadDefinitions fetches them again.
        UnloadDefinitions();
    }


    private bool paused;
    private List<WalkPoint> walkpoints;
    /// <summary>
    /// Keeps only a definition's path and selection flags, so the prefab can be unloaded after
    /// reading; with a null definition the flags keep their defaults.
    /// </summary>
    class RandomNPCDefinitionWrap
    {
        public string Path;
        public RandomNPCAge randomNPCAge;
        public RandomNPCDressing randomNPCDressing;
        public ESex eSex;

        public RandomNPCDefinitionWrap(RandomNPCDefinition definition, string path)
        {
            Path = path;
            if (definition != null)
            {
                randomNPCAge = definition.randomNPCAge;
                randomNPCDressing = definition.randomNPCDressing;
                eSex = definition.eSex;
            }
        }

        public bool CanUseWalkPoint(WalkPoint walkPoint)
        {
            // A zero mask on the walkpoint means no restriction for that property. Otherwise the
            // definition's value must be contained in the walkpoint's mask, and all three
            // properties must pass.
            if (walkPoint.randomNPCAge.HasFlag(randomNPCAge) || walkPoint.randomNPCAge == 0)
            {
                if (walkPoint.randomNPCDressing.HasFlag(randomNPCDressing) || walkPoint.randomNPCDressing == 0)
                {
                    return walkPoint.eSex.HasFlag(eSex) || walkPoint.eSex == 0;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the walkpoint restricts dressing and this definition's dressing is not among
        /// the allowed values.
        /// </summary>
        public bool HasToChangeDressOnWalkPoint(WalkPoint walkPoint)
        {
            return !walkPoint.randomNPCDressing.HasFlag(randomNPCDressing) && walkPoint.randomNPCDressing != 0;
        }
    }
}
