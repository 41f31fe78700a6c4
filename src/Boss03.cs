/*
 * Runs a boss fight as a state machine that its caller drives by calling Advance each tick, after
 * StartGame has set it up. StartGame finds the highest difficulty in each wave list, looks up the
 * ambient color controller and sends the boss walking toward LaunchPosition. On arrival the boss
 * spawns a mole wave and advances every spawned baby. When that list is empty it moves itself to a
 * pattern point, spawns bombs and chases the player. A bite on the player sends it back to
 * walking, a bite on a bomb leaves it hittable for WeakDuration, and the cycle repeats until death
 * runs a color fade. The m_babies list is shared by every state, and entries leave it only when a
 * destroyed baby reads as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Boss that appear on the bottom of the screen, walk to its launch pos and make mole spawn
/// After that, he follow the player with the World wisper effect
/// </summary>
public class Boss03 : BaseBoss
{
    /// <summary>
    /// Out is the default value, so the boss is in it before StartGame. Advance has no case for Out
    /// or dead, so in those states it does nothing.
    /// </summary>
    public enum Boss03State
    {
        Out = 0,
        Walking,
        Spawning,
        Hittable,
        Following,
        dead
    }


    /// <summary>
    /// Waves for the mole phase are picked by difficulty, and StartGame takes the largest
    /// Difficulty in this list as the top of the scale.
    /// </summary>
    [SerializeField]
    public List<BossWaveInformation> MoleWaveInformations;
    /// <summary>
    /// Waves for the chase phase. The first point of the first pattern places the boss itself, and
    /// every other point spawns a bomb.
    /// </summary>
    public List<BossWaveInformation> BombWaveInformations;

    [Header("GameDesign")]
    public float StateDuration = 5;

    public float WalkSpeed = 10;
    public float WeakDuration = 3f;

    /// <summary>
    /// Added to the chase speed for each second of pursuit, so speed grows in a straight line: from
    /// 40 with a boost of 10 it reaches 50 after one second.
    /// </summary>
    public float FallowingSpeedBoost = 10;
    public float FollowingBaseSpeed = 40;

    [Header("Visual")]
    public GameObject ShadowRoot;

    public GameObject VisualRoot;
    public SpriteRenderer BottomMachoire;

    [Header("FXs")]
    public ParticleSystem[] FXGround;

    public BossStunEffect bossStunEffect;
    public GameObject AuraFX;
    public Transform LaunchPosition;

    [Header("Following")]
    public Transform CenterScreen;

    [Header("Taupignons")]
    public GameObject BossBomb;

    public GameObject BabyPrefab;

    [Header("achievement")]
    public int BossAchID = 21;

    private List<Boss03_Baby> m_babies;
    private Vector3 m_walkTarget;
    private float m_stateTimer;
    private Boss03State State;

    private int m_maxMoleDifficulty;
    private int m_maxBombDifficulty;

    private AmbientColorControler m_ambientColorControler;
    private WaitForEndOfFrame wait;
    /// <summary>
    /// The player's life count when a chase begins. Any drop below it ends the chase.
    /// </summary>
    private int m_lifeStartFollow = 2;
    /// <summary>
    /// True from the bite trigger until OnBite. While it is set, chase movement and bite checks are
    /// skipped.
    /// </summary>
    private bool m_bitting;
    private float m_followingSpeed;

    private Boss03State m_nextState = Boss03State.Spawning;

    private void Awake()
    {
        base.Awake();
        // The animator stays disabled from Awake until StartGame enables it.
        m_animator.enabled = false;
        wait = new WaitForEndOfFrame();
    }

    public override void StartGame()
    {
        m_animator.enabled = true;
        m_maxMoleDifficulty = 0;
        m_maxBombDifficulty = 0;

        OnSpawn();
        // Both maxima start at 0, so an empty list, or one with only negative difficulties, leaves
        // 0 and every roll uses difficulty 0.
        foreach (BossWaveInformation item in MoleWaveInformations)
        {
            m_maxMoleDifficulty = Mathf.Max(item.Difficulty, m_maxMoleDifficulty);
        }
        foreach (BossWaveInformation item in BombWaveInformations)
        {
            m_maxBombDifficulty = Mathf.Max(item.Difficulty, m_maxBombDifficulty);
        }
        m_stateTimer = StateDuration;
        State = Boss03State.Walking;
        m_animator.SetBool("Walking", true);
        PlayFX(FXGround, true);
        m_nextState = Boss03State.Spawning;
        // Needs a scene object with this tag that carries the component. The death fade writes its
        // colors to it.
        m_ambientColorControler = GameObject.FindGameObjectWithTag("AmbientColorControler").GetComponent<AmbientColorControler>();
        m_walkTarget = LaunchPosition.position;
        m_babies = new List<Boss03_Baby>();

        PlayAuraFX();
    }

    public override void Advance(float dt)
    {
        base.Advance(dt);
        if (IsDead())
        {
            return;
        }
        switch (State)
        {
            case Boss03State.Walking:
                AdvanceWalking(dt);
                break;

            case Boss03State.Spawning:
                AdvanceSpawning(dt);
                break;

            case Boss03State.Following:
                AdvanceFollowing(dt);
                break;

            case Boss03State.Hittable:
                Advancehittable(dt);
                break;
        }
    }

    private void AdvanceWalking(float dt)
    {
        Vector3 toTarget = m_walkTarget - transform.position;
        toTarget.z = 0;
        // Arrival means within 10 units in the x/y plane; z was zeroed so depth cannot block it.
        // On arrival the mole wave spawns once and the state leaves Walking.
        if (toTarget.magnitude < 10)
        {
            State = Boss03State.Spawning;
            CreateWaveMole();
            m_animator.SetBool("Walking", false);
            m_animator.SetBool("Invoke", true);
            FMODUnity.RuntimeManager.PlayOneShot("event:/FOLEYS/BOSS/FOL_Boss_Shout");
            PlayFX(FXGround, false);
        }
        else
        {
            transform.position += toTarget.normalized * WalkSpeed * dt;
        }
    }

    public void CreateWaveMole()
    {
        // Difficulty grows with lost life: fraction of life lost times (max difficulty + 1),
        // truncated. With max difficulty 2 and half life left, 0.5 * 3 = 1.5 gives difficulty 1;
        // at full life it is 0. A wave with that exact difficulty must exist, or the list is empty
        // and indexing it throws.
        int currentDifficulty = (int)((1 - RemainingLife / BaseLifePoint) * (m_maxMoleDifficulty + 1));
        List<BossWaveInformation> possibleWaves = MoleWaveInformations.Where(p => p.Difficulty == currentDifficulty).ToList();
        // Random.value may return 1, so the index is kept on the last entry of the list.
        BossWaveInformation waveInformation = possibleWaves[Mathf.Min((int)(UnityEngine.Random.value * possibleWaves.Count), possibleWaves.Count - 1)];

        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/FX_SkeletonPortals");
        foreach (string patternName in waveInformation.PatternNames)
        {
            Pattern pat = m_waveControler.GetPattern(patternName);

            // Each EnemyInfo under the pattern becomes one baby: ID 0 gives a mole from BabyPrefab
            // and any other ID gives a bomb.
            foreach (EnemyInfo point in pat.Infos.GetComponentsInChildren<EnemyInfo>())
            {
                GameObject babyObject = null;
                if (point.EnemyID == 0)
                {
                    babyObject = Instantiate(BabyPrefab, point.transform.localPosition + CenterScreen.position, Quaternion.identity);
                }
                else
                {
                    babyObject = Instantiate(BossBomb, point.transform.localPosition + CenterScreen.position, Quaternion.identity);
                }

                // Both prefabs must carry a Boss03_Baby component.
                Boss03_Baby baby = babyObject.GetComponent<Boss03_Baby>();
                baby.Ninja = m_ninja;
                // Every baby waits 2 seconds before it emerges. Moles then stay up for at most the
                // wave's PatternSpacing instead of their own UpDuration.
                baby.SpawnDelay = 2;
                baby.OverridedUpDuration = waveInformation.PatternSpacing;
                m_babies.Add(baby);
            }
        }
    }

    private void AdvanceSpawning(float dt)
    {
        bool onlyBomb = true;

        // The loop walks backward so that RemoveAt on a destroyed entry does not skip the next
        // one.
        for (int i = m_babies.Count - 1; i >= 0; i--)
        {
            var baby = m_babies[i];
            if (baby == null)
            {
                m_babies.RemoveAt(i);
                continue;
            }
            // A live baby that reaches the end goes to the level controller, and the tick stops
            // there, leaving lower-index babies unadvanced this frame.
            if (baby.ReachEnd() && !baby.IsDead())
            {
                m_levelControler.OnSkeletonReachedEnd(baby);
                return;
            }
            // onlyBomb stays true only if every remaining baby is a bomb. In that case all of them
            // are force-killed together, so the phase ends once no mole is left.
            onlyBomb &= baby.IsBomb;
            baby.Advance(dt);
        }

        if (onlyBomb)
        {
            KillSekeletonOnLength();
        }

        // Once every baby has been destroyed, the bomb wave spawns and the chase starts. It begins
        // after a 2-second wait, at FollowingBaseSpeed, with the player's current life recorded.
        if (m_babies.Count == 0)
        {
            CreateWave();
            m_stateTimer = 2;
            m_followingSpeed = FollowingBaseSpeed;
            State = Boss03State.Following;
            m_lifeStartFollow = m_levelControler.GetLifePoint();
            m_animator.SetBool("Invoke", false);
        }
    }

    public void CreateWave()
    {
        // Uses the same truncated formula as the mole wave, scaled by the bomb maximum: with a
        // maximum of 3 and a quarter of the life lost, 0.25 * 4 gives difficulty 1. The same rule
        // applies here: a wave with that exact difficulty must exist.
        int currentDifficulty = (int)((1 - RemainingLife / BaseLifePoint) * (m_maxBombDifficulty + 1));
        List<BossWaveInformation> possibleWaves = BombWaveInformations.Where(p => p.Difficulty == currentDifficulty).ToList();
        BossWaveInformation waveInformation = possibleWaves[Mathf.Min((int)(UnityEngine.Random.value * possibleWaves.Count), possibleWaves.Count - 1)];

        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/FX_SkeletonPortals");
        for (int patternindex = 0; patternindex < waveInformation.PatternNames.Count; patternindex++)
        {
            string patternName = waveInformation.PatternNames[patternindex];
            Pattern pat = m_waveControler.GetPattern(patternName);

            for (int pointIndex = 0; pointIndex < pat.Infos.GetComponentsInChildren<EnemyInfo>().Length; pointIndex++)
            {
                EnemyInfo point = pat.Infos.GetComponentsInChildren<EnemyInfo>()[pointIndex];
                // The very first point spawns nothing. It moves the boss there, so the chase
                // begins from that spot.
                if (patternindex == 0 && pointIndex == 0)
                {
                    transform.position = point.transform.localPosition + CenterScreen.position;
                }
                else
                {
                    GameObject babyObject = Instantiate(BossBomb, point.transform.localPosition + CenterScreen.position, Quaternion.identity);
                    // No up-duration override is set, because bombs return from Advance before the
                    // digger timing would use one.
                    Boss03_Baby baby = babyObject.GetComponent<Boss03_Baby>();
                    baby.Ninja = m_ninja;
                    baby.SpawnDelay = 2;
                    m_babies.Add(baby);
                }
            }
        }
    }

    private void AdvanceFollowing(float dt)
    {
        // If the player loses any life during the chase, it ends at once: the boss walks back and
        // the bombs are killed half a second later.
        if (m_levelControler.GetLifePoint() < m_lifeStartFollow)
        {
            StopFollowState();
            return;
        }

        for (int i = m_babies.Count - 1; i >= 0; i--)
        {
            var baby = m_babies[i];
            if (baby == null)
            {
                m_babies.RemoveAt(i);
                continue;
            }
            baby.Advance(dt);
        }

        // With every bomb gone the boss walks back to spawn moles again, and input is unlocked in
        // case a bite had locked it.
        if (m_babies.Count == 0)
        {
            State = Boss03State.Walking;
            m_animator.SetBool("Walking", true);
            PlayFX(FXGround, true);
            m_walkTarget = LaunchPosition.position;
            m_ninja.LockInput(false);
            return;
        }

        // The timer starts at 2 from AdvanceSpawning. The boss waits, starts its walk animation
        // when the timer crosses 1, and moves once it is below 0.
        m_stateTimer -= dt;
        if (!m_bitting)
        {
            Vector3 ninjaToMe = m_ninja.transform.position - transform.position;
            // True on exactly one tick, the one where the timer passes 1: with dt 0.02 it goes
            // from 1.01 to 0.99.
            if (m_stateTimer < 1 && m_stateTimer + dt >= 1)
            {
                m_animator.SetBool("Walking", true);
                PlayFX(FXGround, true);
            }

            if (m_stateTimer < 0)
            {
                // The step is capped at the remaining distance so the boss lands on the player
                // instead of passing them. The speed then grows by FallowingSpeedBoost per second.
                float delta = Mathf.Min(m_followingSpeed * dt, ninjaToMe.magnitude);
                transform.position += ninjaToMe.normalized * delta;
                m_followingSpeed += FallowingSpeedBoost * dt;
            }
            // Within 5 units, once the wait is over, the player is locked and set idle, the boss
            // snaps onto them and the bite starts. The outcome is settled in OnBite.
            if (ninjaToMe.magnitude < 5 && m_stateTimer < 0)
            {
                m_ninja.LockInput(true);
                m_ninja.SetToIdle();
                BottomMachoire.sortingLayerName = "Front";
                m_bitting = true;
                transform.position = m_ninja.transform.position;
                m_animator.SetTrigger("Bite");
                PlayFX(FXGround, false);
            }
            else
            {
                // Otherwise the boss bites the first bomb whose collider radius contains the boss
                // position, and that bomb's collider is disabled. This check also runs during the
                // wait, because it is not gated on the timer.
                foreach (Boss03_Baby baby in m_babies)
                {
                    ninjaToMe = baby.transform.position - transform.position;
                    if (ninjaToMe.magnitude < baby.GetComponent<CircleCollider2D>().radius)
                    {
                        BottomMachoire.sortingLayerName = "Front";
                        m_bitting = true;
                        transform.position = baby.transform.position;
                        m_animator.SetTrigger("Bite");
                        baby.GetComponent<Collider2D>().enabled = false;
                        PlayFX(FXGround, false);
                        break;
                    }
                }
            }
        }
    }

    public void OnBite()
    {
        // Clearing the flag first lets AdvanceFollowing resume if neither case below matches, and
        // the boss then keeps chasing.
        m_bitting = false;
        Vector3 ninjaToMe = m_ninja.transform.position - transform.position;
        // If the player is still within 5 units, they take a hit and input unlocks. The boss walks
        // back, and the bombs are killed after 0.5 s.
        if (ninjaToMe.magnitude < 5)
        {
            transform.position = m_ninja.transform.position;
            State = Boss03State.Walking;
            m_animator.SetBool("Walking", true);
            PlayFX(FXGround, true);
            m_walkTarget = LaunchPosition.position;

            StartCoroutine(KillBabyCoroutine());
            m_ninja.OnHit();
            m_ninja.LockInput(false);
            return;
        }
        foreach (Boss03_Baby baby in m_babies)
        {
            ninjaToMe = baby.transform.position - transform.position;
            // Otherwise the first bomb within 5 units is force-killed, and the boss becomes
            // hittable for WeakDuration with its own collider on.
            if (ninjaToMe.magnitude < 5)
            {
                State = Boss03State.Hittable;
                bossStunEffect.gameObject.SetActive(true);
                GetComponent<Collider2D>().enabled = true;
                PreCollided = false;
                m_animator.SetBool("Hittable", true);
                m_animator.SetBool("Walking", false);
                PlayFX(FXGround, false);
                // The stun ends early once life falls below this. For example, life 100 of 100
                // with LifeLoseThresohld 20 gives 100 - 20 * 100 / 100 = 80.
                m_minPointThreshold = RemainingLife - LifeLoseThresohld * BaseLifePoint / 100;
                baby.ForceHit(null, int.MaxValue);
                StartCoroutine(KillBabyCoroutine());
                m_stateTimer = WeakDuration;
                break;
            }
        }
    }

    private void StopFollowState()
    {
        State = Boss03State.Walking;
        m_animator.SetBool("Walking", true);
        PlayFX(FXGround, true);
        m_walkTarget = LaunchPosition.position;
        m_ninja.LockInput(false);
        // Same reset as the other exits from the chase. The remaining bombs are cleared half a
        // second later.
        StartCoroutine(KillBabyCoroutine());
    }

    private IEnumerator KillBabyCoroutine()
    {
        // After the delay, every live baby is force-killed and the jaw goes back to the Default
        // layer, undoing the Front layer set at bite time. Several exits start this coroutine, and
        // a second run skips babies that are already dead.
        yield return new WaitForSeconds(0.5f);
        KillSekeletonOnLength();
        BottomMachoire.sortingLayerName = "Default";
    }

    private void Advancehittable(float dt)
    {
        m_stateTimer -= dt;
        // The stun ends when WeakDuration runs out or enough life has been taken. The collider
        // goes off again so strikes stop counting, and the boss walks back to spawn a new mole
        // wave.
        if (m_stateTimer < 0 || RemainingLife < m_minPointThreshold)
        {
            GetComponent<Collider2D>().enabled = false;
            m_animator.SetBool("Hittable", false);
            State = Boss03State.Walking;
            m_animator.SetBool("Walking", true);
            PlayFX(FXGround, true);

            bossStunEffect.Close();
            m_walkTarget = LaunchPosition.position;
        }
    }

    public override void KillSekeletonOnLength()
    {
        // Force-hits each live baby with int.MaxValue and skips destroyed ones without removing
        // them. Removal happens only in the Advance loops.
        for (int i = m_babies.Count - 1; i >= 0; i--)
        {
            if (m_babies[i] == null)
            {
                continue;
            }
            if (!m_babies[i].IsDead())
            {
                m_babies[i].ForceHit(null, int.MaxValue);
            }
        }
    }

    public override void OnCollid(Ninja ninja)
    {
        // Contacts reach the base handling only while stunned; in every other state the boss
        // ignores them.
        if (!Hittable())
        {
            return;
        }
        base.OnCollid(ninja);
    }

    public override void OnPreDashCollid(Ninja ninja, bool predash = true)
    {
        if (!Hittable())
        {
            return;
        }
        base.OnPreDashCollid(ninja, predash);
    }

    public override void OnDeath(Ninja ninja)
    {
        // Base death handling runs first. Then the stun and aura visuals close, the fade starts
        // and the boss achievement counter goes up by one.
        base.OnDeath(ninja);
        bossStunEffect.Close();
        StopAuraFX();
        StartCoroutine(DeathCoroutine());
        AchievementManager.UpdateStaticAchievement(BossAchID, 1);
    }

    private IEnumerator DeathCoroutine()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/FX_BossDeath");
        Instantiate(DestroyFX, this.transform.position, Quaternion.identity);
        foreach (var part in m_Parts)
        {
            TweenColorSprite.AddTween(part.gameObject, Color.black, Color.white, 2);
        }

        Color startColor = new Color(1, 1, 1, 1);
        Color deathColor = new Color(0.6f, 0.4f, 0.6f, 1);
        float value = 0;
        // Color.Lerp clamps its parameter to 1, so the color reaches deathColor after one second
        // and holds it for the remaining three.
        while (value < 4)
        {
            m_ambientColorControler.multiplicativeColor = Color.Lerp(startColor, deathColor, value);
            m_ambientColorControler.ApplyColor();
            value += Time.deltaTime;

            yield return wait;
        }
        m_ambientColorControler.multiplicativeColor = deathColor;
        m_ambientColorControler.ApplyColor();

        m_ninja.InstantGiveSkull(20, 50, this.transform.position);
        VisualRoot.SetActive(false);
        ShadowRoot.SetActive(false);

        // The color fades back over about one second, from deathColor at 1 to startColor at 0.
        value = 1;
        while (value > 0)
        {
            m_ambientColorControler.multiplicativeColor = Color.Lerp(startColor, deathColor, value);
            m_ambientColorControler.ApplyColor();
            value -= Time.deltaTime;

            yield return wait;
        }
        m_ambientColorControler.multiplicativeColor = startColor;
        m_ambientColorControler.ApplyColor();
        GameCenterManager.SubmitAchievement(100, AchievementID);
        yield return new WaitForSeconds(2);

        DestroySkull();
    }

    public override void OnStrike(Ninja ninja)
    {
        // Only strikes during the stun count, and each one flashes the parts white for 0.1 s.
        if (Hittable())
        {
            StartCoroutine(HittedCoroutine());
            base.OnStrike(ninja);
        }
    }

    private IEnumerator HittedCoroutine()
    {
        // Sets every part white, waits at least 0.1 s in end-of-frame steps, then sets every part
        // black rather than restoring an earlier color.
        foreach (SpriteRenderer spr in m_Parts)
        {
            spr.color = new Color(1, 1, 1, 1);
        }
        float timer = 0;
        while (timer < 0.1f)
        {
            timer += Time.deltaTime;
            yield return wait;
        }
        foreach (SpriteRenderer spr in m_Parts)
        {
            spr.color = new Color(0, 0, 0, 1);
        }
    }

    public bool Hittable()
    {
        return State == Boss03State.Hittable;
    }

    private void PlayFX(ParticleSystem[] pSystem, bool play)
    {
        if (play)
        {
            for (int i = 0; i < pSystem.Length; i++)
            {
                // Passing false plays or stops each system on its own, leaving its child particle
                // systems untouched.
                pSystem[i].Play(false);
            }
        }
        else
        {
            for (int i = 0; i < pSystem.Length; i++)
            {
                pSystem[i].Stop(false);
            }
        }
    }

    public void PlayAuraFX()
    {
        // The null check lets a boss have no aura assigned.
        if (AuraFX != null)
        {
            AuraFX.SetActive(true);
        }
    }

    public void StopAuraFX()
    {
        if (AuraFX != null)
        {
            AuraFX.SetActive(false);
        }
    }
}
