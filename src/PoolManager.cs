using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the object tagged PoolManager and keeps one ObjectPool per prefab, each on a child
/// object made on first request.
/// </summary>
public class PoolManager : MonoBehaviour
{
    Dictionary<GameObject, ObjectPool> m_pools = new Dictionary<GameObject, ObjectPool>();

    public ObjectPool GetPool(GameObject prefab)
    {
        ObjectPool pool;
        if (!m_pools.TryGetValue(prefab, out pool))
        {
            GameObject poolObject = new GameObject(prefab.name + " Pool");
            poolObject.transform.SetParent(transform);
            pool = poolObject.AddComponent<ObjectPool>();
            pool.Prefab = prefab;
            m_pools.Add(prefab, pool);
        }
        return pool;
    }
}
