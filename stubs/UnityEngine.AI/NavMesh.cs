// Stand-in for the Unity engine: navigation. The navmesh is taken to cover the whole world as one walkable area with no edges;
// agents walk straight to their destination at their speed on the frame loop.
using UnityEngine;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public int mask;
        public bool hit;
    }

    public class NavMeshPath { }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        private static readonly string[] areas = { "Walkable", "Not Walkable", "Jump" };

        public static int GetAreaFromName(string areaName) => System.Array.IndexOf(areas, areaName);

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            bool walkable = (areaMask & 1) != 0;
            hit = new NavMeshHit { position = sourcePosition, mask = walkable ? 1 : 0, hit = walkable };
            return walkable;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path) => (areaMask & 1) != 0;

        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return false;
        }
    }

    public class NavMeshObstacle : Behaviour { }

    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f, angularSpeed = 120f, stoppingDistance, radius = 0.5f, height = 2f, baseOffset;
        public bool isStopped, updatePosition = true, updateRotation = true;
        public Vector3 nextPosition;
        private Vector3 destination;
        private bool hasPath;

        public bool isOnNavMesh => isActiveAndEnabled;
        public bool pathPending => false;
        public float remainingDistance => hasPath ? Vector3.Distance(nextPosition, destination) : 0f;
        public Vector3 desiredVelocity { get; private set; }

        private void OnEnable() => nextPosition = transform.position;
        private void OnDisable() => ResetPath();

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            desiredVelocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            ResetPath();
            nextPosition = transform.position = newPosition;
            return true;
        }

        public bool FindClosestEdge(out NavMeshHit hit) => NavMesh.FindClosestEdge(nextPosition, out hit, NavMesh.AllAreas);

        private void Update()
        {
            if (updatePosition) nextPosition = transform.position;
            Vector3 to = destination - nextPosition;
            float distance = to.magnitude;
            if (!hasPath || isStopped || distance < 0.0001f) { desiredVelocity = Vector3.zero; return; }
            Vector3 dir = to / distance;
            desiredVelocity = dir * speed;
            nextPosition += dir * Mathf.Min(distance, speed * Time.deltaTime);
            if (updatePosition) transform.position = nextPosition;
            if (updateRotation && (dir.x != 0f || dir.z != 0f)) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
        }
    }
}
