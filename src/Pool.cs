using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses objects made from a prefab (thrown grenades...): Get hands out an inactive copy or makes
/// one, ReturnToPool puts it back inactive.
/// </summary>
public class Pool
{
    private static readonly Pool instance = new Pool();

    public static Pool Instance => instance;

    private readonly Dictionary<GameObject, Queue<GameObject>> freeObjects = new Dictionary<GameObject, Queue<GameObject>>();
    private readonly Dictionary<GameObject, GameObject> prefabOfObject = new Dictionary<GameObject, GameObject>();

    private Queue<GameObject> GetQueue(GameObject prefab)
    {
        Queue<GameObject> queue;
        if (!freeObjects.TryGetValue(prefab, out queue))
        {
            queue = new Queue<GameObject>();
            freeObjects.Add(prefab, queue);
        }
        return queue;
    }

    private GameObject Create(GameObject prefab)
    {
        var obj = Object.Instantiate(prefab);
        prefabOfObject[obj] = prefab;
        return obj;
    }

    /// <summary>
    /// Makes inactive copies until count of them wait in the pool.
    /// </summary>
    public void Reserve(GameObject prefab, int count)
    {
        var queue = GetQueue(prefab);
        while (queue.Count < count)
        {
            var obj = Create(prefab);
            obj.SetActive(false);
            queue.Enqueue(obj);
        }
    }

    public GameObject Get(GameObject prefab)
    {
        var queue = GetQueue(prefab);
        while (queue.Count > 0)
        {
            var obj = queue.Dequeue();
            // Pooled objects destroyed with their scene are skipped.
            if (obj != null)
            {
                obj.SetActive(true);
                return obj;
            }
        }
        return Create(prefab);
    }

    /// <summary>
    /// An object that did not come from the pool is destroyed.
    /// </summary>
    public void ReturnToPool(GameObject obj)
    {
        GameObject prefab;
        if (!prefabOfObject.TryGetValue(obj, out prefab))
        {
            Object.Destroy(obj);
            return;
        }
        obj.SetActive(false);
        GetQueue(prefab).Enqueue(obj);
    }
}
