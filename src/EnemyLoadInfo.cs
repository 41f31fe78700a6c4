using UnityEngine;

/// <summary>
/// An enemy prefab and the ID that patterns spawn it by.
/// </summary>
[System.Serializable]
public class EnemyLoadInfo
{
    public int ID;
    public GameObject EnemyPrefab;
}
