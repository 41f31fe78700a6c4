/*
 * Portal spawner for one enemy type. Awake gets a pool for the spawn effect. Initialise shows the
 * effect and plays the portal sound. SpawnEnemy closes the effect, instantiates the enemy by ID
 * through the loader, places it here, initialises it in the given pattern and then disables the
 * spawner. Timer counts down in Advance and is set back to 1 on spawn.
 */
using FMODUnity;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string PentacleAppearSound = "event:/FX/FX_SkeletonPortals";
    public GameObject           SpawnFX;
    public EnemyInfo            EnemyInfo;
    public float                Timer;
    public EnemiesLoader        Loader;

    private ObjectPool          SpawnFXPool;
	private Quaternion          fxRotation;
	private GameObject          currentFX;

    void Awake()
    {
        SpawnFXPool = GameObject.FindWithTag("PoolManager").GetComponent<PoolManager>().GetPool(SpawnFX);
        // Keeps the prefab's own rotation so that pooled effects show as authored.
        fxRotation = SpawnFX.transform.rotation;
    }


    public void Initialise()
    {
	  currentFX = SpawnFXPool.ActivatePooledObject(transform.position, fxRotation);
      RuntimeManager.PlayOneShot(PentacleAppearSound);
    }

    public void Advance(float dt)
    {
        Timer -= dt;
    }

    public BaseEnemy SpawnEnemy(RuntimePattern pattern)
    {
		if (currentFX != null) {
			// Triggers the Close animation on the effect shown by Initialise.
			currentFX.GetComponent<Animator>().SetTrigger("Close");
		}
		GameObject enemy = Loader.InstanciateByID(EnemyInfo.EnemyID);
        enemy.transform.position = transform.position;
		enemy.GetComponent<BaseEnemy>().Initialise(pattern);
			
			// Each activation spawns one enemy, after which the spawner switches itself off.
			gameObject.SetActive(false);
        Timer = 1;

        return enemy.GetComponent<BaseEnemy>();
    }
    
}
