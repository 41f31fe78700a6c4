/*
 * Drives a boss that fades in at a gate and then cycles through three states: Out while it jumps
 * off and falls back, Striking while a wave it spawned is still alive, and Hittable while it lies
 * stunned. Initialise must run before PlayIntro or StartGame, since it caches the controllers, the
 * ninja and the sprite parts. Advance dispatches on State each frame. The Out state does nothing
 * by itself, and FallIn moves the boss into whichever state m_nextState holds. Death runs a
 * coroutine that tints the ambient colour, gives skulls and submits an achievement.
 */
using UnityEngine;
using System.Collections;
using FMODUnity;
using System.Collections.Generic;
using System.Linq;

public class BaseBoss : BaseEnemy
{
	protected LevelWaveControler m_levelControler;
	protected WaveManager m_waveControler;
	protected Ninja m_ninja;

	protected List<SpriteRenderer> m_Parts;

	[Header("Base")]
	public GameObject SpritesRoot;
	public SpriteRenderer Shadow;
	public GameObject DestroyFX;
	public GameObject LeftNinjaBorder;
	public string AchievementID;

	[Header("Gate")]
	public Animator GateAnimator;

	[Header("Tuto")]
	public bool IsTuto;

	public enum BossState{Out, Striking, Hittable, dead}
	/// <summary>
	/// Life level below which a hittable boss stops taking hits and jumps out; FallIn sets it.
	/// </summary>
	protected float m_minPointThreshold = 0;
	/// <summary>
	/// Percent of BaseLifePoint the player may remove during one hittable phase.
	/// </summary>
	public float LifeLoseThresohld = 25f;

	public void Initialise(LevelWaveControler controler)
	{
		m_levelControler = controler;
		m_waveControler = controler.WaveControler;
		m_ninja = controler.Ninja;
		// Keeps the ninja to the right of the LeftNinjaBorder object, given as a main-camera
		// viewport x in 0..1.
		m_ninja.xBorderLimit = Camera.main.WorldToViewportPoint(LeftNinjaBorder.transform.position).x;

		m_Parts = SpritesRoot.GetComponentsInChildren<SpriteRenderer>().ToList();
		// The shadow and every sprite part start fully transparent so PlayIntro can fade them in.
		Shadow.color = new Color(1f, 1f, 1f, 0f);
		foreach(SpriteRenderer spr in m_Parts)
		{
			spr.color = new Color(1f, 1f, 1f, 0f);
		}
	}

	/// <summary>
	/// Takes about 6.5 seconds: 3.5 s of gate animation, a 1 s fade-in of the parts and shadow (the
	/// shadow only to 0.75 alpha), then a 1 s tint from white to black that runs during the final 2
	/// s wait. In the tutorial the gate stays open.
	/// </summary>
	public IEnumerator PlayIntro()
	{
		GateAnimator.enabled = true;

		RuntimeManager.PlayOneShot("event:/FX/FX_BossStatueAppear");

		yield return new WaitForSeconds(3.5f);

		foreach(SpriteRenderer spr in m_Parts)
		{
			TweenAlpha.AddTween(spr.gameObject, 0f, 1f, 1f);
		}
		TweenAlpha.AddTween(Shadow.gameObject, 0f, 0.75f, 1f);
		yield return new WaitForSeconds(1f);

		foreach(SpriteRenderer spr in m_Parts)
		{
			TweenColorSprite.AddTween(spr.gameObject, Color.white, Color.black, 1f);
		}

		if(!IsTuto)
		{
		GateAnimator.SetTrigger("Close");
		}
		yield return new WaitForSeconds(2f);

	}

	public virtual void StartGame(){}
	public virtual void KillSekeletonOnLength(){}
	public float RemainingLife
	{
		get{return m_lifePoint;}
	}
}

public class Boss01 : BaseBoss
{
	[SerializeField]
	public List<BossWaveInformation> WaveInformations;
	public Transform WaveSpawnCenter;
	public Transform ScreenCenter;
	public Transform LaunchPosition;

	[Header("Visual")]
	public GameObject ShadowRoot;
	public GameObject VisualRoot;

	[Header("FX")]
	public DonkeySkullHitZone Impact;
	public BossStunEffect bossStunEffect;
	public ParticleSystem[] ShieldFX;
	public GameObject AuraFX;

	DonkeySkullHitZone m_impactZone;

	BossState State;
	Wave m_currentWave;
	float m_stateTimer;
	[Header("GameDesign")]
	public float StateDuration = 5;
	Vector3 m_respawnPosition;
	Vector3 m_basePosition;

