// Stand-in for the Unity engine: UnityEngine.Rendering (graphics settings, volumes, sorting groups). Settings are kept; nothing is drawn.
using UnityEngine.Rendering.Universal;
namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }

    public class RenderPipelineAsset : ScriptableObject { }

    public static class GraphicsSettings
    {
        static RenderPipelineAsset asset;
        static bool assigned;
        public static RenderPipelineAsset renderPipelineAsset
        {
            get
            {
                if (!assigned) { asset = UniversalRenderPipelineAsset.Create(ScriptableObject.CreateInstance<ForwardRendererData>()); assigned = true; }
                return asset;
            }
            set { asset = value; assigned = true; }
        }
    }

    public class VolumeProfile : ScriptableObject { }

    public class Volume : MonoBehaviour
    {
        [System.NonSerialized] VolumeProfile instance;
        public VolumeProfile sharedProfile;
        public VolumeProfile profile
        {
            get
            {
                if (instance == null) { instance = sharedProfile != null ? Instantiate(sharedProfile) : ScriptableObject.CreateInstance<VolumeProfile>(); }
                return instance;
            }
            set => instance = value;
        }
    }

    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
