// Stand-in for the small pooling utility (SimplePool, PoolMember): spawned copies of a prefab are deactivated on despawn and reused.
using System.Collections.Generic;
using UnityEngine;

namespace ObjectsPools
{
    public class PoolMember : MonoBehaviour
    {
        [System.NonSerialized] internal PoolMember prefab;
    }

    public static class SimplePool
    {
        private static readonly Dictionary<PoolMember, List<PoolMember>> pools = new Dictionary<PoolMember, List<PoolMember>>();

        private static List<PoolMember> Pool(PoolMember prefab)
        {
            if (!pools.TryGetValue(prefab, out var pool)) pools[prefab] = pool = new List<PoolMember>();
            pool.RemoveAll(m => m == null);
            return pool;
        }

        public static PoolMember Spawn(PoolMember prefab, Vector3 position, Quaternion rotation)
        {
            if (prefab == null) return null;
            PoolMember member = Pool(prefab).Find(m => !m.gameObject.activeSelf);
            if (member == null)
            {
                member = Object.Instantiate(prefab, position, rotation);
                member.prefab = prefab;
                pools[prefab].Add(member);
            }
            else member.transform.SetPositionAndRotation(position, rotation);
            member.gameObject.SetActive(true);
            return member;
        }

        public static void Despawn(PoolMember member)
        {
            if (member == null) return;
            if (member.prefab == null) Object.Destroy(member.gameObject);
            else member.gameObject.SetActive(false);
        }

        public static List<PoolMember> GetActiveInstances(PoolMember prefab)
            => prefab == null ? new List<PoolMember>() : Pool(prefab).FindAll(m => m.gameObject.activeSelf);
    }
}
