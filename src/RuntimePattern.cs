/*
 * Tracks one enemy pattern while it plays: the spawners still waiting to release enemies, the
 * enemies already live, and the pattern's own combo state. A pattern starts either from spawners,
 * whose enemies join the list as each timer runs out, or from enemies given directly, each
 * initialised with this pattern as owner. A Wave drives it every frame through AdvanceSpawners and
 * AdvanceEnemies. The Wave then asks it for remaining counts, time scaling, cinematic state and
 * reach-end checks. Walk sounds are only counted here, and the Wave reads and clears
 * m_countPerSound each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuntimePattern
{
    private List<EnemySpawner> m_spawners;
    private List<BaseEnemy> m_enemies;
    /// <summary>
    /// Starts at -1 and counts dashes only once a strike has happened; OnComboEnded adds 200 to it
    /// (see the trace above IsPerfectDashed).
    /// </summary>
    private int m_dashUsedToClear = -1;
    public int DaslimitBonus;
    private int m_strikCount = 0;
    private ObjectPool m_perfectPool;
	/// <summary>
	/// Walk-sound requests this frame, keyed by event name; Wave.Advance sums them across patterns
	/// and then clears this dictionary.
	/// </summary>
	public Dictionary<string, int> m_countPerSound = new Dictionary<string, int>();

    public RuntimePattern(List<EnemySpawner> createdFromInfo)
    {
        m_spawners = createdFromInfo;
        m_enemies = new List<BaseEnemy>();
    }

    /// <summary>
    /// Enemies already exist here, so each is bound to this pattern at once and no spawner list is
    /// needed.
    /// </summary>
    public RuntimePattern(List<BaseEnemy> createdFromInfo)
    {
        m_enemies = createdFromInfo;

        foreach (var baseEnemy in m_enemies)
        {
            baseEnemy.Initialise(this);
        }

        m_spawners = new List<EnemySpawner>();
    }


    public List<BaseEnemy> enemies
    {
        get { return m_enemies; }
    }

    public List<EnemySpawner> spawners
    {
        get { return m_spawners; }
    }

	/// <summary>
	/// Nothing is played here: the count is collected so Wave.Advance can play each sound once per
	/// frame with the total as a parameter.
	/// </summary>
	public void TryPlayWalkSound(string sound)
	{
		if (m_countPerSound.ContainsKey(sound))
		{
			m_countPerSound[sound]++;
		}
		else
		{
			m_countPerSound.Add(sound, 1);
		}
	}

	public void AdvanceSpawners(float dt)
    {
        // Runs backwards so RemoveAt does not shift entries not yet visited. A spawner fires once
        // its Timer drops below zero, then it is discarded, so the spawner count falls as the
        // enemy count rises.
        for (int i = m_spawners.Count - 1; i >= 0; i--)
        {
            m_spawners[i].Advance(dt);
            if (m_spawners[i].Timer < 0)
            {
                m_enemies.Add(m_spawners[i].SpawnEnemy(this));
                m_spawners.RemoveAt(i);
            }
        }
    }

    public void AdvanceEnemies(float localSpeed, float localdt)
    {
        for (int i = m_enemies.Count - 1; i >= 0; i--)
        {
            // Destroyed Unity objects compare equal to null, so entries for enemies destroyed
            // elsewhere are dropped here.
            if (m_enemies[i] == null)
            {
                m_enemies.RemoveAt(i);
            }
            else
            {
                // A negative speed leaves each enemy's speed as it is; Wave passes -1 in normal
                // mode and a fixed value in Endless and Pentacle.
                if (localSpeed >= 0)
                {
                    m_enemies[i].Speed = localSpeed;
                }
                m_enemies[i].Advance(localdt);
            }
        }
    }

    /// <summary>
    /// Counting a strike turns on dash counting in OnDash and OnComboEnded; every EnemySpectre in
    /// the pattern is also told.
    /// </summary>
    public void OnStricked()
    {
        m_strikCount++;
        foreach (BaseEnemy baseEnemy in enemies)
        {
            var e = baseEnemy as EnemySpectre;
            if (e != null)
            {
                e.OnFriendDied();
            }
        }
    }

    /// <summary>
    /// True when every non-skippable enemy other than e is dead; e itself is ignored, and an empty
    /// list gives true.
    /// </summary>
    public bool WasLastHittable(BaseEnemy e)
    {
        foreach (var baseEnemy in m_enemies)
        {
            if (baseEnemy.Skippable || baseEnemy == e)
            {
                continue;
            }
            if (!baseEnemy.IsDead())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Example: DaslimitBonus 2; after the first strike, two dashes take the count from -1 to 1,
    /// and 1 &lt; 2 is true; a third dash makes it 2, false. A combo end adds 200, giving false for
    /// any limit of 199 or less.
    /// </summary>
    public bool IsPerfectDashed()
    {
         return m_dashUsedToClear < DaslimitBonus;
    }

    /// <summary>
    /// Needs SetPerfectPool to have been called first; plays the UI_Perfect FMOD event and takes an
    /// effect from the pool at the given position.
    /// </summary>
    public void ShowPerfectCombo(Vector3 transformPosition)
    {
		FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Perfect");
		m_perfectPool.ActivatePooledObject(transformPosition, Quaternion.identity);
    }

    public void OnDash()
    {
        if (m_strikCount > 0)
        {
            m_dashUsedToClear++;
        }
    }

    public void OnComboEnded()
    {
        if (m_strikCount > 0)
        {
            m_dashUsedToClear += 200;
        }
    }

    public int GetRemainingEnemies()
    {
        return m_enemies.Count;
    }

    public int GetRemainingSpawners()
    {
        return m_spawners.Count;
    }

    /// <summary>
    /// Shifts every spawner by the offset before initialising it; used for pentacle patterns, while
    /// Initialise leaves positions unchanged.
    /// </summary>
    public void InitialiseSpawner(Vector3 pentacleSpawnOffset)
    {
        foreach (var enemySpawner in m_spawners)
        {
            enemySpawner.transform.position += pentacleSpawnOffset;
            enemySpawner.Initialise();
        }
    }

    /// <summary>
    /// True only if every enemy is Skippable, and also true for an empty list, so callers check the
    /// enemy count as well.
    /// </summary>
    public bool RemainsOnlyDanger()
    {
        bool res = true;
        for (int i = m_enemies.Count - 1; i >= 0; i--)
        {
            res &= m_enemies[i].Skippable;
        }
        return res;
    }

    public bool MustSkipFrame()
    {    
        foreach (var baseEnemy in m_enemies)
        {
            if (baseEnemy.MustSkipFrame)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Handles at most one enemy per call: the first found from the end of the list that has
    /// reached the end and is alive. Enemies with positive Strength go to the controller; others
    /// award their ScoreValue, die and leave the list.
    /// </summary>
    public void CheckSkeletonReachEnd(LevelWaveControler controler, Wave wave)
    {
        for (int i = m_enemies.Count - 1; i >= 0; i--)
        {
            if (m_enemies[i].ReachEnd() && !m_enemies[i].IsDead())
            {
                if (m_enemies[i].Strength > 0)
                {
                    controler.OnSkeletonReachedEnd(m_enemies[i]);
                    return;
                }
                else
                {
                    controler.InstantGiveSkull(m_enemies[i].ScoreValue, m_enemies[i].transform.position);
                    m_enemies[i].OnDeath(controler.Ninja);
                    m_enemies.RemoveAt(i);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Two passes. The first force-hits each live enemy whose viewport y is below viewportLimit
    /// (with 1, anything below the top of the screen). If anything was hit, the second pass
    /// force-hits every enemy still alive. Skippable enemies also give their ScoreValue through
    /// InstantGiveSkull before the hit.
    /// </summary>
    public void KillSekeletonOnLength(float viewportLimit, LevelWaveControler controler)
    {
        bool hasHit = false;
        for (int i = m_enemies.Count - 1; i >= 0; i--)
        {
            if (m_enemies[i] == null)
            {
                continue;
            }
            if (Camera.main.WorldToViewportPoint(m_enemies[i].transform.position).y < viewportLimit
                && !m_enemies[i].IsDead())
            {
                hasHit = true;
                if (m_enemies[i].Skippable)
                {
                    controler.InstantGiveSkull(m_enemies[i].ScoreValue, m_enemies[i].transform.position);
                }
                m_enemies[i].ForceHit(null, int.MaxValue);
            }
        }

        if (hasHit)
        {
            for (int i = m_enemies.Count - 1; i >= 0; i--)
            {
                if (!m_enemies[i].IsDead())
                {
                    hasHit = true;
                    if (m_enemies[i].Skippable)
                    {
                        controler.InstantGiveSkull(m_enemies[i].ScoreValue, m_enemies[i].transform.position);
                    }
                    m_enemies[i].ForceHit(null, int.MaxValue);
                }
            }
        }
    }

    /// <summary>
    /// Smallest modifier among the enemies, never above 1; e.g. 0.5 and 0.8 give 0.5, and an empty
    /// pattern gives 1.
    /// </summary>
    public float GetDtModifier()
    {
        float res = 1f;
        for (int i = m_enemies.Count - 1; i >= 0; i--)
        {
            res = Mathf.Min(res, m_enemies[i].GetDtModifier());
        }
        return res;
    }

    /// <summary>
    /// True as soon as any one enemy reports cinematic mode.
    /// </summary>
    public bool GetCinematicMode()
    {
        bool res = false;
        for (int i = m_enemies.Count - 1; i >= 0; i--)
        {
            res |= m_enemies[i].GetCinematicMode();
        }
        return res;
    }

    public void OnSpawn()
    {
        foreach (var enemy in m_enemies)
        {
            enemy.OnSpawn();
        }
    }

    /// <summary>
    /// Dead enemies are left alone; only living ones get animator speed 0.
    /// </summary>
    public void FreezeAnimators()
    {
        foreach (var enemy in m_enemies)
        {
            if (!enemy.IsDead())
            {
                enemy.SetAnimatorSpeed(0f);
            }
        }
    }

    public void MakeSkeletonInvulnerable()
    {
         foreach (var enemy in m_enemies)
        {
            if (!enemy.IsDead())
            {
                enemy.SetInvulnerable(int.MaxValue);
            }
        }
    }

    public void Initialise()
    {
        foreach (var spawner in spawners)
        {
            spawner.Initialise();
        }
    }

    public void SetPerfectPool(ObjectPool perfetPool)
    {
        m_perfectPool = perfetPool;
    }
}
