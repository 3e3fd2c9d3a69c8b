// Stand-in for the Unity engine: Material, Shader (with global shader values) and RenderSettings. Values are kept by property name.
using System.Collections.Generic;
using UnityEngine.Rendering;
namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }
        public Shader shader { get; set; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            shader = mat.shader;
            props.Clear();
            foreach (var kv in mat.props) props[kv.Key] = kv.Value;
        }
        public bool HasProperty(string name) => props.ContainsKey(name);
        T Get<T>(string name) => props.TryGetValue(name, out object v) && v is T t ? t : default;
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
    }

    public class Shader : Object
    {
        static readonly List<Shader> loaded = new List<Shader>();
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        public Shader() { lock (loaded) loaded.Add(this); }
        public static Shader Find(string name)
        {
            lock (loaded) return loaded.Find(s => s && s.name == name);
        }
        static T Global<T>(string name) => globals.TryGetValue(name, out object v) && v is T t ? t : default;
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static float GetGlobalFloat(string name) => Global<float>(name);
        public static void SetGlobalInt(string name, int value) => globals[name] = value;
        public static void SetGlobalColor(string name, Color value) => globals[name] = value;
        public static Color GetGlobalColor(string name) => Global<Color>(name);
        public static void SetGlobalTexture(string name, Texture value) => globals[name] = value;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f);
        public static float ambientIntensity { get; set; } = 1f;
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static Material skybox { get; set; }
    }
}
