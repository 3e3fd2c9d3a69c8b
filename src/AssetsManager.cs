using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using MelroTia;

// The game's asset loader over Addressables: finds asset keys by key or label, loads and releases
// assets, instances and scenes.
public class AssetsManager : ManagerSingleton<AssetsManager>
{
    // Each load of an asset holds one release of its handle, as Addressables counts references.
    private readonly List<KeyValuePair<object, Action>> _loadedAssets = new List<KeyValuePair<object, Action>>();

    public static AsyncOperation UnloadUnusedAssets()
    {
        return Resources.UnloadUnusedAssets();
    }

    public void GetAllAssetsWithKey(string key, Action<List<string>> onComplete)
    {
        GetAllAssetsWithKeysStr(new[] { key }, null, onComplete);
    }

    // The keys of the assets found under every key given and the label; null when Addressables cannot start.
    public void GetAllAssetsWithKeysStr(string[] keys, string label, Action<List<string>> onComplete)
    {
        Addressables.InitializeAsync().Completed += operation =>
        {
            if (operation.Status != AsyncOperationStatus.Succeeded)
            {
                Debug.LogError("Addressables cannot be initialized");
                onComplete?.Invoke(null);
                return;
            }
            List<string> found = null;
            List<string> search = new List<string>(keys);
            if (!string.IsNullOrEmpty(label)) search.Add(label);
            foreach (string key in search)
            {
                List<string> paths = new List<string>();
                foreach (IResourceLocator locator in Addressables.ResourceLocators)
                {
                    if (locator.Locate(key, null, out IList<IResourceLocation> locations))
                    {
                        foreach (IResourceLocation location in locations)
                        {
                            if (!paths.Contains(location.PrimaryKey)) paths.Add(location.PrimaryKey);
                        }
                    }
                }
                found = found == null ? paths : found.FindAll(paths.Contains);
            }
            onComplete?.Invoke(found ?? new List<string>());
        };
    }

    public void LoadGameAsset<T>(string key, Action<T> onLoaded, Action<float> onProgress = null)
    {
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogWarning("LoadGameAsset :: empty key");
            onLoaded?.Invoke(default);
            return;
        }
        AsyncOperationHandle<T> handle = Addressables.LoadAssetAsync<T>(key);
        handle.Completed += operation =>
        {
            if (operation.Status == AsyncOperationStatus.Succeeded)
            {
                _loadedAssets.Add(new KeyValuePair<object, Action>(operation.Result, () => Addressables.Release(operation)));
            }
            HandleOperation(operation, onLoaded);
        };
        if (onProgress != null)
        {
            StartCoroutine(cLoading(handle, null, onProgress));
        }
    }

    public void UnloadGameAsset<T>(T asset)
    {
        int index = _loadedAssets.FindIndex(x => Equals(x.Key, asset));
        if (index >= 0)
        {
            Action release = _loadedAssets[index].Value;
            _loadedAssets.RemoveAt(index);
            release();
        }
    }

    // An async load reports its progress frame by frame; otherwise only the instance is handed over.
    public void LoadGameInstance(AssetReference reference, Transform parent, bool async, Action<GameObject> onLoaded, Action<float> onProgress = null)
    {
        if (reference == null || !reference.RuntimeKeyIsValid())
        {
            Debug.LogWarning("LoadGameInstance :: invalid reference");
            onLoaded?.Invoke(null);
            return;
        }
        AsyncOperationHandle<GameObject> handle = reference.InstantiateAsync(parent);
        if (async)
        {
            StartCoroutine(cLoading(handle, onLoaded, onProgress));
        }
        else
        {
            handle.Completed += operation => HandleOperation(operation, onLoaded);
        }
    }

    public void UnloadGameInstance(GameObject instance, Action<bool> onComplete = null)
    {
        if (instance != null && !Addressables.ReleaseInstance(instance))
        {
            Destroy(instance);
        }
        onComplete?.Invoke(instance != null);
    }

    public void LoadGameScene(string assetKey, LoadSceneMode mode, bool activateOnLoad = false, Action<SceneInstance> onAction = null, Action<float> onProgress = null)
    {
        Addressables.InitializeAsync().Completed += operation =>
        {
            if (operation.Status == AsyncOperationStatus.Succeeded && Loader.ExistsKey<SceneInstance>(assetKey))
            {
                StartCoroutine(cLoading(Addressables.LoadSceneAsync(assetKey, mode, activateOnLoad), onAction, onProgress));
            }
            else
            {
                Debug.LogWarning(assetKey + " is not valid");
                onAction?.Invoke(default);
            }
        };
    }

    public void UnloadGameScene(SceneInstance scene, Action<bool> onComplete)
    {
        if (!scene.Scene.IsValid())
        {
            onComplete?.Invoke(false);
            return;
        }
        SceneManager.UnloadSceneAsync(scene.Scene).completed += operation => onComplete?.Invoke(true);
    }

    private static IEnumerator cLoading<T>(AsyncOperationHandle<T> handle, Action<T> onAction, Action<float> onProgress)
    {
        float progress = 0;
        onProgress?.Invoke(progress);
        do
        {
            yield return Yielder.EndOfFrame;
            if (Mathf.Abs(progress - handle.PercentComplete) > Mathf.Epsilon)
            {
                progress = handle.PercentComplete;
                onProgress?.Invoke(progress);
            }
        } while (!handle.IsDone);
        HandleOperation(handle, onAction);
    }

    private static void HandleOperation<T>(AsyncOperationHandle<T> operation, Action<T> onAction)
    {
        onAction?.Invoke(operation.Status == AsyncOperationStatus.Succeeded ? operation.Result : default);
    }
}
