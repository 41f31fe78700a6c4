/*
 * Runs one level. Awake spawns the ninja, and Start picks an intro based on LevelType; the intro
 * ends in SetRunning. After that, Update uses State to decide what advances each frame. Story,
 * tuto and pentacle levels play WaveInformations in order, tracked by m_currentWaveID. Endless
 * levels build a one-pattern wave each time, and its duration shrinks while its difficulty rises.
 * An enemy passing the bottom, or a failed pentacle, switches State to a strike mode that costs
 * life through LoseLife. Running out of life, losing the boss or using up the waves leads to
 * LoadNextLevel, which opens the additive scoring scene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;


using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelWaveControler : MonoBehaviour
{
	public LevelType                        LevelType;
	
	public EnemyMage						Mage;
	
	[Header("score")]
	public int                              ScoreTreshold = 100;
	
	[Header("Scene References")]
	public Transform						NinjaSpawn;
	public Transform						WaveSpawnCenter;	
	
	[Header("Endless")]
	public int								LevelPatternUpgrade = 10;
	public int								EndlessDecreaseTimerByPatternCount = 3;
	public float							EndlessMaxDuration = 5.0f;
	public float							EndlessMinDuration = 2.0f;
	public float							DecreaseTimerStep = 0.1f;
	
	[Header("Story")]
	public List<WaveInformation>			WaveInformations;

	[Header ("BossArea")]
	public BaseBoss							Boss;
	
	[HideInInspector]
	public LevelState						State;
	[HideInInspector]
	public WaveManager						WaveControler;

	[Header ("UIs")]
	public PresentMob 						MobPresentateur;
	public PresentMob 						MobPresentateurLate;

	[HideInInspector] public AudioGlobalControler	MusicControler;
	
	[HideInInspector]
	public Ninja                            Ninja;

	/// <summary>
	/// Time multiplier for running play. UpdateRunning sets it after the wave has already advanced,
	/// so each value takes effect on the following frame. It becomes 0 while a freeze is pending;
	/// otherwise it is the wave's modifier capped by m_maxDT, or 1 on boss levels.
	/// </summary>
	protected float							m_localDT = 1.0f;
	protected float							m_maxDT = 1.0f;

	private BaseEnemy                       m_bottomEnemy;
	private WaveType						m_previousWaveType;

	/// <summary>
	/// Counts waves created so far. During the n-th wave it equals n, which is why IsOnShuriKenTime
	/// reads index m_currentWaveID - 1.
	/// </summary>
	protected int							m_currentWaveID = 0;
	protected Wave							m_currentWave;
	/// <summary>
	/// Real-time timestamp that ends the current freeze. It uses realtimeSinceStartup, so a slow
	/// motion does not stretch it.
	/// </summary>
	protected float							m_freezeTo = 0;

	protected LevelUIRoot					m_UIRoot;
	
	/// <summary>
	/// Counts patterns picked for endless waves. It grows when a pattern is chosen, not when it is
	/// cleared.
	/// </summary>
	private int								m_endlessPatternDestroyed = 0;
	private float							m_endlessWaveDuration = 0.0f;
	private int								m_endlessDifficulty = 0;
	
	/// <summary>
	/// Set by OnContinue and passed to the scoring screen on the next level end.
	/// </summary>
	private bool							m_alreadyrevived = false;

	private PoolManager						m_poolManager;
	private GameObject						m_perfectComboPrefab;
	private GameObject						m_reachEndFX;

	public virtual void Awake()
	{
		SceneManager.LoadScene("LevelComponent", LoadSceneMode.Additive);

		// Parented to NinjaSpawn and placed 150 units below it; Start then dashes the ninja to 50
		// units below the spawn.
		var ninjaGo = Instantiate(Resources.Load("Ninja/Ninja"), NinjaSpawn, true) as GameObject;
		ninjaGo.transform.localPosition = Vector3.zero + new Vector3(0.0f, -150.0f, 0.0f);
		Ninja = ninjaGo.GetComponent<Ninja>();
		
		// These hooks forward dash and combo events to whichever wave is current.
		Ninja.Controler = this;
		Ninja.OnDash = OnNinjaDash;
		Ninja.OnComboEnded = OnComboEnded;

		m_perfectComboPrefab = Resources.Load<GameObject>("FX/PerfectCombo_20"); 

		m_reachEndFX = Resources.Load<GameObject>("FX/HitBottom01_10"); 

		// Stays null when no object carries the tag; each new wave gets this value as it is.
		GameObject musicSource = GameObject.FindGameObjectWithTag("MusicControler");
		if (musicSource != null)
		{
			MusicControler = musicSource.GetComponent<AudioGlobalControler>();

		}
	}

	void Start()
	{
		Ninja.Initialise();
		Camera.main.GetComponent<CameraTools>().RegisterToCamera(Ninja);

		m_UIRoot = GameObject.FindGameObjectWithTag("LevelUIRoot").GetComponent<LevelUIRoot>();
    	m_UIRoot.PresentNinja(Ninja);
		m_UIRoot.WaveControler = this;

		WaveControler = GameObject.FindWithTag("WaveControler").GetComponent<WaveManager>();

		// Debug levels skip PREPARE. Update also bypasses the state switch for them.
		if (LevelType == LevelType.Debug)
		{
			State = LevelState.RUNNING;
		}
		else
		{
			State = LevelState.PREPARE;
		}

  		// Tuto levels initialise Boss as well, so both Boss and Tuto scenes need Boss assigned.
  		if (LevelType == LevelType.Boss ||
			LevelType == LevelType.Tuto)
        {
			  Boss.Initialise(this);
		}

		m_poolManager = GameObject.FindWithTag("PoolManager").GetComponent<PoolManager>();
        m_poolManager.GetPool(m_perfectComboPrefab);

		StartCoroutine(IntroAnimation());

        Ninja.ForceDash(NinjaSpawn.transform.position - new Vector3(0.0f, 50.0f, 0.0f));
	}


	/// <summary>
	/// Every branch ends in SetRunning. Debug and Tuto levels fall into the last branch and play
	/// the story intro.
	/// </summary>
	protected virtual IEnumerator IntroAnimation()
	{
		m_UIRoot.Prepare(LevelType, Ninja.HasShield);

		if (LevelType == LevelType.Pentacle ||
			LevelType == LevelType.Endless)
		{
			if (Mage != null)
				Mage.OnStartInvoke();
			yield return new WaitForSeconds(3.0f);
			SetRunning();
		}
		else if (LevelType == LevelType.Boss)
		{
			yield return Boss.PlayIntro();
			SetRunning();
		}
		else
		{
			yield return m_UIRoot.PlayStoryIntro(WaveInformations.Count);
			SetRunning();
		}
	}

	public void OnNinjaDash()
	{
		if (m_currentWave != null)
			m_currentWave.OnNinjaDash();
	}

	public void OnComboEnded()
	{
		if (m_currentWave != null)
			m_currentWave.OnComboEnded();
	}

	/// <summary>
	/// Story, Endless, Pentacle and Tuto levels start a wave. StartCoroutine runs PrecreateWave up
	/// to its first yield before CreateWave executes, so the ninja's mode is already set. Neither
	/// call advances m_currentWaveID before reading, so both see the same WaveInformation. Debug
	/// levels create no wave here.
	/// </summary>
	public void SetRunning()
	{
		State = LevelState.RUNNING;

        if (LevelType == LevelType.Story ||
            LevelType == LevelType.Endless	||
			LevelType == LevelType.Pentacle ||
  			LevelType == LevelType.Tuto)
        {
            StartCoroutine(PrecreateWave());
			CreateWave();
		}
		
		if (LevelType == LevelType.Boss)
		{
			Boss.StartGame();
		}

	}
	
	private void Update()
	{
		// While paused, only the ninja's pause logic runs, and the wave's animators are held
		// still.
		if (m_UIRoot.OptionRoot.IsPaused())
		{
			Ninja.AdvancePause();

   			if (m_currentWave != null)
				m_currentWave.FreezeAllAnimators();

			return;
		}

		if (LevelType == LevelType.Debug)
		{
			UpdateRunning(m_localDT * Time.deltaTime);
			return;
		}

		// Stays 1 unless the ninja's global slow motion is active.
		float ninjaDT = 1.0f;
		if (Ninja.GlobalSlowMotion)
			ninjaDT = Ninja.GetDT();
		switch (State)
		{
			case LevelState.PREPARE:
				AdvancePrepare(ninjaDT);
				break;
			case LevelState.RUNNING:
				UpdateRunning(m_localDT * Time.deltaTime * ninjaDT);
				break;
			// Bottom strikes run at half real speed and ignore both m_localDT and slow motion.
			case LevelState.S_REACH_END:
				UpdateBottomStrike(0.5f * Time.deltaTime);
				break;
			case LevelState.PENTACLE_FAILED:
				UpdatePatternFailledtrike(Time.deltaTime);
				break;
			// Between waves and during the ending, only the ninja moves.
			case LevelState.WaveChange:
				Ninja.Advance(m_localDT * Time.deltaTime * ninjaDT);
				break;
			case LevelState.ENDING:
                Ninja.Advance(m_localDT * Time.deltaTime * ninjaDT);
                break;
		}
		
	}

	protected virtual void AdvancePrepare(float ninjaDT)
	{
		Ninja.AdvanceVisualOnly(m_localDT * Time.deltaTime * ninjaDT);
	}

	void TryPresentMobs()
	{
		Present(MobPresentateur);
	}

	void TryPresentMobsLate()
	{
		Present(MobPresentateurLate);
	}

	/// <summary>
	/// Sums the remaining enemies over all patterns and shows the presenter only if at least one is
	/// left. m_currentWave must be non-null; UpdateRunning only calls this after its null check.
	/// </summary>
	void Present(PresentMob presentateur)
	{
		if (presentateur == null || !presentateur.NeedShowIllu)
			return;
		int remaining = 0;
		foreach(var pattern in m_currentWave.AllPatterns)
		{
			remaining += pattern.GetRemainingEnemies();
		}

		if (remaining > 0 && presentateur.NeedShowIllu)
		{
			presentateur.Present();
		}
	}

	protected virtual void UpdateRunning(float dt)
	{
		// While a presenter is on screen, dt becomes 0, so the wave, boss, mage and ninja all
		// stand still while the checks below keep running.
		if (MobPresentateur != null && MobPresentateur.IsActive())
			dt = 0.0f;
        if (MobPresentateurLate != null && MobPresentateurLate.IsActive())
                	dt = 0.0f;

		// Once life reaches zero the level ends as a defeat; the rest of this frame does not run.
		if (m_UIRoot.GetLifePoint() <= 0)
		{
			State = LevelState.ENDING;
			StartCoroutine(LoadNextLevel(false));
			return;
		}

		bool cinematicMode = false;
		if (LevelType != LevelType.Debug && m_currentWave != null)
		{
			cinematicMode = m_currentWave.GetCurrentCinematicMode();
		}
		
		if (LevelType != LevelType.Debug && 
			LevelType != LevelType.Boss)
		{
			// A finished wave is cleared below. The next frame asks for the next wave information
			// (an endless level builds its own when the wave is created), and on the last story
			// wave that call also starts the ending.
			if (m_currentWave == null)
			{
				State = LevelState.WaveChange;
				// Setting WaveChange stops Update from calling this method again until CreateWave
				// sets RUNNING. Endless skips the call so its counters only move when the wave is
				// actually built.
				if (LevelType == LevelType.Endless || GetNextWaveInformations() != null)
				{
					m_UIRoot.StartNextWave(m_currentWaveID);
				}
				return;
			}
			// After the last story wave is created, m_currentWaveID equals the count, so that wave
			// uses the late presenter.
			if (m_currentWaveID == WaveInformations.Count)
				TryPresentMobsLate();
			else
				TryPresentMobs();

			// Each call pushes the freeze at least 50 ms past now.
			if (m_currentWave.MustSkipFrame())
				FreezeFor(0.05f);

			float dtModifier = m_currentWave.GetDTModifier();
			// Example: with a modifier of 1.5 and m_maxDT of 1, the result is 1; while m_freezeTo
			// is still ahead, it is 0.
			m_localDT = m_freezeTo - Time.realtimeSinceStartup > 0.0f ? 0.0f : Mathf.Min(dtModifier, m_maxDT);

			m_currentWave.Advance(dt, this);

		}
		if (LevelType == LevelType.Boss)
		{
			// A destroyed boss compares equal to null in Unity, and that ends the level as a
			// victory.
			if (Boss == null)
			{
				m_UIRoot.gameObject.SetActive(false);
				State = LevelState.ENDING;
				StartCoroutine(LoadNextLevel(true));
				return;
			}
			m_localDT = m_freezeTo - Time.realtimeSinceStartup > 0.0f ? 0 : 1.0f;

			Boss.Advance(dt);
			m_UIRoot.AdvanceBossState(Boss);
		}
		if (LevelType == LevelType.Endless ||
			LevelType == LevelType.Pentacle)
		{
			if (Mage != null)
			{
				Mage.Advance(dt);
				// m_currentWave is non-null here, because a null wave already returned above for
				// these level types.
				Mage.SetFillRatio(m_currentWave.RemainingTimeRatio());
			}

		}
		m_UIRoot.SetCinematicMode(cinematicMode);
		// Clearing the wave after it advanced makes the next frame take the wave-change branch.
		if (m_currentWave != null && m_currentWave.IsFinished)
		{
			m_currentWave = null;
		}
		
		Ninja.Advance(dt);
	}

	private void UpdateBottomStrike(float dt)
	{
		m_bottomEnemy.Advance(dt);
		if (m_bottomEnemy == null ||
			m_bottomEnemy.IsDead())
		{
			State = LevelState.RUNNING;
			m_UIRoot.FocusLine(false, 0.0f, 0.0f);
			return;
		}

		// Passing 10% below the viewport bottom costs the enemy's Strength in life. Skeletons are
		// then cleared with a length of 0.75, against 1.0 after a failed pentacle.
		if (m_bottomEnemy.ViewportPosition().y < -0.1f)
		{
			State = LevelState.RUNNING;
			LoseLife(m_bottomEnemy.Strength);

			StartCoroutine(PlayBottomFX(m_bottomEnemy.transform.position));
			
			if (m_currentWave != null)
				m_currentWave.KillSekeletonOnLength(0.75f, this);
			if (Boss != null)
				Boss.KillSekeletonOnLength();
		}
	}

	/// <summary>
	/// Advances the wave at real speed. The first living enemy found below the viewport costs life
	/// and ends the strike. Any living enemy keeps the state; if none is alive, play resumes.
	/// </summary>
	private void UpdatePatternFailledtrike(float dt)
	{
		m_currentWave.Advance(dt, this);
		bool changeState = true;

		foreach(var pattern in m_currentWave.AllPatterns)
		{
			foreach(var enemy in pattern.enemies)
			{
				if (enemy.IsDead())
					continue;
				changeState = false;
				if (enemy.ViewportPosition().y < -0.1f)
				{
					State = LevelState.RUNNING;
					LoseLife(enemy.Strength);
					StartCoroutine(PlayBottomFX(enemy.transform.position, 30.0f));

					if (m_currentWave != null)
						m_currentWave.KillSekeletonOnLength(1.0f, this);
					if (Boss != null)
						Boss.KillSekeletonOnLength();
					return;
				}
			}
		}

		if (changeState)
		{
			State = LevelState.RUNNING;
			m_UIRoot.FocusLine(false, 0.0f, 30.0f);
		}
	}

	IEnumerator PlayBottomFX(Vector3 fxPosition, float scale = 0.0f)
	{
   		// The effect's height is moved to the camera's bottom edge, and the focus line closes 0.3
   		// s later.
   		fxPosition.y = Camera.main.ViewportToWorldPoint(Vector3.zero).y;
        Instantiate(m_reachEndFX, fxPosition, Quaternion.identity);
 		yield return new WaitForSeconds(0.3f);
 		m_UIRoot.FocusLine(false, 0.0f, scale);
 	}

	/// <summary>
	/// Update handles the rest through UpdateBottomStrike until this enemy dies or passes the
	/// bottom.
	/// </summary>
	public void OnSkeletonReachedEnd(BaseEnemy enemy)
	{
		m_bottomEnemy = enemy;
		State = LevelState.S_REACH_END;
		m_UIRoot.FocusLine(true, enemy.transform.position.x, 0.0f);

		if (m_currentWave != null)
			m_currentWave.FreezeAllAnimators();

	}

	/// <summary>
	/// Enemies become invulnerable, and Update switches to UpdatePatternFailledtrike.
	/// </summary>
	public void OnPentacleFailed()
	{
		State = LevelState.PENTACLE_FAILED;
		if (m_currentWave != null)
			m_currentWave.MakeSkeletonInvulnerable();

		m_UIRoot.FocusLine(true, 0.0f, 30.0f);
	}

	public IEnumerator PrecreateWave()
	{
		// Only story levels react here. Kunai time moves the ninja back to its spawn and waits 1.5
		// s; a normal wave that follows a kunai wave updates achievement 10.
		if (LevelType == LevelType.Story)
		{
			WaveInformation waveInformation = GetNextWaveInformations();
			switch(waveInformation.WaveType)
			{
				case WaveType.KunaiTime:
				    Ninja.transform.position = NinjaSpawn.position;
				    m_UIRoot.PlayKunaiTime();
					Ninja.SetMode(WaveType.KunaiTime);
                    yield return new WaitForSeconds(1.5f);
 					break;
 				case WaveType.Normal:
					if (m_previousWaveType == WaveType.KunaiTime)
					{
 						AchievementManager.UpdateStaticAchievement( 10, 1);
					}
					Ninja.SetMode(WaveType.Normal);
					yield return new WaitForEndOfFrame();
					break;
			}
			m_previousWaveType = waveInformation.WaveType;
		}
	}

	public void CreateWave()
	{
		// Endless information also sets m_endlessWaveDuration just before CreateWave passes it on,
		// so every wave receives its own duration.
		WaveInformation waveInformation = GetNextWaveInformations();
		if (waveInformation == null)
		{
			Debug.LogError("No wave information");
			return;
		}
 		m_currentWave = WaveControler.CreateWave(waveInformation, WaveSpawnCenter, LevelType, m_endlessWaveDuration);

		var pool = m_poolManager.GetPool(m_perfectComboPrefab);
		m_currentWave.SetPerfectComboPool(pool);

		m_currentWave.MusicControler = MusicControler;
		// Example: with 4 waves, creating the second gives a previous step of 0.25 and a step of
		// 0.5.
		m_currentWave.ProgressionPreviousStep = (float)m_currentWaveID / WaveInformations.Count;
		m_currentWaveID++;
		m_currentWave.ProgressionStep = (float)m_currentWaveID / WaveInformations.Count;
		State = LevelState.RUNNING;
	}

	public bool IsOnShuriKenTime()
	{
		if (m_currentWave != null && LevelType != LevelType.Endless)
			return (WaveInformations[m_currentWaveID - 1].WaveType == WaveType.KunaiTime);
		return (false);
	}

	private WaveInformation GetNextWaveInformations()
	{
		if (LevelType == LevelType.Debug)
			return null;
		else if (LevelType == LevelType.Endless)
			return GetEndlessInformation();
		else if (LevelType == LevelType.Story)
			return GetStoryInformation();
		else if (LevelType == LevelType.Pentacle)
			return GetStoryInformation();
		else
			return GetStoryInformation();
	}

	private WaveInformation GetEndlessInformation()
	{
		WaveInformation res = new WaveInformation();

		res.PatternNames = new List<string>();

		// Integer division lowers the duration in whole steps. For example, with 5 s max, 0.1 s
		// step and 3 patterns per step, 7 picked patterns give 5 - 0.1 * 2 = 4.8 s. The clamp
		// keeps the result between the min and max durations.
		m_endlessWaveDuration = Mathf.Clamp(EndlessMaxDuration - DecreaseTimerStep * (m_endlessPatternDestroyed / EndlessDecreaseTimerByPatternCount), EndlessMinDuration, EndlessMaxDuration);

		// Example: with 10 patterns per upgrade, 25 picked patterns give difficulty 2.
		int currentDifficulty = m_endlessPatternDestroyed / LevelPatternUpgrade;
		Debug.Log(currentDifficulty);
		var patterns = WaveControler.Patterns.Where(p => p.Infos.Difficulty == currentDifficulty).ToList();
		if (patterns.Count == 0)
		{
			// When no pattern exists at the new difficulty, it falls back one level and moves the
			// counter back by LevelPatternUpgrade. For example, 30 becomes 20 (21 after this
			// pick), so the next waves also stay at the lower difficulty.
			patterns = WaveControler.Patterns.Where(p => p.Infos.Difficulty == currentDifficulty -1).ToList();
			m_endlessPatternDestroyed -= LevelPatternUpgrade;
		}
		
		// Random.value can reach 1.0, so the index is kept on the last entry.
		Pattern pattern = patterns[Mathf.Min((int)(UnityEngine.Random.value * patterns.Count), patterns.Count - 1)];
		// Only the first token of the split pattern name is stored.
		string[] splittedName = pattern.Infos.name.Split(NindashTools.PatternNameSplitters, StringSplitOptions.RemoveEmptyEntries);
		res.PatternNames.Add(splittedName[0]);
		m_endlessPatternDestroyed++;

		return res;
	}

	private WaveInformation GetStoryInformation()
	{
		m_endlessWaveDuration = EndlessMaxDuration;

		// When the list is used up, this sets ENDING and starts the matching finish coroutine as a
		// side effect; Tuto and other types go straight to LoadNextLevel.
		if (m_currentWaveID >= WaveInformations.Count)
		{
			State = LevelState.ENDING;
				if (LevelType == LevelType.Story)
				{
					StartCoroutine(OnStoryFinished());
				}
				else if (LevelType == LevelType.Pentacle)
				{
					StartCoroutine(OnPentacleFinished());
				}
				else
				{
					StartCoroutine(LoadNextLevel(true));
				}
			return null;
		}
		return WaveInformations[m_currentWaveID];
	}

	IEnumerator OnStoryFinished()
	{
		yield return m_UIRoot.PlayFinishAnimation(WaveInformations.Count);
		yield return LoadNextLevel(true);
	}

	IEnumerator OnPentacleFinished()
	{
		yield return Ninja.PlayFinishPentacleAnimation(Mage);
		yield return LoadNextLevel(true);
	}

	IEnumerator LoadNextLevel(bool victory)
	{
		yield return new WaitForSeconds(0.5f);

        // This default is kept only if StorySelection throws.
        string levelToLoad = "Niveau0002";
		try
		{
			levelToLoad = StorySelection.instance.GetNextLevelName(SceneManager.GetActiveScene().name);
		}
		catch(Exception e)
		{
			Debug.Log(e.Message);
		}

        if (!victory)
        {
            levelToLoad = "SelectMode";
        }

        // A victory in the final boss scene goes to the ending scene and stores that choice on
        // StorySelection.
        if (SceneManager.GetActiveScene().name == "Niveau0090_boss" && victory)
			{
				levelToLoad = "Ending";
				StorySelection.LevelToLoad = levelToLoad;
			}

		SceneManager.LoadScene("ScoringLevel", LoadSceneMode.Additive);
		// Waits so the object tagged ChainLevel in the additive scoring scene can be found.
		yield return new WaitForSeconds(0.1f);

		m_UIRoot.gameObject.SetActive(false);
		ScoringLevel chainRoot = GameObject.FindGameObjectWithTag("ChainLevel").GetComponent<ScoringLevel>();
		chainRoot.SetText(SceneManager.GetActiveScene().name, levelToLoad);
		chainRoot.Activate(victory, m_UIRoot.Score.GetScore(), ScoreTreshold, m_UIRoot.MaxLifePoint, m_UIRoot.GetLifePoint(), m_alreadyrevived);

		//Pause the game if score is on
        m_UIRoot.OptionRoot.SetPause();
		chainRoot.SetContinueMethod(OnContinue);
	}

	/// <summary>
	/// Resumes the level with the UI restored, and restarts the music when a MusicControler object
	/// exists.
	/// </summary>
	public void OnContinue()
	{
		m_alreadyrevived = true;
		m_UIRoot.OnRevive();
		State = LevelState.RUNNING;
		m_UIRoot.gameObject.SetActive(true);
		GameObject musicSource = GameObject.FindGameObjectWithTag("MusicControler");
		AudioGlobalControler music = null;
		if (musicSource != null)
		{
			music = musicSource.GetComponent<AudioGlobalControler>();
			music.RestartMusic();
		}
	}

	public void CancelFreeze()
	{
		// Setting the freeze end to now means the next UpdateRunning check sees no freeze.
		m_freezeTo = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Only extends a freeze. For example, if 0.2 s are left, FreezeFor(0.05) changes nothing.
	/// </summary>
	public void FreezeFor(float delay)
	{
		float result = Time.realtimeSinceStartup + delay;
		if (m_freezeTo < result)
			m_freezeTo = result;
	}

	public void LoseLife(int strength)
	{
		if (Ninja.IsInvicible())
			return;

		// The shield absorbs one point and is used up. For example, strength 1 causes no life
		// loss, and strength 3 costs 2.
		if (Ninja.HasShield)
		{
			Ninja.HasShield = false;
			m_UIRoot.OnHitShield();
			AchievementManager.UpdateStaticAchievement(25, 1);
			strength--;
			if (strength <= 0)
				return;
		}

		m_UIRoot.OnHit(strength);
		Ninja.OnLooseLife();
	}

	public void KillSkeletonOnLenght()
	{
		if (m_currentWave != null)
			m_currentWave.KillSekeletonOnLength(1.0f, this);
	}

	public int GetLifePoint()
	{
		return m_UIRoot.GetLifePoint();
	}

	public void InstantGiveSkull(int scoreValue, Vector3 position)
	{
		// Scores of zero or less give nothing.
		if (scoreValue > 0)
		{
			Ninja.InstantGiveSkull(1, scoreValue, position);
		}
	}
}

[Serializable]
public class WaveInformation
{
	public float PatternSpacing;
	public WaveType WaveType;
	public List<string> PatternNames;
}

[Serializable]
public class BossWaveInformation : WaveInformation
{
	public int Difficulty;
}

[Serializable]
public class Pattern : IComparable<Pattern>
{
	public PatternInfo Infos;
	public string PatternName;

	public RuntimePattern CreateFromInfo()
	{
		return new RuntimePattern(Infos.CreateFromInfo()) {DaslimitBonus = Infos.PerfecDashLimit};
	}

	public RuntimePattern DirectCreateFromInfo()
	{
		return new RuntimePattern(Infos.DirectCreateFromInfo()) {DaslimitBonus = Infos.PerfecDashLimit};
	}

	/// <summary>
	/// A null comparand sorts before this pattern. Names are split on "Pattern" and "_Info", and
	/// the first token is parsed as a number: "Pattern12_Info" gives 12. A token that fails to
	/// parse counts as 0.
	/// </summary>
	public int CompareTo(Pattern other)
	{
		if (object.ReferenceEquals(this, other))
		{
			return 0;
		}

		if (object.ReferenceEquals(null, other))
		{
			return 1;
		}
		int difficulty;
		int.TryParse(Infos.name.Split(new [] {"Pattern", "_Info"}, StringSplitOptions.RemoveEmptyEntries)[0], out difficulty);

		int otherDifficulty;
		int.TryParse(other.Infos.name.Split(new [] {"Pattern", "_Info"}, StringSplitOptions.RemoveEmptyEntries)[0], out otherDifficulty);
		return difficulty - otherDifficulty;
	}
}
