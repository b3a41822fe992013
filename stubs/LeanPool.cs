// Stand-in for Lean Pool (Carlos Wilkes, Lean.Pool): a plain stand-in with only the members the game
// calls. One pool per prefab; despawned clones are kept inactive and reused by the next Spawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Lean.Pool
{
    public static class LeanPool
    {
        static readonly Dictionary<GameObject, GameObject> prefabOfClone = new Dictionary<GameObject, GameObject>();
        static LeanPoolDriver driver;

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            GameObject clone = prefabOfClone.Where(p => p.Value == prefab && p.Key && !p.Key.activeSelf).Select(p => p.Key).FirstOrDefault();
            if (!clone)
            {
                clone = Object.Instantiate(prefab, position, rotation);
                prefabOfClone[clone] = prefab;
                return clone;
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.SetActive(true);
            return clone;
        }

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
        {
            return Spawn(prefab.gameObject, position, rotation).GetComponent<T>();
        }

        public static void Despawn(Component clone, float delay = 0)
        {
            Despawn(clone.gameObject, delay);
        }

        /// <summary>Back to its pool, inactive (after delay seconds when above 0); a clone that no pool
        /// made is destroyed instead.</summary>
        public static void Despawn(GameObject clone, float delay = 0)
        {
            if (delay > 0)
            {
                if (!driver)
                    driver = new GameObject("[LeanPool]").AddComponent<LeanPoolDriver>();
                driver.StartCoroutine(driver.Later(clone, delay));
            }
            else if (prefabOfClone.ContainsKey(clone))
                clone.SetActive(false);
            else
                Object.Destroy(clone);
        }
    }

    public class LeanPoolDriver : MonoBehaviour
    {
        internal System.Collections.IEnumerator Later(GameObject clone, float delay)
        {
            yield return new WaitForSeconds(delay);
            LeanPool.Despawn(clone);
        }
    }
}
