using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool behind static calls. A despawned instance is deactivated and kept under the
/// manager; the next spawn of the same prefab activates it again at the new place (its OnEnable
/// runs, which is where pooled scripts restart). The manager lives in the scene, so a scene load
/// clears every pool with it.
/// </summary>
public class PoolingManager : MonoBehaviour
{
    private static PoolingManager s_instance;

    /// <summary>
    /// Inactive instances per prefab instance id.
    /// </summary>
    private readonly Dictionary<int, Stack<GameObject>> m_pools = new Dictionary<int, Stack<GameObject>>();
    /// <summary>
    /// Prefab instance id of every object this manager made, by the object's instance id.
    /// </summary>
    private readonly Dictionary<int, int> m_prefabOfInstance = new Dictionary<int, int>();
    private readonly HashSet<int> m_inPool = new HashSet<int>();
    /// <summary>
    /// Counts the spawns of each instance, so a delayed despawn skips a later life of the object.
    /// </summary>
    private readonly Dictionary<int, int> m_spawnCount = new Dictionary<int, int>();

    private static PoolingManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new GameObject("PoolingManager").AddComponent<PoolingManager>();
            }
            return s_instance;
        }
    }

    public static GameObject spawn(GameObject prefab)
    {
        return spawn(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Instance.Spawn(prefab, position, rotation);
    }

    public static void despawn(GameObject go)
    {
        despawn(go, false);
    }

    /// <summary>
    /// With destroyInstance the object is destroyed instead of being kept for reuse. An object the
    /// pool did not make is always destroyed.
    /// </summary>
    public static void despawn(GameObject go, bool destroyInstance)
    {
        if (go == null)
            return;

        Instance.Despawn(go, destroyInstance);
    }

    public static void despawnAfterDelay(GameObject go, float delay)
    {
        if (go == null)
            return;

        PoolingManager manager = Instance;
        int id = go.GetInstanceID();
        int spawnCount;
        manager.m_spawnCount.TryGetValue(id, out spawnCount);
        manager.StartCoroutine(manager.DespawnAfterDelay(go, delay, spawnCount));
    }

    private GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject go = null;
        Stack<GameObject> pool;
        if (m_pools.TryGetValue(prefab.GetInstanceID(), out pool))
        {
            while (go == null && pool.Count > 0)
            {
                // Entries destroyed from outside while pooled are skipped.
                go = pool.Pop();
            }
        }

        if (go != null)
        {
            int id = go.GetInstanceID();
            m_inPool.Remove(id);
            m_spawnCount[id] = m_spawnCount[id] + 1;
            go.transform.SetParent(null);
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
            return go;
        }

        go = Instantiate(prefab, position, rotation);
        // A copy keeps its prefab's name, which scripts look it up by.
        go.name = prefab.name;
        m_prefabOfInstance[go.GetInstanceID()] = prefab.GetInstanceID();
        m_spawnCount[go.GetInstanceID()] = 1;
        return go;
    }

    private void Despawn(GameObject go, bool destroyInstance)
    {
        int id = go.GetInstanceID();
        // A second despawn of a pooled object does nothing.
        if (m_inPool.Contains(id))
            return;

        int prefabId;
        if (destroyInstance || !m_prefabOfInstance.TryGetValue(id, out prefabId))
        {
            m_prefabOfInstance.Remove(id);
            m_spawnCount.Remove(id);
            Destroy(go);
            return;
        }

        go.SetActive(false);
        go.transform.SetParent(transform, false);

        Stack<GameObject> pool;
        if (!m_pools.TryGetValue(prefabId, out pool))
        {
            pool = new Stack<GameObject>();
            m_pools.Add(prefabId, pool);
        }
        pool.Push(go);
        m_inPool.Add(id);
    }

    private IEnumerator DespawnAfterDelay(GameObject go, float delay, int spawnCount)
    {
        yield return new WaitForSeconds(delay);

        if (go == null)
            yield break;

        int currentSpawnCount;
        m_spawnCount.TryGetValue(go.GetInstanceID(), out currentSpawnCount);
        if (currentSpawnCount == spawnCount)
        {
            despawn(go);
        }
    }
}
