// Stand-in for the Unity engine: Light and ParticleSystem, kept as state (nothing is lit or emitted).
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float shadowStrength { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        float sizeMultiplier = 1f;
        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(this);
        public void Clear() { }

        public struct SizeOverLifetimeModule
        {
            readonly ParticleSystem system;
            internal SizeOverLifetimeModule(ParticleSystem system) { this.system = system; }
            public float sizeMultiplier { get => system.sizeMultiplier; set => system.sizeMultiplier = value; }
        }
    }
}
