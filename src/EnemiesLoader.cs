using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Container of known enemies, they can be spawned in a pattern using their ID
/// </summary>
public class EnemiesLoader : MonoBehaviour
{
    public EnemySpawner Spawner;
    public List<EnemyLoadInfo> Infos;

    /// <summary>
    /// Returns the first prefab with a matching ID, or null if none match.
    /// </summary>
    public GameObject InstanciateByID(int id)
    {
        foreach (EnemyLoadInfo info in Infos)
        {
            if (info.ID == id)
            {
                return GameObject.Instantiate(info.EnemyPrefab);
            }
        }
        return null;
    }
}
