/*
 * Grave enemy with exposed spawn settings. Its per-frame update only defers to BaseEnemy.Advance.
 */
using UnityEngine;



public class EnemiesGrave : BaseEnemy
{
    [Header("Grave")]
    public int                 SpawnID;
    public Transform           SpawnPosition;
    public int                 SpawnFrequency = 5;

    private EnemiesLoader      m_loader;
    private Wave               m_wave;
    private float              m_spawnTimer;
    
    
    public override void Advance( float dt )
    {
        base.Advance( dt );
    }
}
