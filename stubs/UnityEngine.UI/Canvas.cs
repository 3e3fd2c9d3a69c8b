// Stand-in for the Unity engine: Canvas, CanvasGroup and the UI profiler markers (no drawing).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
        // Canvases rebuild only when drawn; nothing is drawn here.
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public static class UISystemProfilerApi
    {
        // Profiler markers are shown only by the engine's profiler.
        public static void AddMarker(string name, Object obj) { }
    }
}
