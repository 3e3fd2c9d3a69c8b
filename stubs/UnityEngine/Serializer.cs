// Stand-in for the Unity engine: the serializer's part in creating objects (null fields filled) and in Instantiate (deep copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        const int MaxDepth = 10;
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> flat = new Dictionary<Type, bool>();
        static readonly Assembly stubs = typeof(Object).Assembly;

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool Core(Type b) => b == null || b == typeof(object) || b == typeof(ValueType) || b == typeof(Object) || b == typeof(Component)
            || b == typeof(Behaviour) || b == typeof(MonoBehaviour) || b == typeof(ScriptableObject) || b == typeof(Transform) || b == typeof(GameObject);

        // Serialized fields: public or [SerializeField] (not readonly, static or [NonSerialized]); stand-in types keep all their state.
        internal static FieldInfo[] Fields(Type t)
        {
            if (fields.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var b = t; !Core(b); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (b.Assembly == stubs || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true))))
                        l.Add(f);
            return fields[t] = l.ToArray();
        }

        static bool Plain(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsInterface && t != typeof(string)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));

        static Type ListElement(Type t) => t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Flat(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            if (flat.TryGetValue(t, out var r)) return r;
            flat[t] = r = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!Flat(f.FieldType)) { r = false; break; }
            return flat[t] = r;
        }

        static bool Kept(Type e) => e.IsPrimitive || e.IsEnum || e == typeof(string) || typeof(Object).IsAssignableFrom(e) || Plain(e)
            || e.IsValueType && (Flat(e) || e.Assembly == stubs);

        static int budget;

        // Unity's serializer never leaves a serialized string, list, array or [Serializable] class field null.
        internal static void FillNulls(object o, int depth = 0)
        {
            if (depth == 0) budget = 20000;
            if (o == null || depth > MaxDepth || --budget < 0) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (f.DeclaringType.Assembly == stubs) continue;
                var t = f.FieldType;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (ListElement(t) is Type le) v = t.IsArray ? Array.CreateInstance(le, 0) : New(t);
                    else if (Plain(t) && !t.IsValueType && depth < MaxDepth) { try { v = New(t); } catch (Exception) { continue; } }
                    else continue;
                    f.SetValue(o, v);
                }
                if (!t.IsValueType && Plain(v.GetType())) FillNulls(v, depth + 1);
                else if (v is IList list && ListElement(t) is Type e && Plain(e) && !e.IsValueType)
                    foreach (var x in list) FillNulls(x, depth + 1);
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(from.GetType()))
            {
                var v = Copy(f.GetValue(from), f.FieldType, map, depth, f.IsDefined(typeof(SerializeReference), true));
                if (v != Skip) f.SetValue(to, v);
            }
        }

        // byReference: a [SerializeReference] field, whose objects (of any kind the declared type allows) are copied as they are.
        static object Copy(object v, Type declared, Dictionary<Object, Object> map, int depth, bool byReference = false)
        {
            if (declared.IsPrimitive || declared.IsEnum || declared == typeof(string) || declared == typeof(decimal)) return v;
            if (typeof(Object).IsAssignableFrom(declared))
                return v is Object o && map != null && map.TryGetValue(o, out var m) ? m : v;
            if (v == null) return declared.IsValueType ? Skip : null;
            if (v is Object obj) return map != null && map.TryGetValue(obj, out var mo) ? mo : v;
            if (depth > MaxDepth) return null;
            var e = ListElement(declared);
            if (e != null)
            {
                if (!Kept(e) && !byReference) return Skip;
                var src = (IList)v;
                IList dst = declared.IsArray ? Array.CreateInstance(e, src.Count) : (IList)New(declared);
                for (int i = 0; i < src.Count; i++)
                {
                    var x = Copy(src[i], e, map, depth + 1);
                    if (x == Skip) x = e.IsValueType ? src[i] : null;
                    if (declared.IsArray) dst[i] = x; else dst.Add(x);
                }
                return dst;
            }
            var t = v.GetType();
            if (t.IsValueType && Flat(t)) return v;
            if (!Plain(t) && !(t.IsValueType && t.Assembly == stubs)) return Skip;
            var copy = New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}

namespace UnityEngine
{
    // Instantiate: a copy of the object, its children and components, references inside the copy remapped to the copies.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                var copy = (Object)Serializer.New(original.GetType());
                Serializer.CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) { Serializer.FillNulls(so); ScriptableObject.Created(so); }
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var src = srcGo.transform;
            var root = Build(src, map);
            foreach (var kv in map)
                if (kv.Key is Component)
                {
                    Serializer.CopyFields(kv.Key, kv.Value, map);
                    Serializer.FillNulls(kv.Value);
                }
            root.name = srcGo.name + "(Clone)";
            var rt = root.transform;
            if (parent is not null && parent.destroyed) parent = null;
            if (parent is not null) { rt.parentT = parent; parent.kids.Add(rt); }
            else root.sceneHandle = EngineHost.activeScene;
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            else if (parent is null ? src.parentT is not null : worldStays) { rt.position = src.position; rt.rotation = src.rotation; }
            Lifecycle.SetAsset(root, parent is not null && parent.go.asset);
            if (root.Live) Lifecycle.Activate(rt);
            return map[original];
        }

        static GameObject Build(Transform src, Dictionary<Object, Object> map)
        {
            var s = src.go;
            var g = new GameObject(s.name, true) { activeF = s.activeF, tag = s.tag, layer = s.layer };
            map[s] = g;
            if (src is RectTransform) Lifecycle.ToRect(g);
            g.transform.CopyLocal(src);
            map[src] = g.transform;
            for (int i = 1; i < s.comps.Count; i++)
            {
                var c = (Component)Serializer.New(s.comps[i].GetType());
                Lifecycle.Attach(g, c);
                if (c is Behaviour b) b.enabledF = ((Behaviour)s.comps[i]).enabledF;
                map[s.comps[i]] = c;
            }
            foreach (var k in src.kids)
            {
                var kt = Build(k, map).transform;
                kt.parentT = g.transform;
                g.transform.kids.Add(kt);
            }
            return g;
        }
    }
}
