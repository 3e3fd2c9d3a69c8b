// Stand-in for the Unity engine: GameObject, with its components, active flags, tag, layer and scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool asset, activeF = true;
        internal int sceneHandle;
        string tagF = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            Lifecycle.Attach(this, new Transform());
            if (!asset) { sceneHandle = EngineHost.activeScene; EngineHost.objects.Add(this); }
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get => tagF; set => tagF = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string tag) => tagF == tag;
        public bool activeSelf => activeF;
        public bool activeInHierarchy => HierActive;
        internal bool HierActive => activeF && (transform.parentT is null || transform.parentT.go.HierActive);
        internal bool Live => !asset && !destroyed && HierActive;
        public Scene scene => asset ? default : new Scene(transform.root.go.sceneHandle);

        public void SetActive(bool value)
        {
            if (activeF == value) return;
            bool was = Live;
            activeF = value;
            if (was != Live) Lifecycle.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) return Lifecycle.ToRect(this);
                Debug.LogError($"Can't add component '{type.Name}' to {name} because such a component is already added to the game object!");
                return null;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError($"AddComponent: '{type.Name}' is not a component that can be added."); return null; }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1 })
                    if (req != null && !req.IsAbstract && GetComponent(req) is null) AddComponent(req);
            var c = (Component)Serializer.New(type);
            Lifecycle.Attach(this, c);
            Serializer.FillNulls(c);
            if (Live) Lifecycle.Awaken(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in comps) if (c is T t) results.Add(t); }

        static bool Walk(Transform t, bool inactive, Func<Component, bool> f)
        {
            if (!inactive && !t.go.activeInHierarchy) return true;
            foreach (var c in t.go.comps) if (!f(c)) return false;
            for (int i = 0; i < t.kids.Count; i++) if (!Walk(t.kids[i], inactive, f)) return false;
            return true;
        }
        List<T> InChildren<T>(bool inactive, bool first)
        {
            var l = new List<T>();
            Walk(transform, inactive, c => { if (c is T t) l.Add(t); return !(first && l.Count > 0); });
            return l;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var l = InChildren<T>(includeInactive, true); return l.Count > 0 ? l[0] : default; }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren<T>(includeInactive, false).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) { var a = GetComponentsInParent<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var l = new List<T>();
            for (var t = transform; t is not null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy) foreach (var c in t.go.comps) if (c is T x) l.Add(x);
            return l.ToArray();
        }

        public static GameObject Find(string name) => Lifecycle.Find(name);
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.Find(g => g.activeInHierarchy && g.tagF == tag);
    }
}
