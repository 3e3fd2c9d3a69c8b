// Stand-in for the Unity engine: Screen, QualitySettings, SystemInfo, Cursor, Gizmos and the legacy Input. They keep what is set;
// SystemInfo reads the machine through .NET; there is no display or GPU, so the graphics device is the null device and input is what the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, F = 102, KeypadEnter = 271, F12 = 293, LeftShift = 304 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static Resolution[] resolutions { get; set; } = { new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static Resolution currentResolution { get; set; } = resolutions[0];
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
            if (fullscreen) currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : currentResolution.refreshRate };
        }
    }

    public static class QualitySettings
    {
        static int level = 5;
        public static string[] names { get; set; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int vSyncCount { get; set; } = 1;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Math.Clamp(index, 0, names.Length - 1);
    }

    public static class SystemInfo
    {
        static string Read(string path) { try { return File.Exists(path) ? File.ReadAllText(path).Trim() : ""; } catch (IOException) { return ""; } catch (UnauthorizedAccessException) { return ""; } }
        public static string deviceModel => Read("/sys/class/dmi/id/product_name");
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string processorType
        {
            get
            {
                foreach (string l in Read("/proc/cpuinfo").Split('\n'))
                    if (l.StartsWith("model name")) return l.Substring(l.IndexOf(':') + 1).Trim();
                return RuntimeInformation.ProcessArchitecture.ToString();
            }
        }
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVersion => "NULL 1.0 [1.0]";
        public static int graphicsMemorySize => 0;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        public static Vector3 mousePosition { get; set; }
        // No touch screen or axis is fed: the host sets keys only.
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKey(KeyCode key) => held.ContainsKey(key);
        public static bool GetKeyDown(KeyCode key) => held.TryGetValue(key, out int frame) && frame == Time.frameCount;
        public static float GetAxis(string axisName) => 0f;

        // The host sets input between frames: a key pressed now reads as pressed down during the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down) held.Remove(key);
            else if (!held.ContainsKey(key)) held[key] = Time.frameCount + 1;
        }
    }
}
