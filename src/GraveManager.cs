/*
 * Hands out grave spawn positions at random without repeats. RefreshPoints copies the configured
 * points into a working list, and each GetSpawnPoint draws one and removes it. RefreshPoints must
 * run before the first draw.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GraveManager : MonoBehaviour
{

    public List<Transform> SpawnGravePoints;

    private List<Transform>    m_remainingPoint;

public void RefreshPoints()
{
        Transform[] orderedPoints = new Transform[SpawnGravePoints.Count];
        SpawnGravePoints.CopyTo(orderedPoints);

        m_remainingPoint = orderedPoints.ToList();
}

public void Advance(float dt)
{

}

public Vector3 GetSpawnPoint()
{

    int index = Mathf.Min((int)(Random.value*m_remainingPoint.Count), m_remainingPoint.Count - 1);
    Vector3 point = m_remainingPoint[index].position;
    m_remainingPoint.RemoveAt(index);
    return point;
}

}
