// Stand-in for the Unity engine: the messages (Awake, OnEnable, Start, OnDisable, OnDestroy), activation and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters && (m == null || x.GetParameters().Length == 0)) m = x;
            return methods[(type, name)] = m;
        }

        internal static object Call(Object target, MethodInfo m)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { null }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            return null;
        }

        internal static object Send(Object target, string message)
        {
            var m = FindMethod(target.GetType(), message);
            return m == null || m.GetParameters().Length != 0 ? null : Call(target, m);
        }

        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.comps.Add(c);
        }

        internal static void Awaken(Component c)
        {
            if (c is not MonoBehaviour m) { c.awoken = true; (c as Animator)?.Restart(); (c as ParticleSystem)?.Play(); return; }
            if (!m.awoken)
            {
                m.awoken = true;
                EngineHost.behaviours.Add(m);
                Send(m, "Awake");
            }
            if (m.enabledF && !m.isOn && !m.destroyed && m.go.Live) Enable(m);
        }

        static void Enable(MonoBehaviour m)
        {
            m.isOn = true;
            Send(m, "OnEnable");
            if (!m.started && !m.startPending) { m.startPending = true; EngineHost.starts.Add(m); }
        }

        static void Disable(MonoBehaviour m)
        {
            m.isOn = false;
            Send(m, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is not MonoBehaviour m || !m.awoken || m.destroyed || !m.go.Live) return;
            if (m.enabledF && !m.isOn) Enable(m);
            else if (!m.enabledF && m.isOn) Disable(m);
        }

        internal static void ActiveChanged(GameObject g, bool active)
        {
            if (active) Activate(g.transform); else Deactivate(g.transform);
        }

        internal static void Activate(Transform t)
        {
            if (!t.go.Live) return;
            foreach (var c in t.go.comps.ToArray())
            {
                if (!t.go.Live) return;
                if (!c.destroyed) Awaken(c);
            }
            Seen(t.go, "OnBecameVisible");
            foreach (var k in t.kids.ToArray()) Activate(k);
        }

        // Nothing is drawn, so an enabled renderer counts as seen while its object is active: its object's behaviours hear when it
        // becomes visible (the object goes on) and invisible (the object goes off or is destroyed).
        static void Seen(GameObject g, string message)
        {
            if (g.comps.Exists(c => c is Renderer r && r.enabled))
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour m && m.isOn) Send(m, message);
        }

        static void Deactivate(Transform t)
        {
            Seen(t.go, "OnBecameInvisible");
            foreach (var c in t.go.comps.ToArray())
                if (c is MonoBehaviour m)
                {
                    if (m.isOn) Disable(m);
                    Coroutines.Stop(m, _ => true);
                }
            foreach (var k in t.kids.ToArray()) Deactivate(k);
        }

        internal static void SetAsset(GameObject g, bool asset)
        {
            if (g.asset == asset) return;
            g.asset = asset;
            if (asset) EngineHost.objects.Remove(g); else EngineHost.objects.Add(g);
            foreach (var k in g.transform.kids) SetAsset(k.go, asset);
        }

        internal static RectTransform ToRect(GameObject g)
        {
            var old = g.transform;
            var rt = new RectTransform { go = g };
            g.comps[0] = rt;
            rt.parentT = old.parentT;
            if (old.parentT is not null) old.parentT.kids[old.parentT.kids.IndexOf(old)] = rt;
            foreach (var k in old.kids) { k.parentT = rt; rt.kids.Add(k); }
            rt.CopyLocal(old);
            rt.localPosition = old.localPosition;
            old.destroyed = true;
            return rt;
        }

        internal static bool IsAsset(Object o) => o is GameObject g ? g.asset : o is Component c && c.go != null && c.go.asset;

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.go);
            foreach (var k in t.kids) Collect(k, all);
        }

        static void Ending(Component c)
        {
            if (c is not MonoBehaviour m) return;
            Coroutines.Stop(m, _ => true);
            Coroutines.invokes.RemoveAll(i => ReferenceEquals(i.target, m));
            if (m.awoken) Send(m, "OnDestroy");
            EngineHost.behaviours.Remove(m);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed || o.dying) return;
            switch (o)
            {
                case GameObject g:
                    var all = new List<GameObject>();
                    Collect(g.transform, all);
                    foreach (var x in all) x.dying = true;
                    if (g.Live) Deactivate(g.transform);
                    foreach (var x in all) foreach (var c in x.comps.ToArray()) Ending(c);
                    g.transform.parentT?.kids.Remove(g.transform);
                    foreach (var x in all)
                    {
                        foreach (var c in x.comps) c.destroyed = true;
                        x.destroyed = true;
                        if (!x.asset) EngineHost.objects.Remove(x);
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                case Component c:
                    c.dying = true;
                    if (c is MonoBehaviour m && m.isOn) Disable(m);
                    Ending(c);
                    c.go.comps.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    o.dying = true;
                    if (o is ScriptableObject)
                    {
                        Send(o, "OnDisable");
                        Send(o, "OnDestroy");
                        EngineHost.scriptables.Remove((ScriptableObject)o);
                    }
                    o.destroyed = true;
                    break;
            }
        }

        internal static List<Object> FindAll(Type type, bool inactive)
        {
            var l = new List<Object>();
            foreach (var g in EngineHost.objects)
            {
                if (g.destroyed || !inactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) l.Add(g);
                foreach (var c in g.comps) if (type.IsInstanceOfType(c)) l.Add(c);
            }
            foreach (var s in EngineHost.scriptables) if (type.IsInstanceOfType(s)) l.Add(s);
            return l;
        }

        internal static GameObject Find(string name)
        {
            if (name == null) return null;
            if (!name.Contains('/')) return EngineHost.objects.Find(g => g.name == name && g.activeInHierarchy);
            bool rootOnly = name.StartsWith("/");
            var parts = name.TrimStart('/').Split('/', 2);
            foreach (var g in EngineHost.objects)
            {
                if (g.name != parts[0] || rootOnly && g.transform.parentT is not null) continue;
                var t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
                if (t is not null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
    }
}
