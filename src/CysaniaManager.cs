/*
 * Keeps two live lists for the current scene: handle instances cloned from serialized prefabs, and
 * config instances created from the scene config's list. FinishInit clones the handles that are
 * active, then loads happns unless the first active heart scene graph disallows it. LoadHappns
 * starts loads that report back through callbacks and counts every handle and config, loaded or
 * skipped, firing its completion callback when the count reaches the combined total. A name that
 * no handle could show is kept in nextForcedCysania and retried by the next LoadHappns.
 * OnBroadcast, subscribed to the pre-change-scene event, destroys created configs and drops
 * handles that are no longer active before the scene switches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MelroTia.HeartScenes;
using MelroTia.Manager;
using UnityEngine;

public class CysaniaManager : ManagerSingleton<CysaniaManager>, IGameEventListener
{
    /// <summary>
    /// Prefabs that LoadCysaniaHandles clones into _happns when they are active for the current
    /// scene and no live clone with the same name exists.
    /// </summary>
    [SerializeField]
    private List<CysaniaHandle> _prefabHappns = new List<CysaniaHandle>();

    /// <summary>
    /// Set by ShowCysania when no handle showed the requested name; LoadHappns tries it first on
    /// the next load and then clears it.
    /// </summary>
    [HideInInspector]
    public string nextForcedCysania;

    public CysaniaCityTalentsManager cityTalentsManager;

    /// <summary>
    /// Live clones, parented under this manager; each clone gets its prefab's name, so the name
    /// comparisons in IsActiveCysania match prefab against clone.
    /// </summary>
    private readonly List<CysaniaHandle> _happns = new List<CysaniaHandle>();

    /// <summary>
    /// Configs made by CysaniaConfig.CreateCysania; ClearCysaniaConfigs destroys and empties them
    /// at the start of each LoadHappns and on broadcast.
    /// </summary>
    private readonly List<CysaniaConfig> _configs = new List<CysaniaConfig>();

    protected override void InitializeImpl(Action _onFinished)
    {
        // Registers OnBroadcast for the pre-change-scene event; EndManager removes the listener.
        SceneManager.get.preChangeSceneEvent.AddListener(this);
        if (_onFinished != null)
        {
            _onFinished();
        }
    }

    public override void EndManager()
    {
        // If SceneManager.get is null there is nothing to unsubscribe from, so removal is skipped
        // while cleanup still runs.
        if (SceneManager.get != null)
        {
            SceneManager.get.preChangeSceneEvent.RemoveListener(this);
        }

        ClearCysaniaConfigs();
        ClearAllCysaniaHandles();
        cityTalentsManager.CleanUp();
        base.EndManager();
    }

    public override void FinishInit(Action _onFinished)
    {
        // Handles must exist before the loop below, because IsActiveAnyCysania and LoadHappns both
        // read _happns.
        LoadCysaniaHandles();
        bool canLoadHappns = true;
        // Only the first non-null active graph is looked at because of the break; if none is
        // active, canLoadHappns stays true and happns load.
        foreach (HeartSceneGraph current in SceneManager.get.sceneConfig.heartScenes)
        {
            if (current != null && current.IsActive())
            {
                var go = new GameObject();
                var def = go.AddComponent<HeartSceneDefinition>();
                def.heartSceneGraph = current;
                // When happns are already active and this graph does not allow them, the new
                // definition gets ResetSceneToShowHappns.
                if (IsActiveAnyCysania(false) && !current.happnsCanBeLoadedInHS)
                {
                    def.ResetSceneToShowHappns = true;
                }

                canLoadHappns = current.happnsCanBeLoadedInHS;
                break;
            }
        }

        if (canLoadHappns)
        {
            LoadHappns(SceneManager.get.currentScene, () => { _onFinished?.Invoke(); });
        }
        else
        {
            if (_onFinished != null)
            {
                _onFinished();
            }
        }

        // Runs once the load has been started, on both branches, without waiting for the load's
        // completion callback.
        cityTalentsManager.Init();
    }

    /// <summary>
    /// With checkingStopTime false, handles are checked first and then configs; with true, handles
    /// are skipped and only configs are asked, with the flag passed on.
    /// </summary>
    public bool IsActiveAnyCysania(bool checkingStopTime)
    {
        SceneType currentScene = SceneManager.get.currentScene;
        if (!checkingStopTime)
        {
            for (int i = 0; i < this._happns.Count; i++)
            {
                if (this._happns[i] != null && this._happns[i].IsActive(currentScene))
                {
                    return true;
                }
            }
        }

        for (int j = 0; j < this._configs.Count; j++)
        {
            if (this._configs[j] != null && this._configs[j].IsActive(currentScene, checkingStopTime))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares by name rather than by reference, so a prefab counts as active when a clone
    /// carrying its name is live.
    /// </summary>
    public bool IsActiveCysania(CysaniaHandle cysania)
    {
        return cysania != null && _happns.Exists((CysaniaHandle x) => x.name.CompareTo(cysania.name) == 0);
    }

    public bool IsActiveCysania(CysaniaConfig cysania)
    {
        if (cysania == null)
        {
            return false;
        }

        // Drops configs that are null or whose gameObject is gone, so destroyed entries are never
        // reported active.
        ClearObsoleteHappns();
        return _configs.Exists((CysaniaConfig x) => x.name.CompareTo(cysania.name) == 0) ||
               this._happns.Exists((CysaniaHandle x) => x.IsActiveCysania(cysania));
    }

    private void ClearObsoleteHappns()
    {
        this._configs.RemoveAll((CysaniaConfig x) => x == null || x.gameObject == null);
    }

    private bool ShouldHandleBeActive(CysaniaHandle handle)
    {
        return handle != null && handle.IsActive(SceneManager.get.currentScene);
    }

    public void ShowCysania(string hap_name, Action onComplete)
    {
        ShowCysania(0, hap_name, 0, onComplete);
    }
    
    /// <summary>
    /// Walks _happns one index at a time, moving on from inside each handle's callback.
    /// loadedHappns counts handles that showed the name. Example with three handles: 0 fails, 1
    /// shows a non-exclusive match (count 1), 2 fails; the end is reached with count 1, so
    /// nextForcedCysania stays null and onComplete fires once.
    /// </summary>
    private void ShowCysania(int index, string hap_name, int loadedHappns, Action onComplete)
    {
        if (index < this._happns.Count)
        {
            Predicate<CysaniaConfig> predicate = (CysaniaConfig x) => x.name.CompareTo(hap_name) == 0;
            this._happns[index].ShowCysania(predicate, result =>
            {
                if (result == true)
                {
                    this.nextForcedCysania = null;
                    // An exclusive match stops the walk: every other handle unloads all happns
                    // except this name, and onComplete is called here.
                    if (this._happns[index].Happns.Find(predicate).exclusiveCysania)
                    {
                        for (int i = 0; i < this._happns.Count; i++)
                        {
                            if (index != i)
                            {
                                this._happns[i].UnloadHappns((CysaniaConfig x) => x.name.CompareTo(hap_name) != 0, null);
                            }
                        }
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    }
                    else
                    {
                        this.ShowCysania(++index, hap_name, ++loadedHappns, onComplete);
                    }
                }
                else
                {
                    this.ShowCysania(++index, hap_name, loadedHappns, onComplete);
                }
            });
            return;
        }
        // Reached after every handle was tried with no exclusive match; if none showed the name,
        // it is kept for the next LoadHappns.
        if (loadedHappns <= 0)
        {
            nextForcedCysania = hap_name;
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Asks every handle to hide the matching config without waiting for any callback.
    /// </summary>
    public void HideCysania(string hap_name)
    {
        Predicate<CysaniaConfig> predicate = (CysaniaConfig x) => x.name.CompareTo(hap_name) == 0;
        for (int i = 0; i < this._happns.Count; i++)
        {
            this._happns[i].HideCysania(predicate, null);
        }
    }

    /// <summary>
    /// Priority order: the forced name, then the first exclusive active scene config, then the
    /// first handle holding an exclusive active happn, otherwise everything. Example: two scene
    /// configs and one handle give maxLoaded 3; each load or skip adds one, and the third increment
    /// fires onComplete unless a forced creation is still pending.
    /// </summary>
    public void LoadHappns(SceneType scene, Action onComplete)
    {
        ClearCysaniaConfigs();
        List<CysaniaConfig> cysaniaConfigs = SceneManager.get.sceneConfig.cysaniaConfigs;
        int cysaniaIndex = 0;
        int maxLoaded = cysaniaConfigs.Count + this._happns.Count;
        
        int forcedCysania = 0;
        if (!string.IsNullOrEmpty(nextForcedCysania))
        {
            // Tries the handles first; a handle that shows it clears nextForcedCysania, which
            // skips the scene-config path below.
            ShowCysania(nextForcedCysania, null);
            if (!string.IsNullOrEmpty(nextForcedCysania))
            {
                var scnCysania = cysaniaConfigs.Find(cfg => cfg.name == nextForcedCysania);
                if (scnCysania != null)
                {
                    // Holds back counter-driven completion until the forced creation callback
                    // runs; that callback fires onComplete itself if the counter already reached
                    // the total or the config is exclusive.
                    forcedCysania = 1;
                    CysaniaConfig.CreateCysania(scnCysania, (newConfig) =>
                    {
                        this._configs.Add(newConfig);
                        forcedCysania = 0;
                        if (cysaniaIndex >= maxLoaded || scnCysania.exclusiveCysania)
                        {
                            onComplete?.Invoke();
                        }
                    });

                    // An exclusive forced config loads alone; completion comes only from its
                    // creation callback.
                    if (scnCysania.exclusiveCysania)
                    {
                        return;
                    }
                }
            }

            // Cleared on every path that reaches here, so a forced name is used at most once.
            nextForcedCysania = null;
        }

        // The first exclusive active scene config is the only one created; completion comes from
        // its callback.
        for (int j = 0; j < cysaniaConfigs.Count; j++)
        {
            if (cysaniaConfigs[j].exclusiveCysania && cysaniaConfigs[j].IsActive(scene))
            {
                CysaniaConfig.CreateCysania(cysaniaConfigs[j], (newConfig) =>
                {
                    this._configs.Add(newConfig);
                    onComplete?.Invoke();
                });

                return;
            }
        }

        // Same rule for handles: only the first handle with an exclusive active happn loads, and
        // its callback completes the load.
        if (_happns.Exists(x => x.Happns.Exists(y => y.exclusiveCysania && y.IsActive(scene))))
        {
            this._happns.Find(x => x.Happns.Exists(y => y.exclusiveCysania && y.IsActive(scene))).LoadHappns(scene,
                () =>
                {
                    onComplete?.Invoke();
                });
            return;
        }

        // Inactive handles, and inactive configs below, still advance the counter so the total can
        // be reached.
        foreach (var handle in this._happns)
        {
            if (handle.IsActive(scene))
            {
                handle.LoadHappns(scene, (() =>
                {
                    if (++cysaniaIndex >= maxLoaded && forcedCysania == 0)
                    {
                        onComplete?.Invoke();
                    }
                }));
            }
            else
            {
                if (++cysaniaIndex >= maxLoaded && forcedCysania == 0)
                {
                    onComplete?.Invoke();
                }
            }
        }

        foreach (CysaniaConfig cysaniaConfig in cysaniaConfigs)
        {
            if (cysaniaConfig.IsActive(scene))
            {
                CysaniaConfig.CreateCysania(cysaniaConfig, (newConfig) =>
                {
                    this._configs.Add(newConfig);
                    if (++cysaniaIndex >= maxLoaded && forcedCysania == 0)
                    {
                        onComplete?.Invoke();
                    }
                });
            }
            else
            {
                if (++cysaniaIndex >= maxLoaded && forcedCysania == 0)
                {
                    onComplete?.Invoke();
                }
            }
        }

        // With no handles and no scene configs the loops never count, so completion is called
        // here.
        if (maxLoaded == 0 && forcedCysania == 0)
        {
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// Drops inactive handles first, so the IsActiveCysania check below sees only survivors and no
    /// second clone of a prefab is made.
    /// </summary>
    private void LoadCysaniaHandles()
    {
        ClearNoActiveCysaniaHandles();
        foreach (CysaniaHandle handle in this._prefabHappns)
        {
            if (handle.IsActive(SceneManager.get.currentScene) && !IsActiveCysania(handle))
            {
                CysaniaHandle instance;
                // Parented under this manager; the name is copied so name matching treats the
                // clone as its prefab.
                instance = GameObject.Instantiate(handle, this.transform);
                instance.name = handle.name;
                this._happns.Add(instance);
            }
        }
    }

    public void ClearCysaniaConfig(CysaniaConfig cysania)
    {
        // Removes the entry with the same name from the list, then destroys the config that was
        // passed in.
        CysaniaConfig cysaniaConfig = this._configs.Find((CysaniaConfig x) => x.name.CompareTo(cysania.name) == 0);
        if (cysaniaConfig != null)
        {
            this._configs.Remove(cysaniaConfig);
        }

        CysaniaConfig.DestroyCysania(cysania, null);
    }

    private void ClearCysaniaConfigs()
    {
        foreach (CysaniaConfig c in this._configs)
        {
            CysaniaConfig.DestroyCysania(c, null);
        }

        this._configs.Clear();
    }

    /// <summary>
    /// Each handle is destroyed from its unload callback, while the list is cleared at once.
    /// </summary>
    private void ClearAllCysaniaHandles()
    {
        foreach (CysaniaHandle handle in this._happns)
        {
            if (handle != null && handle.gameObject != null)
            {
                handle.UnloadHappns(null, ()=>
                {
                    Destroy(handle.gameObject);
                });
            }
        }

        this._happns.Clear();
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift unvisited entries. Handles still active are kept
    /// but unloaded with no callback.
    /// </summary>
    private void ClearNoActiveCysaniaHandles()
    {
        for (int i = this._happns.Count - 1; i >= 0; i--)
        {
            CysaniaHandle handle = this._happns[i];
            if (!ShouldHandleBeActive(handle))
            {
                if (handle != null)
                {
                    handle.UnloadHappns(null, () =>
                    {
                        Destroy(handle.gameObject);
                    });
                }

                this._happns.RemoveAt(i);
            }
            else
            {
                handle.UnloadHappns(null, null);
            }
        }
    }

    /// <summary>
    /// Coroutine that applies the TrendQuality of each handle's active daily happns, then for
    /// prefabs that should be active but have no live clone applies the prefab's TrendQuality and
    /// calls logic.InitCysaniaHandle, and finally waits on cityTalentsManager.OnDayEnds. Whenever
    /// real time since the last yield passes the fixed budget, it yields to end of frame and
    /// restarts the timer.
    /// </summary>
    public IEnumerator ProcessEndDay()
    {
        float currTime = UnityEngine.Time.realtimeSinceStartup;
        WaitForEndOfFrame endFrame = new WaitForEndOfFrame();
        for (int i = 0; i < _happns.Count; i++)
        {
            List<CysaniaConfig> activeHappns = _happns[i].GetActiveDailyHappns();
            for (int j = 0; j < activeHappns.Count; j++)
            {
                if (activeHappns[j].TrendQuality != null)
                {
                    activeHappns[j].TrendQuality.ApplyQuality();
                }

                if (UnityEngine.Time.realtimeSinceStartup - currTime > 0.04347826f)
                {
                    yield return endFrame;
                    currTime = UnityEngine.Time.realtimeSinceStartup;
                }
            }

            if (UnityEngine.Time.realtimeSinceStartup - currTime > 0.04347826f)
            {
                yield return endFrame;
                currTime = UnityEngine.Time.realtimeSinceStartup;
            }
        }

        foreach (CysaniaHandle prefabCysania in this._prefabHappns)
        {
            bool shouldBeActive = prefabCysania.IsActive(SceneManager.get.currentScene);
            bool alreadyActive = IsActiveCysania(prefabCysania);
            if (shouldBeActive && !alreadyActive)
            {
                if (prefabCysania.TrendQuality != null)
                {
                    prefabCysania.TrendQuality.ApplyQuality();
                }

                if (prefabCysania.logic != null)
                {
                    prefabCysania.logic.InitCysaniaHandle();
                }
            }

            if (UnityEngine.Time.realtimeSinceStartup - currTime > 0.04347826f)
            {
                yield return endFrame;
                currTime = UnityEngine.Time.realtimeSinceStartup;
            }
        }

        yield return cityTalentsManager.OnDayEnds();
    }

    /// <summary>
    /// Runs for the pre-change-scene event: created configs are destroyed, handles inactive for the
    /// current scene are destroyed, and the rest are unloaded.
    /// </summary>
    public void OnBroadcast(GameEventData gameEventData)
    {
        ClearCysaniaConfigs();
        ClearNoActiveCysaniaHandles();
    }

    /// <summary>
    /// Fixed identifier returned to the game event system.
    /// </summary>
    public string GetObjectName()
    {
        return "CysaniaManager";
    }
}
