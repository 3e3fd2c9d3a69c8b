// Stand-in for the Unity engine: Time, advanced by EngineHost.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float dt;
        internal static bool inFixed;
        public static float time { get; private set; }
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }

        internal static void Advance(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            dt = delta * timeScale;
            time += dt;
            unscaledTime += delta;
            realtimeSinceStartup += delta;
        }

        // A new start; the real time goes on, as the process's clock does: a wait the game keeps in a static from before (Yielder's
        // WaitForSecondsRealtime, due at a real time) is not stretched by the reset.
        internal static void Reset()
        {
            time = dt = unscaledDeltaTime = unscaledTime = fixedTime = 0f;
            timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; inFixed = false;
        }
    }
}
