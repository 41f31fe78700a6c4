/*
 * Runs a flying boss fight as a state machine that the level advances through Advance. In the
 * striking state it drops pooled babies at positions read from the patterns of a randomly chosen
 * wave, and the wave's difficulty rises as life falls. After the last pattern it opens its mouth
 * and charges up. A baby struck back into the open mouth makes the boss hittable for a while; a
 * missed baby or a finished charge starts a fireball barrage instead. Damaging the player,
 * finishing the barrage or ending the weak phase returns it to striking, and the boss's Advance
 * moves the babies and fireballs it keeps in its own lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;




using System.Linq;
using UnityEngine;

public class Boss02 : BaseBoss
{
    [Header("Boss02")]
    public GameObject BabyPrefab;
    public Transform TopPosition;

    /// <summary>
    /// Current phase. Advance dispatches on it each frame, and StartGame leaves it at Striking
    /// through ToStrike.
    /// </summary>
    public Boss02State State;

    public List<BossWaveInformation> WaveInformations;

    public float TimeBeforeLastBaby = 3.0f;

    [Header("References")]
    public TweenPosition FlyTweener;
    public ShakeCamController shakeCamController;
    public GameObject ShadowRoot;
    public ParticleSystem FireAura;
    public ParticleSystem AspirFXLines;
    public ParticleSystem pouf;
    public SpriteRenderer[] glowMouth;
    public GameObject AuraFX;
    public BossStunEffect bossStunEffect;

    public GameObject LeftWingAlpha;
    public GameObject RightWingAlpha;

    [Header("StrikeInformation")]
    public float TimeBetweenBaby = 0.0f;

    [Header("CastBombInfo")]
    public float CastBombDuration = 0;

    public GameObject BombPrefab = null;

    [Header("MicroBombing")]
    public int MicroBombcount = 20;
    /// <summary>
    /// Fireballs fired one at a time during the bombing phase, spaced by TimeBetweenBombs.
    /// </summary>
    public int Bombcount = 20;
    public float TimeBetweenBombs = 0;

    [Header("WeakPhase")]
    public float WeakPhaseDuration;

    [Header("Pool")]
    public GameObject BurstFX = null;
    private ObjectPool m_splosionPool = null;

    /// <summary>
    /// Emission module of AspirFXLines captured in StartGame. Module structs write through to their
    /// particle system, so setting the rate on this copy changes the effect.
    /// </summary>
    ParticleSystem.EmissionModule RateEmission;

    private ObjectPool m_babyPool = null;

    public enum Boss02State
    {
        Out,
        Striking,
        Hittable,
        Bombing,
        dead
    }

    /// <summary>
    /// Player life when the barrage began; any drop below it during bombing ends the barrage.
    /// </summary>
    private int m_StartThrowLife = 0;

    class BabySpawnInformation
    {
        public Vector3 Position;
        public float delay;
    }

    /// <summary>
    /// Drops still pending in the current pattern, consumed from the front.
    /// </summary>
    List<BabySpawnInformation> m_nextSpawnPosition;
    /// <summary>
    /// Patterns of the current wave not yet queued. The first one is queued as soon as the wave is
    /// created.
    /// </summary>
    List<Pattern> m_babyPattern;
    /// <summary>
    /// Highest Difficulty in WaveInformations; life is split into this many bands plus one.
    /// </summary>
    private int m_maxDifficulty;
    private Vector3 m_basePosition;

    List<Boss02_Baby> m_babies;

    /// <summary>
    /// Shared countdown reused by the Out, Hittable and Bombing phases. Each entry point reloads it
    /// before use.
    /// </summary>
    float m_phaseTimer = 0;
    /// <summary>
    /// Countdown to the next baby drop in the striking phase.
    /// </summary>
    float m_bayStrikeDelay;

    int m_babyIndex = 0;

    /// <summary>
    /// True while the mouth is open after a wave's last drop; only then does a returning baby make
    /// the boss weak.
    /// </summary>
    private bool m_open;
    /// <summary>
    /// True in the hittable phase; the collision and strike overrides ignore the ninja otherwise.
    /// </summary>
    private bool m_weak;

    private AmbientColorControler m_ambientColorControler;
    private WaitForEndOfFrame wait;
    /// <summary>
    /// Live fireballs. The list is created lazily and pruned in AdvanceBombs once Unity reports an
    /// entry destroyed.
    /// </summary>
    private List<Boss02_fireball> m_curentBomb;
    private int m_bombThrew;

    [Header("achievement")]
    public int BossAchID = 21;

    // Use this for initialization
    protected override void Awake()
    {
        LeftWingAlpha.SetActive(false);
        RightWingAlpha.SetActive(false);

        bossStunEffect.gameObject.SetActive(false);

        for (int i = 0; i < glowMouth.Length; i++)
        {
            glowMouth[i].color = new Color(glowMouth[i].color.r, glowMouth[i].color.g, glowMouth[i].color.b, 0);
            glowMouth[i].gameObject.SetActive(false);
        }


        base.Awake();
    }

    public override void StartGame()
    {
        LeftWingAlpha.SetActive(true);
        RightWingAlpha.SetActive(true);

        RateEmission = AspirFXLines.emission;
        AspirFXLines.gameObject.SetActive(false);

        // Fetches the pools for burst effects and babies, so babies are reused rather than
        // instantiated per drop.
        PoolManager pm = GameObject.FindWithTag("PoolManager").GetComponent<PoolManager>();
        m_splosionPool = pm.GetPool(BurstFX);
        m_babyPool = pm.GetPool(BabyPrefab);



        m_ambientColorControler = GameObject.FindGameObjectWithTag("AmbientColorControler").GetComponent<AmbientColorControler>();

        m_babies = new List<Boss02_Baby>();

        m_maxDifficulty = 0;

        OnSpawn();

        foreach (var waveInformation in WaveInformations)
        {
            m_maxDifficulty = Mathf.Max(waveInformation.Difficulty, m_maxDifficulty);
        }

        m_basePosition = TopPosition.position;
        State = Boss02State.Out;

        // Flies the boss to TopPosition over 2 s while the first wave already starts counting
        // down.
        var tween = TweenPosition.AddTween(gameObject, transform.position, TopPosition.position, 2.0f);
        tween.WorldPosition = true;


        // ToStrike replaces the Out state set above, so the fight actually begins in Striking.
        ToStrike();
        // Parked at a huge value so no leftover countdown fires before a phase reloads it.
        m_phaseTimer = int.MaxValue;

        if (AuraFX != null)
            AuraFX.SetActive(true);
    }

    public override void Advance(float dt)
    {
        // Walks backwards so RemoveAt keeps the earlier indices valid. A removed entry is not
        // advanced.
        for (int i = m_babies.Count - 1; i >= 0; i--)
        {
            var baby = m_babies[i];
            if (baby == null || !baby.gameObject.activeInHierarchy)
            {
                m_babies.RemoveAt(i);
                continue;
            }
            baby.Advance(dt);
        }

        base.Advance(dt);

        // The state checks are separate ifs in phase order, so a handler that switches state lets
        // the next matching handler run in the same frame; for example, Striking switching to Out
        // runs AdvanceOut at once.
        if (State == Boss02State.Striking)
            AdvanceStriking(dt);

        if (State == Boss02State.Out)
            AdvanceOut(dt);

        if (State == Boss02State.Hittable)
            AdvanceWeak(dt);

        if (State == Boss02State.Bombing)
            AdvanceBombing(dt);
    }

    /// <summary>
    /// Drops one baby per TimeBetweenBaby from the pending queue, while micro-bombing fireballs
    /// keep moving.
    /// </summary>
    private void AdvanceStriking(float dt)
    {
        AdvanceBombs(dt);

        m_bayStrikeDelay -= dt;
        if (m_bayStrikeDelay < 0.0f && m_nextSpawnPosition.Count > 0)
        {
            m_bayStrikeDelay = TimeBetweenBaby;

            var go = m_babyPool.ActivatePooledObject(m_nextSpawnPosition[0].Position, Quaternion.identity);

            var baby = go.GetComponent<Boss02_Baby>();
            m_babies.Add(baby);
            baby.m_splosionPool = m_splosionPool;
            baby.StrikeAt(m_nextSpawnPosition[0].Position, this, m_ninja);
            // Only the final drop of the final pattern stays on the ground to be struck back.
            // Count == 1 is tested before the RemoveAt below.
            baby.StayOnGround = ((m_nextSpawnPosition.Count == 1) && (m_babyPattern.Count == 0));
            m_nextSpawnPosition.RemoveAt(0);

            if (m_nextSpawnPosition.Count == 0)
            {
                // Between patterns, a burst of fireballs is fired and the next pattern is queued.
                // The next drop then waits 3 s, or 1 s when there is no burst.
                if (m_babyPattern.Count > 0)
                {
                    if (m_curentBomb == null)
                        m_curentBomb = new List<Boss02_fireball>();
                    for (int i = 0; i < MicroBombcount; i++)
                    {
                        CreateBomb();
                    }

                    m_bayStrikeDelay = (MicroBombcount == 0) ? 1 : 3;
                    InstanciatePattern(m_babyPattern[0], m_bayStrikeDelay);

                    m_babyPattern.RemoveAt(0);

                }
                else
                {
                    // Wave finished: the mouth opens and the charge-up starts, leaving the boss
                    // exposed to a returning baby.
                    State = Boss02State.Out;

                    RateEmission.rateOverTime = new ParticleSystem.MinMaxCurve(10);

                    m_phaseTimer = CastBombDuration;

                    AspirFXLines.gameObject.SetActive(true);

                    for (int i = 0; i < glowMouth.Length; i++)
                    {
                        glowMouth[i].gameObject.SetActive(true);

                    }
                    m_open = true;
                    m_animator.SetBool("Open", true);
                }
            }
        }
    }

    private void AdvanceOut(float dt)
    {
        AdvanceBombs(dt);

        m_phaseTimer -= dt;

        // delta runs from 0 to 1 as the timer counts down. With CastBombDuration 2 and 0.5 s
        // elapsed, delta is 1 - 1.5/2 = 0.25, giving 75 particles per second and glow alpha 0.25.
        float delta = 1 - m_phaseTimer / CastBombDuration;

        RateEmission.rateOverTime = new ParticleSystem.MinMaxCurve(delta * 300);

        for (int i = 0; i < glowMouth.Length; i++)
        {
            glowMouth[i].color = new Color(glowMouth[i].color.r, glowMouth[i].color.g, glowMouth[i].color.b, delta);
        }

        // Charge ran out without a baby reaching the mouth, so the barrage starts.
        if (m_phaseTimer < 0.0f)
        {
            ThrowFireBall();
            m_open = false;
            m_animator.SetBool("Open", m_open);

        }
    }

    /// <summary>
    /// Enters the bombing phase after either a finished charge or a missed baby, clearing all
    /// babies first.
    /// </summary>
    private void ThrowFireBall()
    {
        m_animator.SetBool("Cry", true);
        FMODUnity.RuntimeManager.PlayOneShot("event:/FOLEYS/BOSS/FOL_Boss_Shout");
        AspirFXLines.gameObject.SetActive(false);
        FireAura.Play();

        // Snapshot that AdvanceBombing compares against to detect damage to the player.
        m_StartThrowLife = m_levelControler.GetLifePoint();

        // Babies are disabled directly, so none can reach the mouth or land during the barrage.
        for (int i = m_babies.Count - 1; i >= 0; i--)
        {
            m_babies[i].DisableGameObject();
            m_babies.RemoveAt(i);
        }

        m_phaseTimer = TimeBetweenBombs;
        m_bombThrew = 0;
        if (m_curentBomb == null)
            m_curentBomb = new List<Boss02_fireball>();
        State = Boss02State.Bombing;
    }

    private void AdvanceBombing(float dt)
    {
        m_phaseTimer -= dt;

        // A ninja within 30 units below the boss, or above it, is hit and the barrage is aborted;
        // live fireballs are forced to hit.
        if (m_ninja.transform.position.y + 30 > transform.position.y)
        {
            m_animator.SetBool("Cry", false);
            m_ninja.OnHit();
            ToStrike();
            FireAura.Stop();

            for (int i = m_curentBomb.Count - 1; i >= 0; i--)
            {
                var bullet = m_curentBomb[i];
                bullet.ForceHit(null, 1);
            }
        }

        // The player lost life since the barrage started, which is handled like the case above.
        if (m_StartThrowLife > m_levelControler.GetLifePoint())
        {
            m_ninja.OnHit();
            ToStrike();
            FireAura.Stop();
            m_animator.SetBool("Cry", false);

            for (int i = m_curentBomb.Count - 1; i >= 0; i--)
            {
                var bullet = m_curentBomb[i];
                bullet.ForceHit(null, 1);
            }
        }

        // Fires one fireball per TimeBetweenBombs until Bombcount is reached. With Bombcount 20
        // and 0.1 s spacing, the throwing lasts about 2 s.
        if (m_phaseTimer < 0.0f && m_bombThrew < Bombcount)
        {
            CreateBomb();
            m_bombThrew++;
            if (m_bombThrew >= Bombcount)
            {
                for (int i = 0; i < glowMouth.Length; i++)
                {
                    glowMouth[i].gameObject.SetActive(false);
                }
            }
            m_phaseTimer = TimeBetweenBombs;
        }

        AdvanceBombs(dt);

        // Returns to striking only after every fired fireball has left the list.
        if (m_bombThrew >= Bombcount && m_curentBomb.Count == 0)
        {
            ToStrike();
            m_animator.SetBool("Cry", false);
            FireAura.Stop();
        }
    }

    private void AdvanceBombs(float dt)
    {
        if (m_curentBomb == null)
            return;

        for (int i = m_curentBomb.Count - 1; i >= 0; i--)
        {
            var enemyBomb = m_curentBomb[i];

            // Destroy is deferred and Unity compares a destroyed object equal to null, so an
            // off-screen bomb is dropped from the list on a later pass.
            if (enemyBomb != null)
            {
                enemyBomb.Advance(dt);
                if (enemyBomb.ViewportPosition().y < enemyBomb.YOffScreen)
                    Destroy(enemyBomb.gameObject);
            }
            else
            {
                m_curentBomb.RemoveAt(i);
            }
        }
    }

    private void CreateBomb()
    {
        m_animator.SetBool("Cry", true);
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/FX_Boss_Fireball");
        FMODUnity.RuntimeManager.PlayOneShot("event:/FOLEYS/BOSS/FOL_Boss_Shout");

        var go = GameObject.Instantiate(BombPrefab, transform.position, Quaternion.identity);
        var enemyBomb = go.GetComponent<Boss02_fireball>();
        m_curentBomb.Add(enemyBomb);
        enemyBomb.OnSpawn();
        // x is random in [-0.75, 0.75] and y is -1. Boss02_fireball normalizes the vector, so only
        // the angle varies, up to about 37 degrees from straight down.
        enemyBomb.MoveDirection = new Vector3(1.5f * (UnityEngine.Random.value - 0.5f), -1, 0);
    }







    private void AdvanceWeak(float dt)
    {
        m_phaseTimer -= dt;
        // Ends on timeout or once damage pushes RemainingLife below the threshold set in
        // OnHittedByBaby, then restarts striking with a wave picked from the new life.
        if (m_phaseTimer < 0.0f || RemainingLife < m_minPointThreshold)
        {
            m_weak = false;
            bossStunEffect.Close();
            pouf.Play(false);
            m_animator.SetBool("Weak", false);

            m_phaseTimer = int.MaxValue;
            ToStrike();
        }
    }

    /// <summary>
    /// Called by a baby that reaches the boss; it counts as a hit only while the mouth is open,
    /// otherwise as a miss.
    /// </summary>
    public void OnHittedByBaby()
    {
        if (m_open)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/FOLEYS/ENEMIES/SKELETONS/FOL_SkeletonBomberExplode");
            AspirFXLines.gameObject.SetActive(false);
            PreCollided = false;
            // Snaps the sprites back to the root and stops the flight tween so the boss holds
            // still while stunned.
            TweenPosition.AddTween(SpritesRoot, SpritesRoot.transform.localPosition, Vector3.zero, 0.2f);
            FlyTweener.enabled = false;

            m_levelControler.FreezeFor(0.3f);

            State = Boss02State.Hittable;
            m_phaseTimer = WeakPhaseDuration;

            m_open = false;
            m_weak = true;
            bossStunEffect.gameObject.SetActive(true);
            pouf.Play(false);
            for (int i = 0; i < glowMouth.Length; i++)
            {
                glowMouth[i].gameObject.SetActive(false);
            }
            m_animator.SetBool("Open", false);
            m_animator.SetBool("Weak", true);

            // Damage allowance for this stun: with BaseLifePoint 100, LifeLoseThresohld 20 and
            // RemainingLife 80, the phase ends once life drops below 60.
            m_minPointThreshold = RemainingLife - (LifeLoseThresohld * BaseLifePoint / 100f);

        }
        else
        {
            MissedByBaby();
        }
    }

    /// <summary>
    /// Closes the mouth and starts the barrage, while the glow fades up to full alpha over 0.25 s.
    /// </summary>
    public void MissedByBaby()
    {
        m_open = false;

        m_animator.SetBool("Open", false);
        ThrowFireBall();

        for (int i = 0; i < glowMouth.Length; i++)
        {
            TweenColorSprite.AddTween(glowMouth[i].gameObject, glowMouth[i].color, new Color(glowMouth[i].color.r, glowMouth[i].color.g, glowMouth[i].color.b, 1.0f), 0.25f);
        }
    }

    /// <summary>
    /// Common return point to striking. It resumes the flight tween, waits 1 s before the first
    /// drop and builds a fresh wave from current life.
    /// </summary>
    public void ToStrike()
    {

        FlyTweener.enabled = true;
        State = Boss02State.Striking;
        m_animator.SetBool("Cry", true);
        FMODUnity.RuntimeManager.PlayOneShot("event:/FOLEYS/BOSS/FOL_Boss_Shout");
        m_bayStrikeDelay = 1;
        CreateWave();

        for (int i = 0; i < glowMouth.Length; i++)
        {
            glowMouth[i].gameObject.SetActive(false);
        }
    }

    public void CreateWave()
    {
        // Life lost picks the band. When RemainingLife / BaseLifePoint is 0.5 and m_maxDifficulty
        // is 2, (1 - 0.5) * 3 = 1.5 truncates to 1; full life gives 0.
        int currentDifficulty = (int)((1.0f - (RemainingLife / BaseLifePoint)) * (m_maxDifficulty + 1));

        // At least one wave must carry the chosen Difficulty, because the pick below indexes this
        // filtered list.
        var possibleWaves = WaveInformations.Where(p => p.Difficulty == currentDifficulty).ToList();

        // Random.value can return 1, so the index is kept on the last wave.
        var waveInformation = possibleWaves[Mathf.Min((int)(UnityEngine.Random.value * possibleWaves.Count), possibleWaves.Count - 1)];

        m_nextSpawnPosition = new List<Boss02.BabySpawnInformation>();
        m_babyPattern = new List<Pattern>();

        foreach (var patternName in waveInformation.PatternNames)
        {
            Pattern pattern = m_waveControler.GetPattern(patternName);
            m_babyPattern.Add(pattern);
        }

        // The first pattern is queued right away; the rest wait for AdvanceStriking.
        InstanciatePattern(m_babyPattern[0]);
        m_babyPattern.RemoveAt(0);
    }

    void InstanciatePattern(Pattern pattern, float initialDelay = 0.0f)
    {
        // Each EnemyInfo under the pattern gives one drop at its local position, which is then
        // used as a world position. Only the first entry carries the extra delay.
        for (int i = 0; i < pattern.Infos.GetComponentsInChildren<EnemyInfo>().Length; i++)
        {
            var enemyInfo = pattern.Infos.GetComponentsInChildren<EnemyInfo>()[i];
            BabySpawnInformation spawnInformation = new BabySpawnInformation();
            spawnInformation.Position = enemyInfo.transform.localPosition;
            spawnInformation.delay = TimeBetweenBaby;

            if (i == 0)
                spawnInformation.delay += initialDelay;

            m_nextSpawnPosition.Add(spawnInformation);
        }
    }

    /// <summary>
    /// Switching to dead stops the state dispatch in Advance before the death sequence runs.
    /// </summary>
    public override void OnDeath(Ninja ninja)
    {
        base.OnDeath(ninja);

        State = Boss02State.dead;

        if (AuraFX != null)
            AuraFX.SetActive(false);

        StartCoroutine(DeathCoroutine());

        AchievementManager.UpdateStaticAchievement(BossAchID, 1);
    }

    IEnumerator DeathCoroutine()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/FX_BossDeath");
        bossStunEffect.Close();

        GameObject.Instantiate(DestroyFX, transform.position, Quaternion.identity);

        foreach (var part in m_Parts)
        {
            TweenColorSprite.AddTween(part.gameObject, Color.black, Color.white, 2.0f);
        }

        Color startColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        Color deathColor = new Color(0.6f, 0.4f, 0.6f, 1.0f);

        // Color.Lerp clamps t, so the ambient tint reaches deathColor after 1 s and holds for
        // about 3 s more before the skull reward.
        float value = 0.0f;
        while (value < 4)
        {
            m_ambientColorControler.multiplicativeColor = Color.Lerp(startColor, deathColor, value);
            m_ambientColorControler.ApplyColor();

            value += Time.deltaTime;
            yield return wait;
        }

        m_ambientColorControler.multiplicativeColor = deathColor;
        m_ambientColorControler.ApplyColor();

        m_ninja.InstantGiveSkull(20, 50, transform.position);
        SpritesRoot.SetActive(false);
        ShadowRoot.SetActive(false);
        // Fades the tint back to white over about 1 s.
        value = 1.0f;
        while (value > 0)
        {
            m_ambientColorControler.multiplicativeColor = Color.Lerp(startColor, deathColor, value);
            m_ambientColorControler.ApplyColor();

            value -= Time.deltaTime;
            yield return wait;
        }
        m_ambientColorControler.multiplicativeColor = startColor;
        m_ambientColorControler.ApplyColor();


        GameCenterManager.SubmitAchievement(100.0f, AchievementID);

        // DestroySkull runs 2 s after the tint is restored.
        yield return new WaitForSeconds(2.0f);

        DestroySkull();
    }

    /// <summary>
    /// Contact collisions count only while the boss is weak.
    /// </summary>
    public override void OnCollid(Ninja ninja)
    {
        if (!m_weak)
            return;
        base.OnCollid(ninja);
    }

    public override void OnPreDashCollid(Ninja ninja, bool predash = true)
    {
        if (!m_weak)
            return;

        base.OnPreDashCollid(ninja, predash);
    }

    /// <summary>
    /// Strikes deal damage only while weak, each with a 0.1 s white flash.
    /// </summary>
    public override void OnStrike(Ninja ninja)
    {
        if (m_weak)
        {
            StartCoroutine(HittedCoroutine());
            base.OnStrike(ninja);
        }
    }

    IEnumerator HittedCoroutine()
    {
        foreach (var part in m_Parts)
        {
            part.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        yield return new WaitForSeconds(0.1f);

        foreach (var part in m_Parts)
        {
            part.color = new Color(0, 0, 0, 1.0f);
        }
    }

    /// <summary>
    /// Clears the Cry flag set by the shout calls and shakes the camera when a controller is
    /// assigned.
    /// </summary>
    public void OnCry()
    {
        m_animator.SetBool("Cry", false);

        if (shakeCamController != null)
            shakeCamController.Shake(0);
    }

    public void OnCryEnded()
    {

    }

}
