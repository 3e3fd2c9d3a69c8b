/*
 * Per-scene settings component whose inspector fields describe a location, its NPC spawning,
 * walkpoints, music and dialogue. LoadSceneArt loads the named art scene additively through
 * AssetsManager and records the resulting SceneInstance. OnSceneLoaded then marks the art as
 * loaded, sets the movement speed and drone state, and optionally activates a presence.
 * UnloadLoadedScenes releases every recorded instance and calls onComplete once every instance has
 * been accounted for. The sceneArtLoaded flag is what WaitForArtSceneLoaded polls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using MelroTia.Dialogues;
using MelroTia.HeartScenes;

public class SceneConfig : MonoBehaviour
{
    [SerializeField]
    public SceneType sceneType;
    [SerializeField]
    [SceneNameAttribute]
    public string sceneArt;
    [SerializeField]
    public TrendName locationTrend;
    [SerializeField]
    public EMapSpot mapSpot;
    [SerializeField]
    public SceneStyle sceneStyle;
    [SerializeField]
    public bool isDark;
    [SerializeField]
    public List<CysaniaConfig> cysaniaConfigs;
    [SerializeField]
    public List<HeartSceneGraph> heartScenes;
    [SerializeField]
    public int startingRandomNPCs;
    [SerializeField]
    public int newRandomNPCs;
    [SerializeField]
    public int eachHours;
    [SerializeField]
    public int maxRandomNPCs;
    [SerializeField]
    public int numWalkpointGroupsEnabled;
    [SerializeField]
    public List<WalkpointGroup> walkpointGroups;
    [SerializeField]
    public DialogueGraph dialogueRandomNPC;
    [SerializeField]
    public bool startAtRandomPoint;
    [SerializeField]
    public bool startPlayWithFirstSong;
    [SerializeField]
    public List<NamedAudio> musicClips;
    [SerializeField]
    public NamedAudio ambientClip;
    [SerializeField]
    private AudioMixerSnapshotName audioMixerProfile;
    [SerializeField]
    private bool activatePresenceOnEnter;
    [SerializeField]
    private PresenceID presenceId;
    /// <summary>
    /// Filled by the LoadSceneArt callback, and emptied by UnloadLoadedScenes after every entry is
    /// counted.
    /// </summary>
    public List<SceneInstance> LoadedScenes = new List<SceneInstance>();
    [HideInInspector]
    public bool sceneArtLoaded;

    public virtual void UnloadLoadedScenes(Action onComplete)
    {
        // The callbacks share the completed counter and compare it with the count taken here.
        // Example: with three scenes of which one is invalid, the invalid one counts 1 at once and
        // the two unload callbacks bring it to 3, which fires onComplete.
        int completed = 0;
        int maxCount = this.LoadedScenes.Count;
        // With nothing loaded, onComplete runs right away.
        if (maxCount <= 0)
        {
            this.LoadedScenes.Clear();
            Action action = onComplete;
            if (action == null)
                return;
            action();
        }
        else
        {
            for (int index = 0; index < this.LoadedScenes.Count; ++index)
            {
                // An invalid scene is counted as finished without an unload call.
                if (!this.LoadedScenes[index].Scene.IsValid())
                {
                    ++completed;
                    if (completed == maxCount)
                    {
                        this.LoadedScenes.Clear();
                        Action action = onComplete;
                        if (action != null)
                            action();
                    }
                }
                else
                {
                    try
                    {
                        // The name is read before unloading so the callback can log it.
                        string sceneName = this.LoadedScenes[index].Scene.name;
                        ManagerSingleton<AssetsManager>.get.UnloadGameScene(this.LoadedScenes[index], (result =>
                        {
                            Debug.Log("UnloadLoadedScenes: " + sceneName);
                            ++completed;
                            if (completed != maxCount)
                                return;
                            this.LoadedScenes.Clear();
                            Action action = onComplete;
                            if (action == null)
                                return;
                            action();
                        }));
                    }
                    catch (Exception ex)
                    {
                        // A call that throws still counts as finished, so the remaining
                        // completions can still reach maxCount.
                        Debug.LogError("UnloadLoadedScenes :: " + ex);
                        ++completed;
                        if (completed == maxCount)
                        {
                            this.LoadedScenes.Clear();
                            Action action = onComplete;
                            if (action != null)
                                action();
                        }
                    }
                }
            }
        }
    }

    public virtual void LoadSceneArt()
    {
        // The flag stays false until the load callback succeeds, and this only applies when a load
        // is started.
        this.sceneArtLoaded = false;
        // An empty name or "None" means the scene has no art, and the flag becomes true
        // immediately.
        if (!string.IsNullOrEmpty(this.sceneArt) && !(this.sceneArt == "None"))
        {
            // An art scene that is already loaded is not added to LoadedScenes, and OnSceneLoaded
            // does not run for it.
            if (!SceneManager.GetSceneByName(this.sceneArt).isLoaded)
            {
                // The art scene loads additively from "Scenes/<sceneArt>". Progress reports are
                // ignored.
                ManagerSingleton<AssetsManager>.get.LoadGameScene(string.Format("Scenes/{0}", this.sceneArt), LoadSceneMode.Additive, true, (sceneins =>
                {
                    // On a failed load only an error is logged, and sceneArtLoaded keeps the false
                    // value set above.
                    if (sceneins.Scene.isLoaded)
                    {
                        this.LoadedScenes.Add(sceneins);
                        this.OnSceneLoaded(sceneins.Scene, LoadSceneMode.Additive);
                    }
                    else
                        Debug.LogError(string.Format("Scene \"{0}\" not loaded", ("Scenes/" + this.sceneArt)));
                }), (progress => { }));
                return;
            }
            this.sceneArtLoaded = true;
            return;
        }
        this.sceneArtLoaded = true;
    }

    protected void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
    {
        this.sceneArtLoaded = true;
        // Outdoor scenes use speed 1, and every other style uses 1.2.
        CustomThirdPersonUserControl.ChangeSceneSpeed(this.sceneStyle == SceneStyle.Outdoor ? 1f : 1.2f);
        this.CheckDronInitialSceneState();
        if (!this.activatePresenceOnEnter)
            return;
        PresenceManagerBase<PresenceManagerStandalone>.Get.ActivatePresence(this.presenceId);
    }

    public void CheckDronInitialSceneState()
    {
        // The drone starts detached only when the scene is restricted and a drone exists without
        // StealthMode unlocked. A missing drone gives false.
        if (this.IsSceneAreaRestricted() && ManagerSingleton<DataManager>.get.drone != null && !ManagerSingleton<DataManager>.get.drone.IsFeatureUnlocked(DroneFeature.StealthMode))
            Dron.initDetached = true;
        else
            Dron.initDetached = false;
    }

    public bool IsSceneAreaRestricted()
    {
        // Missing manager, database or scene table all yield false.
        if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.db != null && ManagerSingleton<DataManager>.get.db.Scene != null)
        {
            DB.Scene sceneData = ManagerSingleton<DataManager>.get.db.Scene.GetByID(this.sceneType);
            if (sceneData != null && sceneData.is_dron_restricted)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 2 units for outdoor scenes, 3 for every other style.
    /// </summary>
    public float GetInterestDistance() => this.sceneStyle == SceneStyle.Outdoor ? 2f : 3f;
}
