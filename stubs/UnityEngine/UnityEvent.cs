// Stand-in for the Unity engine: UnityEvent and UnityAction (runtime listeners, and persistent calls wired as the inspector would).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    internal sealed class PersistentCall
    {
        public Object target;
        public string method;
        public bool bound; // called with the argument the inspector gave it, not the event's
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> calls = new List<PersistentCall>();
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();

        public int GetPersistentEventCount() => calls.Count;
        public Object GetPersistentTarget(int index) => calls[index].target;
        public string GetPersistentMethodName(int index) => calls[index].method;
        public void RemoveAllListeners() => listeners.Clear();
        internal void Add(Delegate d) { if (d != null) listeners.Add(d); }
        internal void Remove(Delegate d) => listeners.RemoveAll(x => x.Equals(d));

        internal Delegate[] Prepare(object[] args)
        {
            foreach (var c in calls.ToArray())
            {
                if (!c.target) continue;
                MethodInfo m = null;
                for (var t = c.target.GetType(); t != null && m == null; t = t.BaseType)
                    foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (x.Name == c.method && (c.bound ? x.GetParameters().Length == 1 : x.GetParameters().Length == args.Length || x.GetParameters().Length == 0)) { m = x; break; }
                if (m == null) continue;
                try { m.Invoke(c.target, c.bound ? new[] { c.argument } : m.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            }
            return listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction d in Prepare(new object[0])) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Prepare(new object[] { arg0 })) d(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase { }
}

namespace UnityEditor.Events
{
    // The inspector's wiring of a persistent call (target object and method name), as a scene or prefab would hold it.
    public static class UnityEventTools
    {
        static void Add(UnityEventBase e, Delegate call, bool bound = false, object argument = null)
        {
            if (!(call.Target is UnityEngine.Object o)) throw new ArgumentException("A persistent listener's target must be a UnityEngine.Object.");
            e.calls.Add(new PersistentCall { target = o, method = call.Method.Name, bound = bound, argument = argument });
        }
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => Add(unityEvent, call);
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) => Add(unityEvent, call);
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) => Add(unityEvent, call);
        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument) => Add(unityEvent, call, true, argument);
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) => Add(unityEvent, call, true, argument);
        public static void AddObjectPersistentListener<T>(UnityEventBase unityEvent, UnityAction<T> call, T argument) where T : UnityEngine.Object => Add(unityEvent, call, true, argument);
    }
}
