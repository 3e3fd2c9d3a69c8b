using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using MelroTia.HeartScenes;
using MelroTia.UI;

namespace MelroTia.Manager
{
    /// <summary>
    /// Manages scene transitions.
    /// Be aware when changing scenes, the gameplay would
    /// be stopped until fading ends.
    /// This manager is also in charge of marking scenes a visited,
    /// meaning that visited scenes have been showed to the game's player.
    /// </summary>
    public class SceneManager : ManagerSingleton<SceneManager>
    {
        // List of already loaded scenes
        private readonly List<SceneInstance> _loadedScenes = new List<SceneInstance>();

        /// <summary>
        /// Current scene type.
        /// </summary>
        [SerializeField] public SceneType currentScene;

        /// <summary>
        /// Event to notice that the scene has already changed and visited locations are initialized.
        /// </summary>
        public GenericEvent changeSceneEvent;

        /// <summary>
        /// Event to notice that the scene is going to change
        /// </summary>
        public GenericEvent preChangeSceneEvent;

        /// <summary>
        /// Next location to preview.
        /// </summary>
        [HideInInspector] public TrendName currentLocationTrend;

        /// <summary>
        /// Local reference to scene config in current scene.
        /// </summary>
        public SceneConfig sceneConfig;

        /// <summary>
        /// Local reference to current scene editor for haouse scenes.
        /// </summary>
        public HouseEditor houseEditor;

        /// <summary>
        /// Scene that has to be loaded
        /// </summary>
        public SceneType sceneToLoad;

        // Objects that are visible in the screen
        List<GameObject> visibleObjects = null;

        /// <summary>
        /// Object’s that want to be registered in order to know when
        /// scening is about to happen
        /// </summary>
        [SerializeField] List<ISceneChangeListener> sceneChangeListeners = null;

        //Has to always have the word Home
        public bool InHome => currentScene.ToString().StartsWith("Home_");
        public bool InNetwork => currentScene.ToString().Contains("Network");

        /// <summary>
        /// Initialization process.
        /// </summary>
        /// <param name="_onFinished"> Action when all procces is finished.</param>
        protected override void InitializeImpl(Action _onFinished)
        {
            sceneConfig = FindObjectOfType<SceneConfig>();
            WaitForSceneLoaded(_onFinished);
        }

        private void WaitForSceneLoaded(Action _onFinished)
        {
            houseEditor = null;
            if (sceneConfig != null)
            {
                currentScene = sceneConfig.sceneType;
                currentLocationTrend = sceneConfig.locationTrend;
                sceneConfig.LoadSceneArt();
                StartCoroutine(cWaitForSceneLoaded(_onFinished));
            }
            else
            {
                _onFinished?.Invoke();
                SceneLoadingFinished();
            }
        }

        private IEnumerator cWaitForSceneLoaded(Action _onFinished)
        {
            yield return new WaitForArtSceneLoaded(sceneConfig);
            _onFinished?.Invoke();
            SceneLoadingFinished();
        }

        /// <summary>
        /// Executes the reinitialization process.
        /// </summary>
        /// <param name="_onFinished"> Action when all procces is finished.</param>
        public override void Reinit(Action _onFinished)
        {
            sceneConfig = FindObjectOfType<SceneConfig>();
            WaitForSceneLoaded(_onFinished);
        }

        /// <summary>
        /// It is called when SceneManager is been merged into Main Persistent Scene.
        /// It is used in case another scene is opened, SceneManager does not get available until _onFinished is called.
        /// If everything is initialized fine, it is going to call IPersistentObject.FinishInit method in all its overriders.
        /// </summary>
        /// <param name="_onFinished">This is called when SceneManager is fully initialized and ready to be used.</param>
        public override void FinishInit(Action _onFinished)
        {
            // Meter tracking
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "SceneVisited", currentScene.ToString(), 1);

            if (InHome)
            {
                //if we are in the HomeScene just load it so its displayed
                houseEditor = HouseEditor.Instance;

                if (houseEditor != null)
                {
                    // Booting up the editor after (no rooms are there when initializing)
                    houseEditor.LoadHouse(() => _onFinished?.Invoke());
                }
                else
                {
                    _onFinished?.Invoke();
                }
            }
            else
            {
                houseEditor = null;
                _onFinished?.Invoke();
            }
        }

        // Called when the scene has finished loading
        public void SceneLoadingFinished()
        {
            // After the loading has already finished mark location as visited
            // Only if the visit has been permitted
            if (sceneConfig != null && sceneConfig.mapSpot != EMapSpot.None)
            {
                DataManager.get.worldMap.AddMapSpot(sceneConfig.mapSpot, true);
            }

            //  Inform the system about finished scene changing
            if (changeSceneEvent != null)
            {
                changeSceneEvent.Broadcast();
            }
        }