	/// <summary>
	/// Highest Difficulty among WaveInformations; CreateWave scales lost life into the range
	/// 0..m_maxDifficulty.
	/// </summary>
	int m_maxDifficulty;
	/// <summary>
	/// State that FallIn switches to after the next landing: Striking lands at the launch position,
	/// Hittable at the screen centre.
	/// </summary>
	BossState m_nextState = BossState.Striking;

	AmbientColorControler m_ambientColorControler;
	[Header("achievement")]
	public int BossAchID = 19;


	WaitForEndOfFrame wait;
	private void Awake()
	{
		base.Awake();
		wait = new WaitForEndOfFrame();

	}

	/// <summary>
	/// Resets to the Out state with a full timer and triggers the first jump toward LaunchPosition,
	/// so the first landing spawns a wave. Needs an object tagged AmbientColorControler in the
	/// scene.
	/// </summary>
	public override void StartGame()
	{
		

		m_maxDifficulty = 0;
		OnSpawn();
		foreach(BossWaveInformation bwi in WaveInformations)
		{
			m_maxDifficulty = Mathf.Max(bwi.Difficulty, m_maxDifficulty);
		}

		m_basePosition = LaunchPosition.position;
		m_stateTimer = StateDuration;
		State = BossState.Out;

		m_animator.SetTrigger("Jump");

		m_respawnPosition = m_basePosition;
		m_nextState = BossState.Striking;


		m_ambientColorControler = GameObject.FindGameObjectWithTag("AmbientColorControler").GetComponent<AmbientColorControler>();
		if(AuraFX != null)
		{
		AuraFX.SetActive(true);
		}
	}

	public void MakeShadowSmall()
	{
		TweenScale.AddTween(ShadowRoot, Vector3.one, Vector3.one * 0f,0.1f);
	}
	public override void Advance (float dt)
	{
		
		m_stateTimer-=dt;

		if(m_impactZone != null)
		{
			// A floor of 1% of the frame time keeps the impact zone moving even when dt is zero.
			m_impactZone.Advance(Mathf.Max(dt,Time.deltaTime * 0.01f));
		}


		base.Advance (dt);
		switch(State)
		{
			case BossState.Striking: AdvanceStriking(dt); break;
			case BossState.Hittable: AdvanceHittable(dt); break;
			case BossState.Out: AdvanceOut(dt); break;
		}

	}

	private void AdvanceOut (float dt)
	{
		
	}

	/// <summary>
	/// Moves the boss to the respawn point and spawns the impact hit zone there, which Advance then
	/// drives each frame.
	/// </summary>
	public void StartFall()
	{   
		transform.position = m_respawnPosition;
		m_impactZone = Instantiate(Impact, transform.position, Quaternion.identity).GetComponent<DonkeySkullHitZone>();
	}

	/// <summary>
	/// On landing, a Striking state spawns a wave and a Hittable state shows the stun effect. For
	/// Hittable, the threshold sits 25% of base life below current life: BaseLifePoint 200 with 150
	/// left gives 150 - 25*200/100 = 100. Clearing PreCollided lets the next strike be judged
	/// again.
	/// </summary>
	public void FallIn()
	{
		if(m_nextState == BossState.Striking)
		{
			CreateWave();
			
		}
		else
		{
			bossStunEffect.gameObject.SetActive(true);
		}
		State = m_nextState;
		m_animator.SetBool("Weak", Hittable());
		if(Hittable())
		{
			m_minPointThreshold = RemainingLife - LifeLoseThresohld * BaseLifePoint / 100;
		}

		PreCollided = false;
	}

	public override void OnDeath(Ninja ninja)
	{   
		base.OnDeath(ninja);
		for(int i = 0;i<ShieldFX.Length;++i)
		{
			ShieldFX[i].Stop(false);
		}

		if(AuraFX != null)
		{
			AuraFX.SetActive(false);
		}
		 StartCoroutine(DeathCoroutine());
		AchievementManager.UpdateStaticAchievement(BossAchID, 1);
	}


