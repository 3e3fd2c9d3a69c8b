// Stand-in for the Unity engine: JsonUtility over the serialized fields (public or [SerializeField]), as the engine's serializer sees them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type t)
        {
            if (fields.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var b = t; b != null && b != typeof(object) && b != typeof(ValueType) && b != typeof(Object); b = b.BaseType)
                l.InsertRange(0, Array.FindAll(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType)));
            return fields[t] = l.ToArray();
        }

        static Type Element(Type t) => t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null) : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (Element(t) is Type e) return Element(e) == null && Supported(e);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object o, int depth)
        {
            w.WriteStartObject();
            if (depth <= 10)
                foreach (var f in Fields(o.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(o), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void Write(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                if (double.IsFinite(d)) { if (t == typeof(float)) w.WriteNumberValue((float)v); else w.WriteNumberValue(d); }
                else w.WriteRawValue(double.IsNaN(d) ? "NaN" : d > 0 ? "Infinity" : "-Infinity", true);
            }
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (Element(t) is Type e)
            {
                w.WriteStartArray();
                if (v is IList l) foreach (var x in l) Write(w, x, e, depth);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Serializer.New(t), depth);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            var o = Serializer.New(type);
            FromJsonOverwrite(json, o);
            return o;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            ReadObject(doc.RootElement, objectToOverwrite);
        }

        static void ReadObject(JsonElement e, object o)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (var f in Fields(o.GetType()))
                if (e.TryGetProperty(f.Name, out var v))
                {
                    var r = Read(v, f.FieldType, f.GetValue(o));
                    if (r != Skip) f.SetValue(o, r);
                }
        }

        static object Read(JsonElement v, Type t, object existing)
        {
            var k = v.ValueKind;
            if (t == typeof(string)) return k == JsonValueKind.String ? v.GetString() : k == JsonValueKind.Null ? null : Skip;
            if (t == typeof(bool)) return k == JsonValueKind.True ? true : k == JsonValueKind.False ? false : Skip;
            if (t.IsEnum) return k == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : k == JsonValueKind.String && Enum.TryParse(t, v.GetString(), out var en) ? en : Skip;
            if (t.IsPrimitive)
            {
                if (k != JsonValueKind.Number) return Skip;
                if (t == typeof(float)) return (float)v.GetDouble();
                if (t == typeof(double)) return v.GetDouble();
                if (t == typeof(ulong)) return v.GetUInt64();
                return Convert.ChangeType(v.TryGetInt64(out var l) ? l : (long)v.GetDouble(), t);
            }
            if (typeof(Object).IsAssignableFrom(t)) return Skip;
            if (Element(t) is Type e)
            {
                if (k != JsonValueKind.Array) return Skip;
                var items = new List<object>();
                foreach (var x in v.EnumerateArray()) { var r = Read(x, e, null); items.Add(r == Skip ? (e.IsValueType ? Activator.CreateInstance(e) : null) : r); }
                IList list = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Serializer.New(t);
                for (int i = 0; i < items.Count; i++) if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            if (k != JsonValueKind.Object) return Skip;
            var inst = existing;
            if (inst == null) Serializer.FillNulls(inst = Serializer.New(t)); // a new object as the serializer makes it, then the values read
            ReadObject(v, inst);
            return inst;
        }
    }
}