        /// <summary>
        /// Loads a scene.
        /// </summary>
        /// <param name="scene"> New scene.</param>
        public void LoadScene(SceneType scene)
        {
            NorsatixController.IsLoading = true;
            RaiseSceneChangeListeners();
            SoundManager.get.StopMusic(3f);

            UILoading.Get.Show(true, () =>
            {
                StartCoroutine(cLoadScene(scene));
            });
        }

        private void UnloadLoadedScenes(Action onComplete)
        {
            var completed = 0;
            var maxCount = _loadedScenes.Count;
            if (maxCount <= 0)
            {
                // In case that there is nothing to do, just call callback and leave the function
                _loadedScenes.Clear();
                onComplete?.Invoke();
                return;
            }

            for (int i = 0; i < _loadedScenes.Count; i++)
            {
                if (_loadedScenes[i].Scene.IsValid())
                {
                    try
                    {
                        var sceneName = _loadedScenes[i].Scene.name;
                        AssetsManager.get.UnloadGameScene(_loadedScenes[i], (result) =>
                        {
                            Debug.Log("UnloadLoadedScenes: " + sceneName);
                            if (++completed == maxCount)
                            {
                                _loadedScenes.Clear();
                                onComplete?.Invoke();
                            }
                        });
                    }
                    catch (Exception e)
                    {
                        Debug.LogError($"UnloadLoadedScenes :: " + e);
                        if (++completed == maxCount)
                        {
                            _loadedScenes.Clear();
                            onComplete?.Invoke();
                        }
                    }
                }
                else
                {
                    if (++completed == maxCount)
                    {
                        _loadedScenes.Clear();
                        onComplete?.Invoke();
                    }
                }
            }
        }

        IEnumerator cLoadScene(SceneType scene)
        {
            Debug.Log("<color=yellow>Loading scene " + scene + "</color>");

            yield return Yielder.EndOfFrame;
            visibleObjects?.Clear();

            sceneToLoad = scene;

            if (preChangeSceneEvent != null)
            {
                preChangeSceneEvent.Broadcast();
            }

            if (sceneConfig != null)
            {
                sceneConfig.UnloadLoadedScenes(() => ApplyNewScene(scene));
            }
            else
            {
                ApplyNewScene(scene);
            }
        }

        private void ApplyNewScene(SceneType scene)
        {
            MemoryTracker.ClearRecords();
            AssetsManager.UnloadUnusedAssets();
            currentScene = scene;
            //  LoadSceneMode.Additive will not work because it will deactive the playableDirector (after scene initialization)
            AssetsManager.get.LoadGameScene("Scenes/" + currentScene.ToString(), LoadSceneMode.Single, true, (newSceneInstance) =>
            {
                // Save scene instance
                if (newSceneInstance.Scene.isLoaded)
                {
                    _loadedScenes.Add(newSceneInstance);
                }
            }, null);
        }

        /// <summary>
        /// Tells you if the current scene is an active heart scene.
        /// </summary>
        /// <returns> True if the current scene is active , false otherwise.</returns>
        public bool IsActiveHeartScene()
        {
            if (get != null && get.sceneConfig != null)
            {
                foreach (HeartSceneGraph hsi in get.sceneConfig.heartScenes)
                {
                    if (hsi != null && hsi.IsActive())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void AddVisibleInterestObject(GameObject interestObject)
        {
            if (visibleObjects == null)
            {
                visibleObjects = new List<GameObject>();
            }

            if (!visibleObjects.Contains(interestObject))
            {
                visibleObjects.Add(interestObject);
            }
        }

        public void RemoveVisibleInterestObject(GameObject interestObject)
        {
            if (visibleObjects == null)
            {
                return;
            }

            if (visibleObjects.Contains(interestObject))
            {
                visibleObjects.Remove(interestObject);
            }
        }

        public List<GameObject> GetVisibleInterestObjects()
        {
            return visibleObjects;
        }

        #region Scene Change Listener Logic

        public void AddSceneChangeListener(ISceneChangeListener listener)
        {
            if (sceneChangeListeners == null)
            {
                sceneChangeListeners = new List<ISceneChangeListener>();
            }

            if (!sceneChangeListeners.Contains(listener))
                sceneChangeListeners.Add(listener);
        }

        public void RemoveSceneChangeListener(ISceneChangeListener listener)
        {
            if (sceneChangeListeners != null)
                sceneChangeListeners.Remove(listener);
        }

        private void RaiseSceneChangeListeners()
        {
            if (sceneChangeListeners != null && sceneChangeListeners.Count > 0)
            {
                for (var i = sceneChangeListeners.Count - 1; i >= 0; --i)
                {
                    var listener = sceneChangeListeners[i];
                    if (listener == null)
                    {
                        sceneChangeListeners.RemoveAt(i);
                    }
                    else
                    {
                        listener.OnSceneChange();
                    }
                }
            }
        }

        #endregion
    }
}
