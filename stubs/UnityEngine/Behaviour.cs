// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledF = true, isOn;
        public bool enabled
        {
            get => enabledF;
            set { if (enabledF == value) return; enabledF = value; Lifecycle.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => enabledF && go != null && go.activeInHierarchy;
    }
}
