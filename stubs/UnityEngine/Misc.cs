// Stand-in for the Unity engine: DynamicGI, GUILayout, Caching and CrashReport. There is no lighting bake, no immediate-mode GUI pass,
// no asset-bundle cache and no crash recorded, so these report that state.
namespace UnityEngine
{
    public static class DynamicGI
    {
        public static void UpdateEnvironment() { }
    }

    public static class GUILayout
    {
        public static bool Button(string text) => false;
    }

    public static class Caching
    {
        public static bool ClearCache(int expiration) => true;
    }

    public sealed class CrashReport
    {
        public string text { get; private set; } = "";
        public static CrashReport lastReport => null;
        public static CrashReport[] reports => new CrashReport[0];
    }
}
