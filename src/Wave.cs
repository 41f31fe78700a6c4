/*
 * Holds every runtime pattern of one wave and steps them each frame by level type. Advance first
 * feeds music progression from the previous frame's counts, resets the counters and advances
 * spawners. It then runs the Endless, Pentacle or normal step, which advances enemies, re-sums
 * remaining enemies and spawners, and may trigger kills and reach-end checks. Pentacle waves keep
 * a queue of Pattern templates and build the next runtime pattern only when the current one is
 * empty, resetting the timer. Last, walk-sound counts from all patterns are merged and each sound
 * event plays once with its total.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wave
{
	List<Pattern> 	m_pattern;
	public List<RuntimePattern> AllPatterns;
	public LevelType LevelType;

	/// <summary>
	/// Counts down in Endless and Pentacle; set back to m_endlessTimerRef whenever a new pentacle
	/// pattern is built.
	/// </summary>
	public float EndlessTimer = 0;
	private int m_remainingEnemies = 0;
	private int m_remainingSpawners = 0;
	[HideInInspector]
	public float ProgressionStep = 1f;
	[HideInInspector]
	public int MaxEnemiesCount = 0;
	[HideInInspector]
	public AudioGlobalControler MusicControler;
	[HideInInspector]
	public float ProgressionPreviousStep = 0;
	/// <summary>
	/// Starting value of GetDTModifier, so with 1 the result never exceeds 1.
	/// </summary>
	private float m_localDT = 1f;
	/// <summary>
	/// Kept so pentacle patterns built later, in AdvancePentacle, also get the perfect-combo pool.
	/// </summary>
	private ObjectPool m_pool = null;
	private float m_endlessTimerRef;
	private Vector3 m_pentacleSpawnOffset;

    public Wave()
    {
        AllPatterns = new List<RuntimePattern>();
    }


	/// <summary>
	/// Uses the counts from the latest Advance; before the first Advance both are 0, so a new wave
	/// reads as finished.
	/// </summary>
	public bool IsFinished
	{
		get { return m_remainingEnemies == 0 && m_remainingSpawners == 0; }
	}

	/// <summary>
	/// Queues a template for AdvancePentacle; each call overwrites the one shared spawn offset.
	/// </summary>
	public void AddPentaclePattern(Pattern pattern, Vector3 spawnoffset)
	{
		m_pentacleSpawnOffset = spawnoffset;
		if (m_pattern == null)
		{
			m_pattern = new List<Pattern>();
		}
		m_pattern.Add(pattern);
	}

	/// <summary>
	/// The timer is also kept as the reference for pentacle resets and RemainingTimeRatio.
	/// </summary>
	public void SetLevelType(LevelType type, float timer)
	{
		LevelType = type;
		m_endlessTimerRef = timer;
		EndlessTimer = timer;
	}

	public void Advance(float dt, LevelWaveControler controler)
	{
		if (MusicControler != null)
		{	
			// Example: MaxEnemiesCount 10 and 4 left gives t = 0.6, 60% of the way from the
			// previous step to this one. The counts are from the previous frame, since they are
			// reset just below.
			int remMax = Mathf.Max(m_remainingEnemies, m_remainingSpawners);
			MusicControler.SetProgression(Mathf.Lerp(ProgressionPreviousStep, ProgressionStep, 1f - ((float)remMax / MaxEnemiesCount)));
		}

		// Cleared so that the level-type step can add each pattern's current totals back.
		m_remainingEnemies = 0;
		m_remainingSpawners = 0;

		AdvanceSpawner(dt);

        // Endless and Pentacle run their own step; every other type runs the normal step.
        if (LevelType == LevelType.Endless)
        {
			AdvanceEndless(dt, controler);
        }
        else if (LevelType == LevelType.Pentacle)
        {
			AdvancePentacle(dt, controler);
        }
		else
		{
			AdvanceNormal(dt, controler);
		}

		// Example: two patterns asking for the same sound 3 and 2 times give one instance with
		// skeletonNumber 5. Each pattern's counts are cleared so the next frame starts from zero.
		Dictionary<string, int> allSounds = new Dictionary<string, int>();
		foreach (var runtimePattern in AllPatterns)
		{
			foreach (var sound in runtimePattern.m_countPerSound)
			{
				if (allSounds.ContainsKey(sound.Key))
				{
					allSounds[sound.Key] += sound.Value;
				}
				else
				{
					allSounds.Add(sound.Key, sound.Value);
				}
			}
			runtimePattern.m_countPerSound.Clear();
		}

		foreach (var sound in allSounds)
		{
		    var instance = FMODUnity.RuntimeManager.CreateInstance(sound.Key);
            instance.start();
			instance.setParameterValue("skeletonNumber", sound.Value);
			// Releasing right after start lets FMOD free the instance once it has finished
			// playing.
			instance.release();
		}
	}

	public void AdvanceSpawner(float dt)
	{
		foreach (var pattern in AllPatterns)
		{
			pattern.AdvanceSpawners (dt);
		}
	}

	void AdvancePentacle(float dt, LevelWaveControler controler)
	{
		// Fires once, on the frame the timer crosses zero; the timer does not run in cinematic mode.
		if (EndlessTimer > 0 && (EndlessTimer - dt) <= 0 && !GetCurrentCinematicMode())
		{
			controler.OnPentacleFailed();
		}

		if (!GetCurrentCinematicMode())
		{
			EndlessTimer -= dt;
		}
		// Enemies get speed 0 while the timer runs and 75 once it has run out.
		float speed = (EndlessTimer > 0 ? 0 : 75);

        foreach (var pattern in AllPatterns)
        {
			pattern.AdvanceEnemies(speed, dt);

            m_remainingEnemies += pattern.GetRemainingEnemies();
            m_remainingSpawners += pattern.GetRemainingSpawners();
        }

        // When only skippable enemies are left, those below the top of the view are killed, and
        // then the rest.
        if (RemainsOnlyDanger() && m_remainingEnemies > 0)
        {
			KillSekeletonOnLength(1f, controler);
        }

        CheckSkeletonReachEnd(controler);

        // The current pentacle pattern is done, so the next queued template is built, offset and
        // timed. m_remainingSpawners is set to 1 so IsFinished stays false until the next frame's
        // counts.
        if (m_remainingEnemies == 0 && m_remainingSpawners == 0)
        {
            AllPatterns.Clear();
            if (m_pattern != null && m_pattern.Count > 0)
            {
                AllPatterns.Add(m_pattern[0].CreateFromInfo());
                AllPatterns[0].SetPerfectPool(m_pool);
                EndlessTimer = m_endlessTimerRef;
				AllPatterns[0].InitialiseSpawner(m_pentacleSpawnOffset);
				m_remainingSpawners = 1;
                m_pattern.RemoveAt(0);
            }
        }
	}


    void AdvanceEndless(float dt, LevelWaveControler controler)
    {
		EndlessTimer -= dt;
		// Enemies get speed 0 while the timer is positive and 50 after it.
		float speed = (EndlessTimer > 0 ? 0 : 50);
        // Backwards so RemoveAt is safe; a pattern with no enemies and no spawners is dropped, and
        // its zero counts are still added.
        for (int i = AllPatterns.Count - 1; i >= 0; i--)
        {
            var runtimePattern = AllPatterns[i];
			runtimePattern.AdvanceEnemies(speed, dt);
            int enemies = runtimePattern.GetRemainingEnemies();
            int spawners = runtimePattern.GetRemainingSpawners();
            if(enemies == 0 && spawners == 0)
            {
                AllPatterns.RemoveAt(i);
            }
            m_remainingEnemies += enemies;
            m_remainingSpawners += spawners;
        }

        if (RemainsOnlyDanger() && m_remainingEnemies > 0)
        {
			KillSekeletonOnLength(1f, controler);
        }
        CheckSkeletonReachEnd(controler);
    }

    void AdvanceNormal(float dt, LevelWaveControler controler)
    {
        for (int i = AllPatterns.Count - 1; i >= 0; i--)
        {
            var runtimePattern = AllPatterns[i];
			// -1 leaves each enemy's own speed unchanged.
			runtimePattern.AdvanceEnemies(-1f, dt);
            int enemies = runtimePattern.GetRemainingEnemies();
            int spawners = runtimePattern.GetRemainingSpawners();
            if (enemies == 0 && spawners == 0)
            {
                AllPatterns.RemoveAt(i);
            }
            m_remainingEnemies += enemies;
            m_remainingSpawners += spawners;
        }

        // Of the other level types, only Classic auto-kills when just skippable enemies remain.
        if (LevelType == LevelType.Classic && RemainsOnlyDanger() && m_remainingEnemies > 0)
        {
			KillSekeletonOnLength(1f, controler);
        }

        CheckSkeletonReachEnd(controler);
    }


    /// <summary>
    /// True when every pattern holds only skippable enemies, and true when there are no patterns.
    /// </summary>
    private bool RemainsOnlyDanger()
    {
        bool res = true;
        foreach (var runtimePattern in AllPatterns)
        {
            res &= runtimePattern.RemainsOnlyDanger();
        }
        return res;
    }

    public bool MustSkipFrame()
    {
        foreach (var runtimePattern in AllPatterns)
        {
            if (runtimePattern.MustSkipFrame())
            {
                return true;
            }
        }
        return false;
    }

    public void SetPerfectComboPool(ObjectPool perfetPool)
    {
        m_pool = perfetPool;

        foreach (var runtimePattern in AllPatterns)
        {
            runtimePattern.SetPerfectPool(perfetPool);
        }
    }

    public void CheckSkeletonReachEnd(LevelWaveControler controler)
    {
        // Once the controller is already in S_REACH_END, no more enemies are reported.
        if (controler.State == LevelState.S_REACH_END)
        {
            return;
        }

        foreach (var runtimePattern in AllPatterns)
        {
            runtimePattern.CheckSkeletonReachEnd(controler, this);
        }
    }

    public void KillSekeletonOnLength(float viewportLimit, LevelWaveControler controler)
    {
        foreach (var runtimePattern in AllPatterns)
        {
            runtimePattern.KillSekeletonOnLength(viewportLimit, controler);
        }
    }

    public float RemainingTimeRatio()
    {
        // Example: a reference of 30 with 12 left gives 0.4.
        return EndlessTimer / m_endlessTimerRef;
    }

    public float GetDTModifier()
    {
        // Minimum across all patterns, starting from m_localDT.
        float res = m_localDT;
        foreach (var runtimePattern in AllPatterns)
        {
            res = Mathf.Min(res, runtimePattern.GetDtModifier());
        }
        return res;
    }

    public void FreezeAllAnimators()
    {
        foreach (var runtimePattern in AllPatterns)
        {
            runtimePattern.FreezeAnimators();
        }
    }

    public void MakeSkeletonInvulnerable()
    {
        foreach (var runtimePattern in AllPatterns)
        {
            runtimePattern.MakeSkeletonInvulnerable();
        }
    }

    public bool GetCurrentCinematicMode()
    {
        bool res = false;
        foreach (var runtimePattern in AllPatterns)
        {
            res |= runtimePattern.GetCinematicMode();
        }
        return res;
    }

    public void OnNinjaDash()
    {
        foreach (var runtimePattern in AllPatterns)
        {
            runtimePattern.OnDash();
        }
    }

    public void OnComboEnded()
    {
        foreach (var runtimePattern in AllPatterns)
        {
            runtimePattern.OnComboEnded();
        }
    }
}
