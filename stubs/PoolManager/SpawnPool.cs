// Stand-in for PoolManager (Path-o-logical Games): SpawnPool with per-prefab pools; Spawn reuses a despawned
// instance or instantiates one, Despawn deactivates it for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    [System.Serializable]
    public class PrefabPool
    {
        /// <summary>
        /// Entries carry only a prefab here; PoolManager's per-prefab options, such as preloading
        /// and instance limits, don't exist in this stub.
        /// </summary>
        public Transform prefab;
        public List<Transform> spawned = new List<Transform>();
        public List<Transform> despawned = new List<Transform>();

        public PrefabPool()
        {
        }

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        private readonly Dictionary<string, PrefabPool> pools = new Dictionary<string, PrefabPool>();

        public Dictionary<string, PrefabPool> prefabPools
        {
            get
            {
                foreach (var pool in _perPrefabPoolOptions)
                {
                    if (pool != null && pool.prefab != null && !pools.ContainsKey(pool.prefab.name))
                    {
                        pools.Add(pool.prefab.name, pool);
                    }
                }
                return pools;
            }
        }

        private void Awake()
        {
            var unused = prefabPools;
        }

        private PrefabPool PoolFor(Transform prefab)
        {
            PrefabPool pool;
            if (!prefabPools.TryGetValue(prefab.name, out pool))
            {
                pool = new PrefabPool(prefab);
                pools.Add(prefab.name, pool);
            }
            return pool;
        }

        private Transform SpawnInstance(Transform prefab, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            var pool = PoolFor(prefab);
            pool.despawned.RemoveAll(t => t == null);
            Transform inst;
            if (pool.despawned.Count > 0)
            {
                inst = pool.despawned[0];
                pool.despawned.RemoveAt(0);
            }
            else
            {
                // New instances keep Unity's default "(Clone)" name here, whereas PoolManager
                // names each instance after its prefab with a running number.
                inst = Object.Instantiate(prefab.gameObject).transform;
            }
            pool.spawned.Add(inst);
            inst.SetParent(parent != null ? parent : transform, false);
            if (place)
            {
                inst.position = pos;
                inst.rotation = rot;
            }
            // Unlike PoolManager, this stub sends no OnSpawned message to the instance.
            inst.gameObject.SetActive(true);
            return inst;
        }

        public Transform Spawn(Transform prefab)
        {
            return SpawnInstance(prefab, null, false, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(GameObject prefab)
        {
            return Spawn(prefab.transform);
        }

        public Transform Spawn(Transform prefab, Transform parent)
        {
            return SpawnInstance(prefab, parent, false, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(GameObject prefab, Transform parent)
        {
            return Spawn(prefab.transform, parent);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            return SpawnInstance(prefab, parent, true, pos, rot);
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            return Spawn(prefab.transform, pos, rot, parent);
        }

        public void Despawn(Transform instance)
        {
            Despawn(instance, null);
        }

        public void Despawn(Transform instance, Transform parent)
        {
            // Unlike PoolManager, this stub sends no OnDespawned message to the instance.
            instance.gameObject.SetActive(false);
            if (parent != null)
            {
                instance.SetParent(parent, false);
            }
            foreach (var pool in pools.Values)
            {
                if (pool.spawned.Remove(instance))
                {
                    pool.despawned.Add(instance);
                    return;
                }
            }
            Debug.LogWarning("SpawnPool " + name + ": " + instance.name + " was not spawned by this pool");
        }

        public void DespawnAll()
        {
            foreach (var pool in pools.Values)
            {
                foreach (var inst in pool.spawned.ToArray())
                {
                    if (inst != null)
                    {
                        Despawn(inst);
                    }
                }
                pool.spawned.Clear();
            }
        }
    }
}
