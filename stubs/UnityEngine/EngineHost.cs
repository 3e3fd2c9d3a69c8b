// Stand-in for the Unity engine: the host side (folders, assets, the frame loop) that the start and the tests drive.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string DataFolder = AppContext.BaseDirectory;
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string StreamingAssetsFolder = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string PersistentDataFolder = Path.Combine(Path.GetTempPath(), "engine-persistent");
        public static string Version = "1.3.1"; // the build's version: no older than the last save migration the scripts know (DataManager), so a game it saved loads as saved
        public static SystemLanguage SystemLanguage = SystemLanguage.English;
        public static bool QuitRequested { get; internal set; }

        // Each web request as the game sends it (nothing goes out).
        public static event Action<Networking.UnityWebRequest> RequestSent;
        internal static void Sent(Networking.UnityWebRequest request) => RequestSent?.Invoke(request);

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly List<(Object o, float t)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<AsyncOperation> ops = new List<AsyncOperation>();
        internal static readonly Dictionary<string, List<Object>> resources = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<(int handle, string name)> scenes = new List<(int, string)>();
        internal const int DontDestroyScene = 1;
        internal static int activeScene, lastScene;

        static EngineHost() => Reset();

        // Registers an asset (prefab from CreatePrefab, ScriptableObject, TextAsset, ...) that Resources.Load finds under path.
        public static void RegisterResource(string path, Object asset)
        {
            path = Resources.Norm(path);
            if (string.IsNullOrEmpty(asset.name)) asset.name = path.Substring(path.LastIndexOf('/') + 1);
            if (!resources.TryGetValue(path, out var l)) resources[path] = l = new List<Object>();
            l.Add(asset);
        }

        // A prefab asset: outside every scene, gets no messages, not found by Find*; Instantiate gives live copies.
        public static GameObject CreatePrefab(string name, Transform parent = null)
        {
            var g = new GameObject(name, true);
            if (parent is not null) g.transform.SetParent(parent, false);
            return g;
        }

        // One frame: async operations and scene loads, Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, deferred Destroy.
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            foreach (var op in ops.ToArray())
                if (op.step(op)) { ops.Remove(op); op.Finish(); }
            RunStarts();
            for (int n = 0; Time.fixedTime + Time.fixedDeltaTime <= Time.time; n++)
            {
                Time.fixedTime = n < 50 ? Time.fixedTime + Time.fixedDeltaTime : Time.time;
                Time.inFixed = true;
                Broadcast("FixedUpdate");
                Physics.Step();
                Time.inFixed = false;
                Coroutines.Tick(Coroutines.Fixed);
            }
            Broadcast("Update");
            Animator.Tick();
            ParticleSystem.Tick();
            Coroutines.TickInvokes();
            Coroutines.Tick(Coroutines.Update);
            Broadcast("LateUpdate");
            Coroutines.Tick(Coroutines.EndOfFrame);
            for (int pass = 0; pass < 10; pass++)
            {
                var due = destroyQueue.FindAll(d => d.t <= Time.time);
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(d => d.t <= Time.time);
                foreach (var d in due) Lifecycle.DestroyNow(d.o);
            }
        }

        // Drops every object, scene, registered asset, coroutine and timer, resets Time and the in-memory PlayerPrefs.
        public static void Reset(string sceneName = "Main")
        {
            foreach (var g in objects) { foreach (var c in g.comps) c.destroyed = true; g.destroyed = true; }
            foreach (var s in scriptables) s.destroyed = true;
            foreach (var l in resources.Values) foreach (var o in l) o.destroyed = true;
            objects.Clear(); behaviours.Clear(); starts.Clear(); scriptables.Clear(); destroyQueue.Clear(); ops.Clear(); resources.Clear();
            Coroutines.running.Clear(); Coroutines.invokes.Clear();
            Resources.cache.Clear();
            Physics.contacts.Clear();
            scenes.Clear();
            scenes.Add((DontDestroyScene, "DontDestroyOnLoad"));
            lastScene = DontDestroyScene;
            activeScene = AddScene(sceneName);
            Time.Reset();
            PlayerPrefs.Clear();
            Application.ClearEvents();
            SceneManager.ClearEvents();
            InputSystem.InputSystem.ClearEvents();
            QuitRequested = false;
            RequestSent = null;
        }

        internal static int AddScene(string name)
        {
            scenes.Add((++lastScene, name));
            return lastScene;
        }

        internal static void RunStarts()
        {
            for (int i = 0; i < starts.Count; i++)
            {
                var m = starts[i];
                if (m.destroyed) m.startPending = false;
                else if (m.isOn)
                {
                    m.startPending = false;
                    m.started = true;
                    if (Lifecycle.Send(m, "Start") is System.Collections.IEnumerator e) m.StartCoroutine(e);
                }
            }
            starts.RemoveAll(m => !m.startPending);
        }

        internal static void Broadcast(string message, bool startedOnly = true)
        {
            foreach (var m in behaviours.ToArray())
                if (m.isOn && (m.started || !startedOnly) && !m.destroyed) Lifecycle.Send(m, message);
        }
    }
}
