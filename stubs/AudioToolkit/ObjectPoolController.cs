// Stand-in for the audio toolkit's ObjectPoolController: Destroy deactivates a pooled object and keeps
// it, and Instantiate hands such an object back before it makes a new one.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolController
{
    private static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (!pools.TryGetValue(prefab, out List<GameObject> pool))
        {
            pool = new List<GameObject>();
            pools[prefab] = pool;
        }
        pool.RemoveAll(go => go == null);
        foreach (GameObject pooled in pool)
        {
            if (!pooled.activeSelf)
            {
                pooled.transform.position = position;
                pooled.SetActive(true);
                return pooled;
            }
        }
        var made = (GameObject)Object.Instantiate(prefab, position, rotation);
        pool.Add(made);
        return made;
    }

    public static void Destroy(GameObject obj)
    {
        foreach (List<GameObject> pool in pools.Values)
        {
            if (pool.Contains(obj))
            {
                obj.SetActive(false);
                return;
            }
        }
        Object.Destroy(obj);
    }
}
