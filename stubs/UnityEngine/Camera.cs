// Stand-in for the Unity engine: Camera. It keeps its settings and does the plain projections; Render only clears its target to the background color.
using System;
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        float? aspectSet;
        public float aspect { get => aspectSet ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => aspectSet = value; }
        int fullWidth => targetTexture ? targetTexture.width : Screen.width;
        int fullHeight => targetTexture ? targetTexture.height : Screen.height;
        public int pixelWidth => (int)(fullWidth * rect.width);
        public int pixelHeight => (int)(fullHeight * rect.height);

        public static Camera main => Array.Find(FindObjectsOfType<Camera>(), c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        public void Render()
        {
            RenderTexture prev = RenderTexture.active;
            RenderTexture.active = targetTexture;
            GL.Clear(true, true, backgroundColor);
            RenderTexture.active = prev;
        }

        float HalfHeight(float depth) => orthographic ? orthographicSize : depth * MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(p.z);
            if (hh == 0f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(0.5f + p.x / (hh * aspect) * 0.5f, 0.5f + p.y / hh * 0.5f, p.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float vx = (pos.x - rect.x * fullWidth) / Math.Max(1, pixelWidth) * 2f - 1f, vy = (pos.y - rect.y * fullHeight) / Math.Max(1, pixelHeight) * 2f - 1f;
            float hh = HalfHeight(1f);
            Vector3 local = orthographic ? new Vector3(vx * hh * aspect, vy * hh, nearClipPlane) : new Vector3(vx * hh * aspect, vy * hh, 1f) * nearClipPlane;
            Vector3 dir = orthographic ? Vector3.forward : local;
            return new Ray(transform.position + transform.rotation * local, transform.rotation * dir);
        }
    }
}