	/// <summary>
	/// The ambient tint reaches deathColor after 1 s, because Color.Lerp clamps t to 1, and holds
	/// it until t reaches 4 s. After the skulls are given and the visuals hidden, the tint eases
	/// back over 1 s, the achievement is submitted and the boss is removed 2 s later.
	/// </summary>
	IEnumerator DeathCoroutine()
	{
		RuntimeManager.PlayOneShot("event:/FX/FX_BossDeath");

		Instantiate(DestroyFX, transform.position, Quaternion.identity);

		// Parts fade from the black intro tint back to white.
		foreach(SpriteRenderer spr in m_Parts)
		{
			TweenColorSprite.AddTween(spr.gameObject, Color.black, Color.white, 2f);
		}

		Color startColor = new Color( 1f,1f,1f,1f);
		Color deathColor = new Color(0.6f, 0.4f, 0.6f, 1f);

		float t = 0f;
		while(t < 4f)
		{
			m_ambientColorControler.multiplicativeColor = Color.Lerp(startColor, deathColor, t);
			m_ambientColorControler.ApplyColor();
			t+=Time.deltaTime;
			yield return wait;
		}
		m_ambientColorControler.multiplicativeColor = deathColor;
		m_ambientColorControler.ApplyColor();

		m_ninja.InstantGiveSkull(20, 50, transform.position);

		VisualRoot.SetActive(false);
		ShadowRoot.SetActive(false);

		t = 1f;
		while(t > 0f)
		{
			m_ambientColorControler.multiplicativeColor = Color.Lerp(startColor, deathColor, t);
			m_ambientColorControler.ApplyColor();
			t-=Time.deltaTime;
			yield return wait;
		}
		GameCenterManager.SubmitAchievement(100f, AchievementID);
		m_ambientColorControler.multiplicativeColor = startColor;
		m_ambientColorControler.ApplyColor();

		yield return new WaitForSeconds(2f);

		DestroySkull();
	}

	public void Tap()
	{
		m_animator.SetTrigger("Tap");


	}


	public void TapStrike()
	{   
		m_levelControler.FreezeFor(0.08f);
		Camera.main.GetComponent<CameraTools>().Skake(4, 40, 0.75f, new Vector2(Random.value, Random.value));

		StartCoroutine(SetTapColor());
		// Only a ninja in the top 20% of the viewport is hit by the tap.
		if(Camera.main.WorldToViewportPoint(m_ninja.transform.position).y > 0.8f)
		{
			 StartCoroutine(StrikeNinjaCoroutine());
		}
	}

	IEnumerator SetTapColor()
	{
		m_ambientColorControler.multiplicativeColor = new Color(1f, 0.9f, 0.9f, 1f);
		m_ambientColorControler.ApplyColor();
		yield return new WaitForSeconds(0.1f);
		m_ambientColorControler.multiplicativeColor = new Color(1f, 1f, 1f, 1f);
		m_ambientColorControler.ApplyColor();
	}

	public void earthQake()
	{
		ShadowRoot.transform.localScale = Vector3.one;
		StartCoroutine(SetColor());
		m_levelControler.FreezeFor(0.5f);
			RuntimeManager.PlayOneShot("event:/FX/FX_Boss_Land", default(Vector3));

		Vector3 distance = transform.position - m_ninja.transform.position;

		// The landing hits the ninja if it is within 60 world units of the boss.
		if(distance.magnitude < 60)
		{
			StartCoroutine(StrikeNinjaCoroutine());

		}

	}

	IEnumerator SetColor()
	{
		if(m_ambientColorControler == null)
			yield break;
		m_ambientColorControler.multiplicativeColor = new Color(1f, 0.5f, 0.5f, 1f);
		m_ambientColorControler.ApplyColor();
		yield return new WaitForSeconds(0.5f);
		m_ambientColorControler.multiplicativeColor = new Color(1f, 1f, 1f, 1f);
		m_ambientColorControler.ApplyColor();
	}

	/// <summary>
	/// Pushes the ninja 10 units straight away from the boss and blocks its input for 0.5 s.
	/// </summary>
	IEnumerator StrikeNinjaCoroutine()
	{
		m_ninja.LockInput(true);

		m_ninja.OnHit();

		m_ninja.ForceDash(m_ninja.transform.position - 
		(transform.position - m_ninja.transform.position).normalized * 10f);
		yield return new WaitForSeconds(0.5f);
			m_ninja.LockInput(false);

	}
	void AdvanceHittable (float dt)
	{
		// Fires once, on the frame the timer crosses 1 s, so the stun effect closes a second
		// before the boss leaves. The else keeps that frame from also starting the jump.
		if(m_stateTimer <1 && m_stateTimer + dt >= 1)
		{
				bossStunEffect.Close();
		}
		else
		if(m_stateTimer < 0 || RemainingLife < m_minPointThreshold)
		{
				bossStunEffect.Close();
				m_animator.SetBool("Weak", false);
				m_stateTimer = StateDuration;
				State = BossState.Out;

				m_animator.SetTrigger("Jump");

				m_respawnPosition = m_basePosition;
				m_nextState = BossState.Striking;
		}
	}



