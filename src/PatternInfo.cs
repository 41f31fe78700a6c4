/*
 * Turns the EnemyInfo components under a pattern object into enemies. CreateFromInfo gives each
 * one a pooled spawner; DirectCreateFromInfo instantiates each enemy through the loader by ID.
 * Either way, each result takes the EnemyInfo's local position as its world position. The loader
 * is looked up by tag once and kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatternInfo : MonoBehaviour
{
	public int                      Difficulty;
	public int                      PerfecDashLimit = 2;

	private PoolManager				m_pooler;
	private ObjectPool				m_spawnerPool;
	
    private EnemiesLoader			m_loader;
	
	public List<EnemySpawner> CreateFromInfo()
	{
		if (m_loader == null)
		{
            m_loader = GameObject.FindWithTag("EnemiesLoader").GetComponent<EnemiesLoader>();
		}
		
		if (m_pooler == null)
		{
            PoolManager pooler = GameObject.FindWithTag("PoolManager").GetComponent<PoolManager>();
			m_spawnerPool = pooler.GetPool(m_loader.Spawner.gameObject);
		}
	
		List<EnemySpawner> result = new List<EnemySpawner>();
		// Without arguments, GetComponentsInChildren skips inactive children and includes this
		// object itself.
		var enemiesInfos = this.GetComponentsInChildren<EnemyInfo>();
		foreach (var enemyInfo in enemiesInfos)
		{
			var spawner = m_spawnerPool.ActivatePooledObject(Vector3.zero, Quaternion.identity).GetComponent<EnemySpawner>();
			spawner.Loader = m_loader;
			spawner.transform.position = enemyInfo.transform.localPosition;
			spawner.GetComponent<EnemySpawner>().EnemyInfo = enemyInfo;
			result.Add(spawner.GetComponent<EnemySpawner>());

		}
		return result;
	}
	
	public List<BaseEnemy> DirectCreateFromInfo()
	{
		if (m_loader == null)
		{
 		        		m_loader = GameObject.FindWithTag("EnemiesLoader").GetComponent<EnemiesLoader>();
		}
		
		List<BaseEnemy> result = new List<BaseEnemy>();
		var enemiesInfos = this.GetComponentsInChildren<EnemyInfo>();
		foreach (var enemyInfo in enemiesInfos)
		{
			// Unknown IDs are logged and skipped, so the list can be shorter than the number of
			// EnemyInfo components.
			GameObject enemyGo = m_loader.InstanciateByID(enemyInfo.EnemyID);
			if (enemyGo == null)
			{
				Debug.LogError("can't find enemy: " + enemyInfo.EnemyID);
				continue;
			}  
			enemyGo.transform.position = enemyInfo.transform.localPosition;
			enemyGo.GetComponent<BaseEnemy>().FixInWorld = enemyInfo.FixInWorld;

			result.Add(enemyGo.GetComponent<BaseEnemy>());

		}
		
		

		return result;
	}

}
