// Stand-in for the Unity engine: SceneManagement; scenes are names only, loading one in Single mode replaces the non-persistent objects.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int h;
        internal Scene(int handle) { h = handle; }
        public int handle => h;
        int Index { get { int x = h; return EngineHost.scenes.FindIndex(s => s.handle == x); } }
        public bool IsValid() => h != 0 && Index >= 0;
        public bool isLoaded => IsValid();
        public string name => Index >= 0 ? EngineHost.scenes[Index].name : null;
        public GameObject[] GetRootGameObjects()
        {
            int x = h;
            return EngineHost.objects.FindAll(g => g.transform.parentT is null && g.sceneHandle == x).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.h == b.h;
        public static bool operator !=(Scene a, Scene b) => a.h != b.h;
        public override bool Equals(object o) => o is Scene s && s.h == h;
        public override int GetHashCode() => h;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => EngineHost.scenes.Count - 1;
        public static Scene GetActiveScene() => new Scene(EngineHost.activeScene);
        public static Scene GetSceneAt(int index) => new Scene(EngineHost.scenes[index + 1].handle);
        public static Scene GetSceneByName(string name)
        {
            for (int i = 1; i < EngineHost.scenes.Count; i++) if (EngineHost.scenes[i].name == name) return new Scene(EngineHost.scenes[i].handle);
            return default;
        }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || scene.handle == EngineHost.DontDestroyScene) return false;
            var old = GetActiveScene();
            EngineHost.activeScene = scene.handle;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null || !scene.IsValid()) { Debug.LogError("MoveGameObjectToScene: the object must be a root and the scene loaded."); return; }
            go.sceneHandle = scene.handle;
        }

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => AsyncOperation.Queue(new AsyncOperation(), op =>
        {
            if (!op.allowSceneActivation) return false;
            if (mode == LoadSceneMode.Single)
                foreach (var s in EngineHost.scenes.ToArray()) if (s.handle != EngineHost.DontDestroyScene) Unload(new Scene(s.handle));
            var scene = new Scene(EngineHost.AddScene(sceneName));
            if (mode == LoadSceneMode.Single)
            {
                var old = new Scene(EngineHost.activeScene);
                EngineHost.activeScene = scene.handle;
                activeSceneChanged?.Invoke(old, scene);
            }
            sceneLoaded?.Invoke(scene, mode);
            return true;
        });

        public static AsyncOperation UnloadSceneAsync(Scene scene) => AsyncOperation.Queue(new AsyncOperation(), op =>
        {
            Unload(scene);
            if (scene.handle == EngineHost.activeScene && EngineHost.scenes.Count > 1) SetActiveScene(new Scene(EngineHost.scenes[1].handle));
            return true;
        });

        static void Unload(Scene scene)
        {
            if (!scene.IsValid()) return;
            foreach (var g in scene.GetRootGameObjects()) Lifecycle.DestroyNow(g);
            EngineHost.scenes.RemoveAll(s => s.handle == scene.handle);
            sceneUnloaded?.Invoke(scene);
        }

        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
    }
}
