/*
 * Spawns and tears down timed event content: a CysaniaConfig template is cloned, its addressable
 * asset is loaded (or only its scene graph is played), optional music starts, and teardown unloads
 * the asset before destroying the clone. AssetReferenceCysania narrows addressable loads to the
 * CysaniaConfig component on the loaded GameObject. CysaniaHandle holds a list of templates and a
 * separate list of live clones, loading or unloading them one at a time through callback chains so
 * each step starts only after the previous one reports back. Clones keep their template's name,
 * and the handle matches templates to clones by that name.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.Serialization;
using MelroTia.HeartScenes;

[System.Serializable]
public class CysaniaConfig : VisualLogicListener
{
    #region Inspector

    [SerializeField]
    private CustomFilter _filters;
    /// <summary>
    /// Yields null when no filter component is assigned, so callers such as GetActiveDailyHappns
    /// must handle null.
    /// </summary>
    public CustomFilter.CustomCondition[] Filters => _filters != null ? _filters.Filters : null;

    [SerializeField]
    public bool exclusiveCysania = false;

    public List<CysaniaConfigNPC> configNPCs;

    [SerializeField]
    private bool _stopTime = false;
    public bool StopTime { get { return _stopTime; } }

    [SerializeField, GameStateName]
    private string InitialGameState = "";

    [SerializeField]
    public AssetReferenceCysania Asset;

    private GameObject _assetInstance;

    [SerializeField]
    private HeartSceneGraph sceneGraph;

    [SerializeField]
    public bool startAtRandomPoint = false;

    [SerializeField]
    public NamedAudio musicClip;

    /// <summary>
    /// Lists the scene of every scene condition in the filters, skipping None, so a config with no
    /// scene conditions gives an empty list.
    /// </summary>
    public List<SceneType> Scenes
    {
        get
        {
            List<CustomFilter.CustomConditionScene> conditions = _filters.GetFilters<CustomFilter.CustomConditionScene>();

            List<SceneType> scenes = new List<SceneType>();
            for (int i = 0; i < conditions.Count; i ++)
            {
                if (conditions[i].Scene != SceneType.None)
                {
                    scenes.Add(conditions[i].Scene);
                }
            }

            return scenes;
        }
    }

    [SerializeField]
    private TrendQuality _trendQuality;
    public TrendQuality TrendQuality { get { return _trendQuality; } }

    #endregion

    /// <summary>
    /// With a manager present, cleanup is handed to it; otherwise the config unloads its own asset
    /// and destroys its GameObject.
    /// </summary>
    protected override void OnDestroy()
    {
        if (ManagerSingleton<CysaniaManager>.get != null)
        {
            ManagerSingleton<CysaniaManager>.get.ClearCysaniaConfig(this);
        }
        else
        {
            DestroyCysania(this);
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Clones the template and reports the clone through onComplete once its asset is ready;
    /// onComplete gets null only if an exception is thrown before asset loading has been started.
    /// </summary>
    public static void CreateCysania(CysaniaConfig config, Action<CysaniaConfig> onComplete = null)
    {
        bool completed = false;
        try
        {
            // The template is switched off during Instantiate so the clone starts inactive and
            // stays so until its asset is ready; the template is then switched back on.
            config.gameObject.SetActive(false);
            CysaniaConfig newConfig = Instantiate(config);
            config.gameObject.SetActive(true);

            newConfig.name = config.name;  // remove the (Clone) suffix

            newConfig.InstantiateAsset(() =>
            {
                newConfig.gameObject.SetActive(true);
                completed = true;
                onComplete?.Invoke(newConfig);
            });
            // The callback has run, or runs when the asset is loaded.
            completed = true;

            if (config.musicClip.audio != null)
            {
                // Music comes from the template's clip, and the sound manager is flagged as
                // playing this kind of music.
                ManagerSingleton<SoundManager>.get.PlayNamedAudio(config.musicClip, config.startAtRandomPoint, false);
                ManagerSingleton<SoundManager>.get.playingCysaniaMusic = true;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("CreateCysania :: " + e);
            if (!completed)
            {
                onComplete?.Invoke(null);
            }
        }
    }

    /// <summary>
    /// Reports false for a null config or a thrown exception; otherwise reports the asset unload
    /// result after the GameObject is destroyed.
    /// </summary>
    public static void DestroyCysania(CysaniaConfig config, Action<bool> onComplete = null)
    {
        if (config == null)
        {
            onComplete?.Invoke(false);
            return;
        }

        try
        {
            config.DestroyAsset((bool result) =>
            {
                if (config.gameObject != null)
                {
                    Destroy(config.gameObject);
                }

                onComplete?.Invoke(result);
            });
        }
        catch (Exception)
        {
            onComplete?.Invoke(false);
        }
    }


    /// <summary>
    /// Without a valid asset key only the scene graph runs and onInstance fires at once; with one,
    /// onInstance fires after the load and after any earlier instance has been unloaded.
    /// </summary>
    private void InstantiateAsset(Action onInstance = null)
    {
        if (Asset == null || !Asset.RuntimeKeyIsValid())
        {
            if (sceneGraph != null)
            {
                // A copy of the graph is played, named like the referenced graph, rather than the
                // referenced graph itself.
                var sceneGraphCopy = sceneGraph.Copy() as HeartSceneGraph;
                sceneGraphCopy.name = sceneGraph.name;
                sceneGraphCopy.PlayScene();
            }

            onInstance?.Invoke();
            return;
        }

        Debug.Log("CysaniaConfig: InstantiateAsset");
        ManagerSingleton<AssetsManager>.get.LoadGameInstance(Asset, null, false, instance =>
        {
            // Any instance already held is unloaded before the new one is stored, so at most one
            // loaded instance is tracked per config.
            DestroyAsset((result) =>
            {
                _assetInstance = instance;
                if (sceneGraph != null)
                {
                    var sceneGraphCopy = sceneGraph.Copy() as HeartSceneGraph;
                    sceneGraphCopy.name = sceneGraph.name;
                    sceneGraphCopy.PlayScene();
                }

                onInstance?.Invoke();
            });
        }, null);
    }

    /// <summary>
    /// When no instance is held this reports true at once; otherwise the result comes from the
    /// asset manager's unload callback.
    /// </summary>
    private void DestroyAsset(Action<bool> onComplete = null)
    {
        if (_assetInstance != null)
        {
            Debug.Log("CysaniaConfig: DestroyAsset");
            if (_assetInstance != null)
            {
                VisualLogicListener listener = _assetInstance.GetComponent<VisualLogicListener>();
                if (listener != null && listener.logic != null)
                {
                    // Event listening is stopped before the unload starts.
                    listener.logic.StopListeningEvents();
                }
            }

            ManagerSingleton<AssetsManager>.get.UnloadGameInstance(_assetInstance, (result) =>
            {
                // The field is cleared only when the unload completes, so until then the instance
                // is still treated as loaded.
                _assetInstance = null;
                onComplete?.Invoke(result);
            });
            return;
        }

        onComplete?.Invoke(true);
    }

    /// <summary>
    /// With checkStopTime set, a config whose StopTime is off is never active. Otherwise the
    /// filters are tested against the scene, this GameObject and the current game time.
    /// </summary>
    public bool IsActive(SceneType scene, bool checkStopTime = false)
    {
        if (checkStopTime && !StopTime)
        { return false; }

        return _filters.IsValid(new object[] { scene, this.gameObject, ManagerSingleton<TimeManager>.get.Time });
    }

    /// <summary>
    /// Starts every NPC config with this config as its owner, then switches game state when a state
    /// other than empty or None is set.
    /// </summary>
    protected override void OnInitComplete()
    {
        foreach (var config in configNPCs)
        {
            config.Play(this, null);
        }

        // init this only when it has value
        if(!string.IsNullOrEmpty(InitialGameState) && InitialGameState!="None")
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState(InitialGameState);
        }
    }
}

#region Reference Handlers

[Serializable]
public class AssetReferenceCysania : AssetReference
{
    public AssetReferenceCysania(string guid) : base(guid)
    {

    }

    /// <summary>
    /// Each load or instantiate chains a step that hands back the CysaniaConfig component of the
    /// resulting GameObject instead of the GameObject.
    /// </summary>
    public AsyncOperationHandle<CysaniaConfig> InstantiateAsync(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        AsyncOperationHandle<GameObject> handle = base.InstantiateAsync(position, rotation, parent);
        return Addressables.ResourceManager.CreateChainOperation(handle, GameObjectReady);
    }

    public AsyncOperationHandle<CysaniaConfig> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false)
    {
        AsyncOperationHandle<GameObject> handle = base.InstantiateAsync(parent, instantiateInWorldSpace);
        return Addressables.ResourceManager.CreateChainOperation(handle, GameObjectReady);
    }

    public AsyncOperationHandle<CysaniaConfig> LoadAssetAsync()
    {
        AsyncOperationHandle<GameObject> handle = base.LoadAssetAsync<GameObject>();
        return Addressables.ResourceManager.CreateChainOperation(handle, GameObjectReady);
    }

    private AsyncOperationHandle<CysaniaConfig> GameObjectReady(AsyncOperationHandle<GameObject> arg)
    {
        // GetComponent gives null when the GameObject has no CysaniaConfig, and that null becomes
        // the completed result.
        var config = arg.Result.GetComponent<CysaniaConfig>();
        return Addressables.ResourceManager.CreateCompletedOperation(config, string.Empty);
    }

    public override bool ValidateAsset(UnityEngine.Object obj)
    {
        GameObject result = obj as GameObject;
        // Only a GameObject that carries a CysaniaConfig counts as a valid asset.
        return result != null && result.GetComponent<CysaniaConfig>() != null;
    }

    public override bool ValidateAsset(string path)
    {
        // Path-based validation rejects every path.
        return false;
    }

    /// <summary>
    /// Release an instance that was instantiated using AssetReference.InstantiateAsync
    /// </summary>
    /// <param name="op">The AsyncOperationHandle that was returned from AssetReference.InstantiateAsync</param>
    public void ReleaseInstance(AsyncOperationHandle<CysaniaConfig> op)
    {
        // The component's GameObject is released as an instance first, then the handle itself is
        // released.
        Component c = op.Result;
        if (c != null)
        {
            Addressables.ReleaseInstance(c.gameObject);
        }
        Addressables.Release(op);
    }
}
#endregion

/// <summary>
/// Keeps two lists: _cysaniaConfigs are the templates, and _happns are the live clones made from
/// them by CreateCysania.
/// </summary>
public class CysaniaHandle : VisualLogicListener
{
    #region Inspector

    [SerializeField]
    private CustomFilter _filters;

    [SerializeField]
    private TrendQuality _trendQuality;
    public TrendQuality TrendQuality { get { return _trendQuality; } }

    [SerializeField]
    private List<CysaniaConfig> _cysaniaConfigs = new List<CysaniaConfig>();
    /// <summary>
    /// Returns a copy of the template list, so callers can change it without changing the handle.
    /// </summary>
    public List<CysaniaConfig> Happns
    {
        get
        {
            ClearObsoleteHappns();

            if (_cysaniaConfigs.Count <= 0)
            {
                return new List<CysaniaConfig>();
            }
            else
            {
                return new List<CysaniaConfig>(_cysaniaConfigs);
            }
        }
    }
    #endregion
    
    /// <summary>
    /// Clones currently spawned; entries whose objects were destroyed elsewhere are pruned by
    /// ClearObsoleteHappns before each use.
    /// </summary>
    private readonly List<CysaniaConfig> _happns = new List<CysaniaConfig>();
    public List<CysaniaConfig> ActiveHappns
    {
        get
        {
            ClearObsoleteHappns();

            if (_happns.Count <= 0)
            {
                return new List<CysaniaConfig>();
            }
            else
            {
                return new List<CysaniaConfig>(_happns);
            }
        }
    }

    public void AddCysania(CysaniaConfig config)
    {
        _cysaniaConfigs.Add(config);
    }

    public void ClearHappns()
    {
        _cysaniaConfigs.Clear();
    }

    /// <summary>
    /// Merges this handle's own scene conditions with every template's Scenes, so the same scene
    /// can appear more than once.
    /// </summary>
    public List<SceneType> Scenes
    {
        get
        {
            List<SceneType> scenes = new List<SceneType>();

            List<CustomFilter.CustomConditionScene> conditions = _filters.GetFilters<CustomFilter.CustomConditionScene>();
            for(int i = 0; i < conditions.Count; i++)
            {
                var scene = conditions[i].Scene;
                if(scene != SceneType.None)
                {
                    scenes.Add(scene);
                }
            }

            for(int i = 0; i < _cysaniaConfigs.Count; i++)
            {
                List<SceneType> scene = _cysaniaConfigs[i].Scenes;
                if(scene.Count > 0)
                {
                    scenes.AddRange(scene);
                }
            }

            return scenes;
        }
    }

    /// <summary>
    /// Unlike CysaniaConfig.IsActive, no game time is passed to the filters here.
    /// </summary>
    public bool IsActive(SceneType scene)
    {
        return _filters.IsValid(new object[] { scene, this.gameObject });
    }

    /// <summary>
    /// Matches by name, which works for a template because its clones carry the same name.
    /// </summary>
    public bool IsActiveCysania(CysaniaConfig cysania)
    {
        if (cysania == null)
        { return false; }

        return _happns.Exists(x => x.name.CompareTo(cysania.name) == 0);
    }

    /// <summary>
    /// Starts unloading every live clone without waiting for it to finish, then walks the templates
    /// and spawns each one active in the scene.
    /// </summary>
    public void LoadHappns(SceneType scene, Action onComplete)
    {
        ClearObsoleteHappns();

        UnloadHappns(null);

        LoadHappns(0, scene, onComplete);
    }

    /// <summary>
    /// Takes a snapshot of the live clones so removals during the chain do not shift the list being
    /// walked; a null predicate removes all of them.
    /// </summary>
    public void UnloadHappns(System.Predicate<CysaniaConfig> predicate = null, Action onComplete = null)
    {
        ClearObsoleteHappns();

        List<CysaniaConfig> cysaniaConfigs = ActiveHappns;

        UnloadHappns(0, cysaniaConfigs, predicate, onComplete);
    }

    /// <summary>
    /// Spawns only the first template that matches; onComplete gets true after it is created, or
    /// false at once when none matches.
    /// </summary>
    public void ShowCysania(System.Predicate<CysaniaConfig> predicate, Action<bool> onComplete)
    {
        ClearObsoleteHappns();

        foreach (CysaniaConfig config in _cysaniaConfigs)
        {
            if (predicate(config))
            {
                AddCysaniaConfig(config, () => { onComplete?.Invoke(true); });
                return;
            }
        }

        onComplete?.Invoke(false);
    }

    /// <summary>
    /// Removes only the first live clone that matches; false is reported when there are no clones
    /// or none matches.
    /// </summary>
    public void HideCysania(System.Predicate<CysaniaConfig> predicate, Action<bool> onComplete)
    {
        ClearObsoleteHappns();

        List<CysaniaConfig> cysaniaConfigs = ActiveHappns;
        if (cysaniaConfigs.Count <= 0)
        {
            onComplete?.Invoke(false);
            return;
        }

        foreach (CysaniaConfig config in cysaniaConfigs)
        {
            if (predicate(config))
            {
                RemoveCysaniaConfig(config, () => { onComplete?.Invoke(true); });
                return;
            }
        }

        onComplete?.Invoke(false);
    }

    /// <summary>
    /// Get the actived daily cysania configs
    /// </summary>
    public List<CysaniaConfig> GetActiveDailyHappns()
    {
        // Keeps the templates whose non-scene conditions are false one time unit before now and
        // true now, so only configs that have just become active remain. Example: a condition true
        // from time 100 keeps its config at now 100 (99 is false) and drops it at now 101. A
        // config with no filter component is kept, but one whose only conditions are scene
        // conditions is dropped, because both checks stay true.
        var cysaniaConfigs = Happns;
        GameDateTime now = new GameDateTime((int)ManagerSingleton<TimeManager>.get.Time.Value);
        // Past is clamped to 0, so at time 0 both checks use the same time.
        GameDateTime past = new GameDateTime(Mathf.Clamp((int)now.Value - 1, 0, float.MaxValue));
        // Walks backwards so RemoveAt does not shift items still to be visited.
        for (var i = cysaniaConfigs.Count - 1; i >= 0; i--)
        {
            var filters = cysaniaConfigs[i].Filters;
            bool isValid = true;
            if (filters != null)
            {
                bool pastCondition = true, nowCondition = true;
                for(int j = 0; j < filters.Length; j++)
                {
                    if(!typeof(CustomFilter.CustomConditionScene).IsAssignableFrom(filters[j].GetType()))
                    {
                        pastCondition &= filters[j].IsValid(new object[] { past, cysaniaConfigs[i] });
                        nowCondition &= filters[j].IsValid(new object[] { now, cysaniaConfigs[i] });
                    }
                }
                
                isValid = !pastCondition && nowCondition;
            }
            if (!isValid)
            {
                cysaniaConfigs.RemoveAt(i);
            }
        }
        return cysaniaConfigs;
    }

    #region Private

    /// <summary>
    /// x == null uses Unity's equality, so clones destroyed elsewhere are pruned too.
    /// </summary>
    void ClearObsoleteHappns() { _happns.RemoveAll(x => x == null || x.gameObject == null); }

    void AddCysaniaConfig(CysaniaConfig config, Action onComplete)
    {
        CysaniaConfig.CreateCysania(config, (newConfig) =>
        {
            // A failed spawn passes null and is not recorded, but onComplete still runs so the
            // chains go on.
            if (newConfig != null)
            {
                _happns.Add(newConfig);
            }

            onComplete?.Invoke();
        });
    }

    void RemoveCysaniaConfig(CysaniaConfig config, Action onComplete)
    {
        CysaniaConfig.DestroyCysania(config, (result) =>
        {
            // The clone is found by name, since it carries the template's name; it is removed
            // after it has been destroyed.
            CysaniaConfig activeCysania = _happns.Find(x => x.name.CompareTo(config.name) == 0);
            _happns.Remove(activeCysania);
            onComplete?.Invoke();
        });
    }

    /// <summary>
    /// Recursive chain: the next template is tried only after the current clone's creation has
    /// called back, so templates spawn one after another in list order.
    /// </summary>
    void LoadHappns(int index, SceneType scene, Action onComplete)
    {
        if (index < _cysaniaConfigs.Count)
        {
            if (_cysaniaConfigs[index].IsActive(scene))
            {
                AddCysaniaConfig(_cysaniaConfigs[index], () => { LoadHappns(++index, scene, onComplete); });
            }
            else
            {
                LoadHappns(++index, scene, onComplete);
            }

            return;
        }

        onComplete?.Invoke();
    }

    /// <summary>
    /// Same one-at-a-time chain as loading: each removal's callback starts the next index, and
    /// onComplete fires after the last one.
    /// </summary>
    void UnloadHappns(int index, List<CysaniaConfig> cysaniaConfigs, System.Predicate<CysaniaConfig> predicate, Action onComplete)
    {
        if (index < cysaniaConfigs.Count)
        {
            if ((predicate == null) || (predicate(cysaniaConfigs[index])))
            {
                RemoveCysaniaConfig(cysaniaConfigs[index], () => { UnloadHappns(++index, cysaniaConfigs, predicate, onComplete); });
            }
            else
            {
                UnloadHappns(++index, cysaniaConfigs, predicate, onComplete);
            }

            return;
        }

        onComplete?.Invoke();
    }

    #endregion
}
