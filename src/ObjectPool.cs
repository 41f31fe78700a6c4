using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one prefab, kept under this object and reused once they are inactive.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public GameObject Prefab;

    List<GameObject> m_objects = new List<GameObject>();

    /// <summary>
    /// Activates an inactive copy at the given place, or makes a new one when all are in use.
    /// </summary>
    public GameObject ActivatePooledObject(Vector3 position, Quaternion rotation)
    {
        foreach (GameObject pooled in m_objects)
        {
            if (pooled != null && !pooled.activeSelf)
            {
                pooled.transform.position = position;
                pooled.transform.rotation = rotation;
                pooled.SetActive(true);
                return pooled;
            }
        }
        GameObject created = Instantiate(Prefab, position, rotation);
        created.transform.SetParent(transform);
        m_objects.Add(created);
        return created;
    }
}
