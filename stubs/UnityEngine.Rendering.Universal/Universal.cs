// Stand-in for the Unity engine: the Universal render pipeline's assets and camera data. Settings are kept; nothing is drawn.
using System.Collections.Generic;
namespace UnityEngine.Rendering.Universal
{
    public class ScriptableRendererData : ScriptableObject { }
    public class ForwardRendererData : ScriptableRendererData { }

    public class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        ScriptableRendererData[] m_RendererDataList = new ScriptableRendererData[1];
        public static UniversalRenderPipelineAsset Create(ScriptableRendererData rendererData = null)
        {
            var a = CreateInstance<UniversalRenderPipelineAsset>();
            a.m_RendererDataList[0] = rendererData;
            return a;
        }
    }

    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public List<Camera> cameraStack { get; } = new List<Camera>();
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera) =>
            camera.GetComponent<UniversalAdditionalCameraData>() ?? camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
    }
}