	void AdvanceStriking (float dt)
	{
		int enemies = 0;
		int spawners = 0;
		// A wave counts as finished only when no pattern has enemies left or spawners left to
		// emit.
		foreach(RuntimePattern rp in m_currentWave.AllPatterns)
		{
			enemies +=rp.GetRemainingEnemies(); 
			spawners += rp.GetRemainingSpawners();
		}

		if(enemies == 0 && spawners == 0)
		{
			m_currentWave = null;
		}


		// With the wave finished, the boss jumps out and will land stunned at the screen centre.
		if(m_currentWave == null)
		{
			m_stateTimer = StateDuration;
			State = BossState.Out;
			m_respawnPosition = ScreenCenter.position;
			m_nextState = BossState.Hittable;
			m_animator.SetTrigger("Jump");
		}

		if(m_currentWave != null)
			m_currentWave.Advance(dt, m_levelControler);
	}

	public void JumpOut()
	{   
		VisualRoot.SetActive(false);
		StartCoroutine(WaitUp());
	}

	IEnumerator WaitUp()
	{
		if(IsTuto)
		{
			transform.position = WaveSpawnCenter.position;
			yield break;
		}
		ShadowRoot.transform.localScale = Vector3.zero;
		StartFall();
		TweenScale.AddTween(ShadowRoot, Vector3.zero, Vector3.one, 1.5f);
		yield return new WaitForSeconds(2f);
		VisualRoot.SetActive(true);
		m_animator.SetTrigger("Fall");
	}

	public void CreateWave()
	{
		// Maps lost life onto difficulty bands. With m_maxDifficulty 2 and half life left, (1 -
		// 0.5) * 3 = 1.5, truncated to 1; full life gives 0.
		int currentDifficulty = (int)((1f -RemainingLife/BaseLifePoint) * (m_maxDifficulty+1));

		List<BossWaveInformation> adequateWaves = WaveInformations.Where(p=>p.Difficulty == currentDifficulty).ToList();


		// Picks evenly among the waves of that difficulty; a Random.value of 1 keeps the last one.
		BossWaveInformation waveInformation = adequateWaves[Mathf.Min((int)(Random.value *adequateWaves.Count), adequateWaves.Count - 1)];

		m_currentWave = m_waveControler.CreateWaveDirect(waveInformation, WaveSpawnCenter, LevelType.Boss, 0f);
		m_currentWave.SetLevelType(LevelType.Boss, 0f);

		foreach(RuntimePattern rp in m_currentWave.AllPatterns)
		{
			rp.OnSpawn();	
		}

		// Barrels need their Owner so they can trigger the boss's Tap animation.
		foreach(RuntimePattern rp in m_currentWave.AllPatterns)
		{
			foreach(BaseEnemy be in rp.enemies)
			{
				Boss01_Barrel barrel = be as Boss01_Barrel;

				if(barrel != null)
				{
					barrel.Owner = this;
				}
			}	
		}
	}

	public override void OnCollid (Ninja ninja)
	{   
		// Contact does nothing unless the boss is stunned.
		if(!Hittable())
			return;

		base.OnCollid (ninja);
	}
	public override void OnPreDashCollid (Ninja ninja, bool predash = true)
	{   
		base.OnPreDashCollid (ninja, predash);
	}

	public override void OnStrike (Ninja ninja)
	{
		if(Hittable())
		{
			StartCoroutine(HittedCoroutine());
			base.OnStrike (ninja);
		}
		else
		{
			// Outside the Hittable state, a strike only plays the shield effect and clears
			// PreCollided, dealing no damage.
			if(ShieldFX.Length>0)
			{
				for(int i = 0;i<ShieldFX.Length;++i)
				{
					ShieldFX[i].Play(false);
				}
			}
			PreCollided = false;
		}
	}

	/// <summary>
	/// Flashes the parts white and jitters the boss up to 4 units sideways around ScreenCenter for
	/// 0.1 s, then restores its position and the black tint.
	/// </summary>
	IEnumerator HittedCoroutine()
	{
		foreach(SpriteRenderer spr in m_Parts)
		{
			spr.color = new Color(1f, 1f, 1f, 1f);
		}


		Vector3 startPos = ScreenCenter.position;
		float t = 0f;
		while(t < 0.1f)
		{
			transform.position = startPos + new Vector3(Random.Range(-4f, 4f), 0f, 0f);
			t += Time.deltaTime;
			yield return wait;
		}
		transform.position = startPos;


		foreach(SpriteRenderer spr in m_Parts)
		{
			spr.color = new Color(0f, 0f, 0f, 1f);
		}
	}

	public bool Hittable()
	{
		return State==BossState.Hittable;
	}

}
