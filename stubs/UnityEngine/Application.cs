// Stand-in for the Unity engine: Application (paths from EngineHost, version, language, log callbacks, Quit).
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
        French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
        Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown, Hindi
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string dataPath => EngineHost.DataFolder;
        public static string streamingAssetsPath => EngineHost.StreamingAssetsFolder;
        public static string persistentDataPath => Directory.CreateDirectory(EngineHost.PersistentDataFolder).FullName;
        public static string version => EngineHost.Version;
        public static string productName => "Game";
        public static SystemLanguage systemLanguage => EngineHost.SystemLanguage;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static bool isConsolePlatform => false;
        public static bool isMobilePlatform => false;
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { }
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (EngineHost.QuitRequested) return;
            EngineHost.Broadcast("OnApplicationQuit", false);
            PlayerPrefs.Save();
            EngineHost.QuitRequested = true;
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void ClearEvents() { logMessageReceived = null; }
    }
}
