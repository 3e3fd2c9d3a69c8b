// Stand-in for the Addressables package: keys resolve against the engine's Resources (registered assets and the Resources folder; a
// label, to the assets registered under it);
// scene keys name scenes, which the engine's SceneManagement stand-in loads by name.
using System;
using System.Collections.Generic;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator
    {
        bool Locate(object key, Type type, out IList<IResourceLocation> locations);
    }
}

namespace UnityEngine.AddressableAssets
{
    internal sealed class ResourcesLocator : IResourceLocator
    {
        private sealed class Location : IResourceLocation
        {
            public string PrimaryKey { get; set; }
        }

        internal static string Key(object key) => key?.ToString();
        internal static string SceneName(string key) => System.IO.Path.GetFileNameWithoutExtension(key);

        public bool Locate(object key, Type type, out IList<IResourceLocation> locations)
        {
            locations = null;
            string path = Key(key);
            if (string.IsNullOrEmpty(path)) return false;
            bool found = type == typeof(SceneInstance) ? SceneName(path).Length > 0
                : Resources.Load(path, type != null && typeof(Object).IsAssignableFrom(type) ? type : typeof(Object)) != null;
            if (found) locations = new List<IResourceLocation> { new Location { PrimaryKey = path } };
            else if (type != typeof(SceneInstance)) // a label: the assets registered under it, as under a folder
            {
                var under = new List<IResourceLocation>();
                foreach (string asset in EngineHost.resources.Keys)
                    if (asset.StartsWith(Resources.Norm(path) + "/", StringComparison.OrdinalIgnoreCase)) under.Add(new Location { PrimaryKey = asset });
                if (found = under.Count > 0) locations = under;
            }
            return found;
        }
    }

    public static class Addressables
    {
        private static readonly ResourcesLocator locator = new ResourcesLocator();
        private static readonly HashSet<GameObject> instances = new HashSet<GameObject>();

        public static ResourceManager ResourceManager { get; } = new ResourceManager();
        public static IEnumerable<IResourceLocator> ResourceLocators => new IResourceLocator[] { locator };

        public static AsyncOperationHandle<IResourceLocator> InitializeAsync() => AsyncOperationHandle<IResourceLocator>.Start(() => locator, null);

        internal static T Load<T>(object key)
        {
            string path = ResourcesLocator.Key(key);
            Type type = typeof(Object).IsAssignableFrom(typeof(T)) ? typeof(T) : typeof(Object);
            return string.IsNullOrEmpty(path) ? default : Resources.Load(path, type) is T asset ? asset : default;
        }

        private static string Missing(object key, Type type) => $"No {type.Name} found for the key \"{key}\".";

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
            => AsyncOperationHandle<TObject>.Start(() => Load<TObject>(key), () => Missing(key, typeof(TObject)));

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent = null)
            => AsyncOperationHandle<GameObject>.Start(() => Track(Load<GameObject>(key) is GameObject prefab ? Object.Instantiate(prefab, position, rotation, parent) : null), () => Missing(key, typeof(GameObject)));

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false)
            => AsyncOperationHandle<GameObject>.Start(() => Track(Load<GameObject>(key) is GameObject prefab ? Object.Instantiate(prefab, parent, instantiateInWorldSpace) : null), () => Missing(key, typeof(GameObject)));

        private static GameObject Track(GameObject instance)
        {
            if (instance != null) instances.Add(instance);
            return instance;
        }

        public static bool ReleaseInstance(GameObject instance)
        {
            if (instance == null || !instances.Remove(instance)) return false;
            Object.Destroy(instance);
            return true;
        }

        // Loaded assets stay with the engine's Resources; releasing a handle frees nothing here.
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }

        // The scene always activates when loaded.
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            string path = ResourcesLocator.Key(key);
            if (!locator.Locate(key, typeof(SceneInstance), out _))
                return AsyncOperationHandle<SceneInstance>.Start(() => throw new Exception(Missing(key, typeof(SceneInstance))), null);
            var handle = new AsyncOperationHandle<SceneInstance> { op = new AddressableOperation<SceneInstance>() };
            SceneManager.LoadSceneAsync(ResourcesLocator.SceneName(path), loadMode).completed += _ =>
                handle.op.Finish(new SceneInstance { Scene = SceneManager.GetSceneAt(SceneManager.sceneCount - 1) }, null);
            return handle;
        }
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID;

        public AssetReference(string guid) { m_AssetGUID = guid; }

        public string AssetGUID => m_AssetGUID;
        public virtual object RuntimeKey => m_AssetGUID;
        public bool RuntimeKeyIsValid() => !string.IsNullOrEmpty(m_AssetGUID);

        public AsyncOperationHandle<TObject> LoadAssetAsync<TObject>() => Addressables.LoadAssetAsync<TObject>(RuntimeKey);
        public AsyncOperationHandle<GameObject> InstantiateAsync(Vector3 position, Quaternion rotation, Transform parent = null) => Addressables.InstantiateAsync(RuntimeKey, position, rotation, parent);
        public AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false) => Addressables.InstantiateAsync(RuntimeKey, parent, instantiateInWorldSpace);

        public virtual bool ValidateAsset(Object obj) => true;
        public virtual bool ValidateAsset(string path) => true;
    }

    [Serializable]
    public class AssetReferenceT<TObject> : AssetReference where TObject : Object
    {
        public AssetReferenceT(string guid) : base(guid) { }
        public override bool ValidateAsset(Object obj) => obj is TObject || obj is GameObject go && typeof(Component).IsAssignableFrom(typeof(TObject)) && go.GetComponent(typeof(TObject)) != null;
    }

    [Serializable]
    public class AssetReferenceGameObject : AssetReferenceT<GameObject> { public AssetReferenceGameObject(string guid) : base(guid) { } }

    [Serializable]
    public class AssetReferenceSprite : AssetReferenceT<Sprite> { public AssetReferenceSprite(string guid) : base(guid) { } }
}
