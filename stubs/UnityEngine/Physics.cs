// Stand-in for the Unity engine: colliders, rigidbodies, rays and Physics queries. Rays hit nothing; each physics step moves the bodies
// that are not kinematic (gravity, then velocity) and reports trigger contacts (overlapping bounds) as OnTriggerEnter/OnTriggerExit.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct Ray
    {
        Vector3 m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static RaycastHit[] RaycastAll(Ray ray) => new RaycastHit[0];

        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        // A collider under a rigidbody and a collider of another body touch when their bounds meet, one of them being a trigger;
        // a contact lost by turning a collider off or destroying it ends with no message.
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                if (!body.isKinematic)
                {
                    body.velocity += gravity * Time.fixedDeltaTime;
                    body.transform.position += body.velocity * Time.fixedDeltaTime;
                }
            var live = new HashSet<(Collider, Collider)>();
            var all = Object.FindObjectsOfType<Collider>();
            foreach (var a in all)
                if (a.enabled && a.GetComponentInParent<Rigidbody>() is Rigidbody ra)
                    foreach (var b in all)
                        if (b.enabled && (a.isTrigger || b.isTrigger) && b.GetComponentInParent<Rigidbody>() is var rb && rb != ra
                            && (rb == null || a.GetInstanceID() < b.GetInstanceID()) && a.bounds.Intersects(b.bounds)) live.Add((a, b));
            foreach (var (a, b) in live)
                if (contacts.Add((a, b))) { Message(a, "OnTriggerEnter", b); Message(b, "OnTriggerEnter", a); }
            contacts.RemoveWhere(p =>
            {
                if (live.Contains(p)) return false;
                if (On(p.Item1) && On(p.Item2)) { Message(p.Item1, "OnTriggerExit", p.Item2); Message(p.Item2, "OnTriggerExit", p.Item1); }
                return true;
            });
        }

        static bool On(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        static void Message(Collider to, string message, Collider other)
        {
            foreach (var m in to.GetComponents<MonoBehaviour>())
                if (m && Lifecycle.FindMethod(m.GetType(), message) is var f && f != null && f.GetParameters().Length == 1)
                    try { f.Invoke(m, new object[] { other }); }
                    catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, m); }
        }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject => collider ? collider.gameObject : null;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => WorldBox(center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        public override Bounds bounds
        {
            get
            {
                float d = radius * 2f, h = Math.Max(height, d);
                return WorldBox(center, direction == 0 ? new Vector3(h, d, d) : direction == 1 ? new Vector3(d, h, d) : new Vector3(d, d, h));
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Impulse) velocity += force / mass;
            else if (mode == ForceMode.VelocityChange) velocity += force;
        }
    }
}
