// Stand-in for the Unity engine: Light and ParticleSystem, kept as state (nothing is lit or emitted). A particle system plays as its
// object becomes active (on awake); a system that does not loop stops once its duration has passed, then takes its stop action
// (Disable turns its object off).
using System.Collections.Generic;
namespace UnityEngine
{
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float shadowStrength { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        float sizeMultiplier = 1f, duration = 5f;
        bool loop = true;
        ParticleSystemStopAction stopAction;
        [System.NonSerialized] float started;
        static readonly List<ParticleSystem> playing = new List<ParticleSystem>();
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(this);
        public MainModule main => new MainModule(this);
        public void Clear() { }
        public void Play() { started = Time.time; if (!playing.Contains(this)) playing.Add(this); }
        public void Stop() => playing.Remove(this);

        // After the frame's Update: each playing system that does not loop and whose duration has passed stops and takes its stop action.
        internal static void Tick()
        {
            foreach (var p in playing.ToArray())
            {
                if (!p || !p.gameObject.activeInHierarchy) { p.Stop(); continue; }
                if (p.loop || Time.time < p.started + p.duration) continue;
                p.Stop();
                if (p.stopAction == ParticleSystemStopAction.Disable) p.gameObject.SetActive(false);
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
            public ParticleSystemStopAction stopAction { get => system.stopAction; set => system.stopAction = value; }
        }

        public struct SizeOverLifetimeModule
        {
            readonly ParticleSystem system;
            internal SizeOverLifetimeModule(ParticleSystem system) { this.system = system; }
            public float sizeMultiplier { get => system.sizeMultiplier; set => system.sizeMultiplier = value; }
        }
    }
}
