// Stand-in for Lean Pool (Carlos Wilkes, Lean.Pool): a plain stand-in with only the members the game
// calls. One pool per prefab; despawned clones are kept inactive and reused by the next Spawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public static class LeanPool
    {
        class DelayedDespawn
        {
            public GameObject clone;
            public float delay;
        }

        // Prefab -> its inactive clones; live clone -> its prefab.
        static readonly Dictionary<GameObject, Stack<GameObject>> pools =
            new Dictionary<GameObject, Stack<GameObject>>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<GameObject, GameObject> prefabOfClone =
            new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);
        static readonly List<DelayedDespawn> delayed = new List<DelayedDespawn>();
        static LeanPoolDriver driver;

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (prefab == null)
            {
                throw new ArgumentNullException("prefab");
            }
            Stack<GameObject> pool;
            if (!pools.TryGetValue(prefab, out pool))
            {
                pool = new Stack<GameObject>();
                pools[prefab] = pool;
            }
            while (pool.Count > 0)
            {
                GameObject clone = pool.Pop();
                if (!clone)
                {
                    continue; // destroyed while pooled
                }
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                }
                clone.transform.position = position;
                clone.transform.rotation = rotation;
                clone.SetActive(true);
                return clone;
            }
            GameObject created = UnityEngine.Object.Instantiate(prefab, position, rotation);
            if (parent != null)
            {
                created.transform.SetParent(parent, true);
            }
            prefabOfClone[created] = prefab;
            return created;
        }

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
        {
            GameObject clone = Spawn(prefab.gameObject, position, rotation, parent);
            return clone.GetComponent<T>();
        }

        public static void Despawn(Component clone, float delay = 0f)
        {
            if (clone != null)
            {
                Despawn(clone.gameObject, delay);
            }
        }

        /// <summary>Deactivates the clone and returns it to its pool (after delay seconds if > 0).</summary>
        public static void Despawn(GameObject clone, float delay = 0f)
        {
            if (!clone)
            {
                return;
            }
            if (delay > 0f)
            {
                if (!driver)
                {
                    delayed.Clear();
                    driver = new GameObject("[LeanPool]").AddComponent<LeanPoolDriver>();
                }
                delayed.Add(new DelayedDespawn { clone = clone, delay = delay });
                return;
            }
            GameObject prefab;
            if (!prefabOfClone.TryGetValue(clone, out prefab))
            {
                // Not spawned from a pool: Lean Pool destroys it instead.
                UnityEngine.Object.Destroy(clone);
                return;
            }
            Stack<GameObject> pool = pools[prefab];
            if (pool.Contains(clone))
            {
                return; // already despawned
            }
            clone.SetActive(false);
            pool.Push(clone);
        }

        internal static void Tick(float dt)
        {
            DelayedDespawn[] snapshot = delayed.ToArray();
            foreach (DelayedDespawn entry in snapshot)
            {
                entry.delay -= dt;
                if (entry.delay <= 0f)
                {
                    delayed.Remove(entry);
                    Despawn(entry.clone, 0f);
                }
            }
        }
    }

    /// <summary>Hidden driver that counts down delayed despawns.</summary>
    public class LeanPoolDriver : MonoBehaviour
    {
        void Update()
        {
            LeanPool.Tick(Time.deltaTime);
        }
    }
}
