using System.Collections.Generic;
using UnityEngine;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using MelroTia;

#if UNITY_EDITOR
using UnityEditor.SceneManagement;
#endif

public abstract class MultipleSceneConfig : SceneConfig
{
    [SerializeField] [SceneName] protected List<string> _sceneArtList = new List<string>();

    public string GetLastArtScene()
    {
        return _sceneArtList[_sceneArtList.Count - 1];
    }

    public abstract string GetArtSceneName();

    public override void LoadSceneArt()
    {
        sceneArtLoaded = false;

        string artSceneName = GetArtSceneName();
        if (!string.IsNullOrEmpty(artSceneName) && !string.IsNullOrWhiteSpace(artSceneName))
        {
            if (!SceneManager.GetSceneByName(artSceneName).isLoaded)
            {
                ManagerSingleton<AssetsManager>.get.LoadGameScene("Scenes/" + artSceneName, LoadSceneMode.Additive, true, instance =>
                {
                    var scene = instance.Scene;
                    if (instance.Scene.isLoaded)
                    {
                        LoadedScenes.Add(instance);
                        OnSceneLoaded(instance.Scene, LoadSceneMode.Additive);
                    }
                    else
                    {
                        Debug.LogError("Scene \"" + ("Scenes/" + artSceneName) + "\" not loaded");
                    }

                });
            }
            else
            {
                sceneArtLoaded = true;
            }

        }
        else
        {
            sceneArtLoaded = true;
        }
    }
}

public class NetworkSceneConfig : MultipleSceneConfig
{
    public override string GetArtSceneName()
    {
        // Runtime
        if (Application.isPlaying)
            return ManagerSingleton<DataManager>.get.network.GetMaxNetworkRoom()?.room_scene;
        else if (TryGetEditorArtScene(out string result))
            return result;
        else
        {
            Debug.LogError("DataManager is not loaded yet");
            return null;
        }
    }

    bool TryGetEditorArtScene(out string artSceneName)
    {
        artSceneName = null;

        return false;
    }
}
