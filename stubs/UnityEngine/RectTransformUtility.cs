// Stand-in for the Unity engine: RectTransformUtility, the screen-point test against a RectTransform through a camera's projection.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 world = screenPoint;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Vector3 n = rect.rotation * Vector3.forward;
                float d = Vector3.Dot(n, ray.direction);
                if (Mathf.Abs(d) < 1e-6f) return false;
                world = ray.origin + ray.direction * (Vector3.Dot(n, rect.position - ray.origin) / d);
            }
            return rect.rect.Contains((Vector2)rect.InverseTransformPoint(world));
        }
    }
}
