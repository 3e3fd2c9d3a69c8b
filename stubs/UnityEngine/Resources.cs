// Stand-in for the Unity engine: Resources (assets registered by the host, then text files under EngineHost.ResourcesFolder) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data = new byte[0];
        public TextAsset() { }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data);
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".tsv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        internal static readonly Dictionary<string, TextAsset> cache = new Dictionary<string, TextAsset>();

        internal static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim().Trim('/');

        static Object Pick(Object o, Type type)
        {
            if (!o) return null;
            if (type.IsInstanceOfType(o)) return o;
            return o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
        }

        static TextAsset FromFile(string file)
        {
            if (cache.TryGetValue(file, out var t) && t) return t;
            t = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            return cache[file] = t;
        }

        static IEnumerable<Object> Found(string path, bool all)
        {
            path = Norm(path);
            foreach (var kv in EngineHost.resources)
                if (kv.Key.Equals(path, StringComparison.OrdinalIgnoreCase) || all && (path.Length == 0 || kv.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)))
                    foreach (var o in kv.Value) yield return o;
            var full = Path.Combine(EngineHost.ResourcesFolder, path);
            var dir = Path.GetDirectoryName(full);
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                    if (Array.IndexOf(textExtensions, Path.GetExtension(f).ToLowerInvariant()) >= 0) yield return FromFile(f);
            if (all && Directory.Exists(full))
                foreach (var f in Directory.GetFiles(full, "*", SearchOption.AllDirectories))
                    if (Array.IndexOf(textExtensions, Path.GetExtension(f).ToLowerInvariant()) >= 0) yield return FromFile(f);
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (var o in Found(path, false)) if (Pick(o, systemTypeInstance) is Object r) return r;
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var l = new List<Object>();
            foreach (var o in Found(path, true)) if (Pick(o, systemTypeInstance) is Object r && !l.Contains(r)) l.Add(r);
            return l.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is TextAsset t) foreach (var kv in cache) if (ReferenceEquals(kv.Value, t)) { cache.Remove(kv.Key); break; }
        }
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Queue(new AsyncOperation(), op => true);
    }
}
