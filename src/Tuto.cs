/*
 * Tutorial level built on LevelWaveControler that runs a fixed script tracked by m_tutoStep. Steps
 * 0 and 2 teach combos: when the ninja slides after some kills, time slows, input locks, pointers
 * mark the living enemies, and a tap near an enemy forces a dash to it. Steps 1 and 3 wait for the
 * next wave and hide the pointers. Step 4 teaches a tap at the left edge beside the nearest enemy,
 * and step 5 a tap at the right edge. When a combo or tap-wait step's wave ends and the ninja has
 * lost life, the wave ID steps back one; otherwise the step advances. Steps 4 and 5 also advance
 * as soon as the correct tap lands.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;



public class Tuto : LevelWaveControler
{
    [Header("Tuto")]
    public List<GameObject> Pointer;
    public SpriteRenderer PointerVisual;
    public GameObject SecondSpawn;


    /// <summary>
    /// Steps run in this order: 0 and 2 are combo practice, 1 and 3 wait for a wave, 4 is the left
    /// tap and 5 is the right tap. Higher values only run the base update.
    /// </summary>
    int m_tutoStep = 0;

    BaseEnemy nearestEnemy;

    BaseEnemy m_secondKill;

    public float distanceDetection = 20;

    /// <summary>
    /// Number of living enemies first seen in the current wave. It is -1 until counted and reset
    /// when a wave ends, so the combo prompt needs at least one kill.
    /// </summary>
    int m_initialMobCount=-1;

    /// <summary>
    /// Life points at the end of the previous step. Comparing them with the UI decides whether the
    /// wave ID steps back.
    /// </summary>
    int m_previousLife = 2;

    public override void Awake()
    {
        // Records this level in StorySelection before the base Awake runs.
        StorySelection.LastLevelFinished = "Niveau0001";
        foreach (var poi in Pointer)
        {
            poi.SetActive(false);
        }
        base.Awake();
    }

    protected override IEnumerator IntroAnimation()
    {

        m_UIRoot.Prepare(LevelType, Ninja.HasShield);
        yield return Boss.PlayIntro();

        Boss.GetComponent<Animator>().SetTrigger("Jump");

        yield return new WaitForSeconds(2.0f);
        // Waves are created and their spawners advance during PREPARE. RUNNING starts 4.5 s later,
        // after the gate has closed.
        StartCoroutine(PrecreateWave());
        CreateWave();
        State = LevelState.PREPARE;

        yield return new WaitForSeconds(0.5f);
        Boss.GateAnimator.SetTrigger("Close");
        yield return new WaitForSeconds(4.0f);
        State = LevelState.RUNNING;
    }

    protected override void AdvancePrepare(float ninjaDT)
    {

        if (m_currentWave != null)
        {
            m_currentWave.AdvanceSpawner(m_localDT);
        }
        base.AdvancePrepare(ninjaDT);
    }

    protected override void UpdateRunning(float dt)
    {
        // Each check runs in turn within one call, so a step that increments m_tutoStep also lets
        // the next step's update run in the same frame.
        if (m_tutoStep == 0) UpdateComboStep(dt);
        if (m_tutoStep == 1) UpdateWaitWaveStep(dt);
        if (m_tutoStep == 2) UpdateComboStep(dt);
        if (m_tutoStep == 3) UpdateWaitWaveStep(dt);
        if (m_tutoStep == 4) UpdateLeftTapStep(dt);
        // The else pairs only with the step 5 test, so base.UpdateRunning runs every frame except
        // during step 5.
        if (m_tutoStep == 5) UpdateRightTapStep(dt);
        else base.UpdateRunning(dt);





    }

    private void UpdateComboStep(float dt)
    {
        Ninja.LockInput(false);
        
        nearestEnemy = null;

        // A null wave means the current one is finished. The ninja is locked, teleported to its
        // spawn and set idle.
        if (m_currentWave==null)
        {
            m_initialMobCount=-1;
            Ninja.LockInput(true);
            Ninja.SetToIdle();
            Ninja.StartCoroutine(Ninja.PlayTP());
            Ninja.transform.position = NinjaSpawn.position;
            // If the UI life count dropped, the wave ID steps back one. Otherwise the tutorial
            // advances and later waves spawn at SecondSpawn.
            if(m_UIRoot.GetLifePoint()<m_previousLife)
            {
                m_previousLife=m_UIRoot.GetLifePoint();
                m_currentWaveID--;
            }else{
                m_previousLife=m_UIRoot.GetLifePoint();
                m_tutoStep++;
                WaveSpawnCenter = SecondSpawn.transform;
            }
            return;
        }
        int aliveMob = 0;
        // Pointers are indexed like the enemies of the first pattern. Dead or missing enemies hide
        // their pointer, and the living enemy lowest on screen, with the smallest viewport y,
        // becomes nearestEnemy.
        for (int i = m_currentWave.AllPatterns[0].enemies.Count() - 1; i >= 0; i--)
        {
            BaseEnemy enemy = m_currentWave.AllPatterns[0].enemies.ElementAt(i);
            if (enemy == null || enemy.IsDead())
            {
                Pointer[i].SetActive(false);
            }
            else{
                aliveMob++;
                if (nearestEnemy == null || enemy.ViewportPosition().y < nearestEnemy.ViewportPosition().y)
                {
                    nearestEnemy = enemy;
                }
            }
        }


        // Example: a wave of 3 sets m_initialMobCount to 3. After one kill aliveMob is 2, so the
        // combo prompt triggers while the ninja slides.
        if(m_initialMobCount==-1 && aliveMob>0)
        {
            m_initialMobCount=aliveMob;
        }
        if (Ninja.State == NinjaState.Sliding && aliveMob > 0 && aliveMob <4 && m_initialMobCount!=aliveMob)
        {
            // Time is capped at 0.2 and normal input is locked. Only a tap within
            // distanceDetection world units of an enemy forces a dash there.
            m_maxDT = 0.2f;
            Ninja.LockInput(true) ;
            if (InputManager.instance.Pressed)
            {
                for (int i = m_currentWave.AllPatterns[0].enemies.Count() - 1; i >= 0; i--)
                {
                    BaseEnemy enemy = m_currentWave.AllPatterns[0].enemies.ElementAt(i);
                    if (enemy == null || enemy.IsDead())
                        continue;
                    Vector3 diff = UnityEngine.Camera.main.ScreenToWorldPoint(InputManager.instance.MousePressPosition) - enemy.transform.position;
                    diff.z = 0;
                    if (diff.magnitude <  distanceDetection)
                    {
                        Pointer[i].SetActive(false);
                        Ninja.ForceDash(enemy.transform.position);
                    }
                }
            }

            for (int i = Pointer.Count - 1; i >= 0; i--)
            {
                var poi = Pointer[i];
                if (poi != null)
                {
                    // During the prompt every pointer's label switches to the combo text.
                    poi.GetComponentInChildren<Text>(true).text = "Combo";
                }
                else
                {
                    Pointer[i].SetActive(false);
                }
            }
        }
        else
        {
            Ninja.LockInput(false);
            // Outside the prompt, input is given back and the time cap climbs back to 1.
            m_maxDT = Mathf.Min(m_maxDT + dt * 4f, 1f);
        }

        if (nearestEnemy != null)
        {
            // In step 0 the nearest enemy's Speed is set to 0; in step 2 it is left unchanged.
            nearestEnemy.Speed =m_tutoStep==0? 0:nearestEnemy.Speed;
            // Once the nearest enemy is below 0.8 of the viewport height, each pointer moves to
            // its enemy and fades in. A pointer only shows for a living enemy once MobPresentateur
            // has shown its illustration.
            if (nearestEnemy.ViewportPosition().y < 0.8f)
            {
                for (int i = 0; i < m_currentWave.AllPatterns[0].enemies.Count; ++i)
                {

                    var enemy = m_currentWave.AllPatterns[0].enemies[i];
                    if (enemy == null) continue;
                    Pointer[i].transform.localPosition = enemy.transform.position;
                    if (!Pointer[i].activeSelf)
                        TweenAlpha.AddTween(Pointer[i].transform.GetChild(0).gameObject,0,1,0.1f);
                    Pointer[i].SetActive(!enemy.IsDead() && MobPresentateur.HasShownIllu);
                }
            }
        }
    }


    /// <summary>
    /// As soon as the next wave exists, all pointers are hidden and the step advances.
    /// </summary>
    private void UpdateWaitWaveStep(float dt)
    {
        if (m_currentWave != null)
        {
            foreach (var poi in Pointer)
            {
                poi.SetActive(false);
            }
            m_tutoStep++;
        }
    }

    private void UpdateLeftTapStep(float dt)
    {
        Ninja.LockInput(true);

        nearestEnemy = null;

        // Same end-of-wave handling as step 0, except the ninja is dashed back to spawn instead of
        // being teleported.
        if (m_currentWave==null)
        {
            Ninja.LockInput(true);
            Ninja.ForceDash(NinjaSpawn.position);
            if(m_UIRoot.GetLifePoint()<m_previousLife)
            {
                m_previousLife=m_UIRoot.GetLifePoint();
                m_currentWaveID--;
            }else{
                m_previousLife=m_UIRoot.GetLifePoint();
                m_tutoStep++;
            }
            return;
        }
        for (int i = m_currentWave.AllPatterns[0].enemies.Count() - 1; i >= 0; i--)
        {
            BaseEnemy enemy = m_currentWave.AllPatterns[0].enemies.ElementAt(i);
            if (nearestEnemy == null || enemy.ViewportPosition().y < nearestEnemy.ViewportPosition().y)
            {
                nearestEnemy = enemy;
            }
        }

        if (nearestEnemy != null)
        {

            // When the nearest enemy passes below 0.75 of the viewport height, the pointer sits at
            // 10% from the left edge just below that enemy, and time is capped at 0.2 until a tap
            // lands within distanceDetection of the pointer.
            if (nearestEnemy.ViewportPosition().y < 0.75f)
            {
                Vector3 viewportPos = nearestEnemy.ViewportPosition();
                viewportPos.x = 0.1f;
                viewportPos.y -= 0.01f;
                Vector3 worldPos = UnityEngine.Camera.main.ViewportToWorldPoint(viewportPos);
                Pointer[0].transform.position = worldPos;
                Pointer[0].SetActive(true);
                m_maxDT = 0.2f;
                if (InputManager.instance.Pressed)
                {
                    Vector3 diff = UnityEngine.Camera.main.ScreenToWorldPoint(InputManager.instance.MousePressPosition) - Pointer[0].transform.position;
                    diff.z = 0;
                    if (diff.magnitude < distanceDetection)
                    {
                        Pointer[0].SetActive(false);
                        // A correct tap dashes the ninja to the pointer, restores time and
                        // advances the step. ReplaceNinja then puts the ninja idle on that spot
                        // 0.1 s later.
                        Ninja.ForceDash(Pointer[0].transform.position);
                        m_tutoStep++;
                        m_maxDT = 1.0f;
                        StartCoroutine(ReplaceNinja(Pointer[0].transform.position));
                    }
                }
            }

            // Below 0.4 of the viewport height the time cap becomes 0. This check comes last, so
            // it overrides a tap made in the same frame.
            if (nearestEnemy.ViewportPosition().y < 0.4f)
            {
                m_maxDT = 0f;
            }
        }
    }

    private IEnumerator ReplaceNinja(Vector3 transformPosition)
    {
        yield return new WaitForSeconds(0.1f);

        Ninja.SetToIdle();
        Ninja.transform.position = transformPosition;
    }

    private void UpdateRightTapStep(float dt)
    {
		Ninja.LockInput(true);

		nearestEnemy = null;
        // The time cap falls by dt each frame and never goes below 0.1. For example, starting from
        // 1.0 at 60 fps it reaches 0.1 after about 54 frames.
        m_maxDT=Mathf.Max(0.1f,m_maxDT-dt);

        if (m_currentWave == null)
        {
            Ninja.LockInput(true);
            Ninja.ForceDash(NinjaSpawn.position);
            // Same end-of-wave handling as step 4.
            if(m_UIRoot.GetLifePoint()<m_previousLife)
            {
                m_previousLife=m_UIRoot.GetLifePoint();
                m_currentWaveID--;
            }else{
                m_previousLife=m_UIRoot.GetLifePoint();
                m_tutoStep++;
            }
            return;
        }
        for (int i = m_currentWave.AllPatterns[0].enemies.Count() - 1; i >= 0; i--)
        {
            BaseEnemy enemy = m_currentWave.AllPatterns[0].enemies.ElementAt(i);
            if (nearestEnemy == null || enemy.ViewportPosition().y < nearestEnemy.ViewportPosition().y)
            {
                nearestEnemy = enemy;
            }
        }

        if (nearestEnemy != null)
        {
            // The pointer sits at 90% of the viewport width beside the nearest enemy. Taps only
            // count once that enemy is below 0.8 of the viewport height.
            Vector3 viewportPos = nearestEnemy.ViewportPosition();
            viewportPos.x =0.9f;
            viewportPos.y -= 0.01f;
            Vector3 worldPos = UnityEngine.Camera.main.ViewportToWorldPoint(viewportPos);
            Pointer[0].transform.position = worldPos;
            Pointer[0].SetActive(true);
            if (InputManager.instance.Pressed)
            {
                if (nearestEnemy.ViewportPosition().y < 0.8f)
                {
                    Vector3 diff = UnityEngine.Camera.main.ScreenToWorldPoint(InputManager.instance.MousePressPosition) - Pointer[0].transform.position;
                    diff.z = 0;
                    if (diff.magnitude < distanceDetection)
                    {
                        Pointer[0].SetActive(false);
                        Ninja.ForceDash(Pointer[0].transform.position);
                        m_tutoStep++;
                        // A correct tap ends the scripted steps. Input is unlocked, and from then
                        // on only the base running logic remains.
                        Ninja.LockInput(false);
                        m_maxDT = 1.0f;
                    }
                }
            }
        }
    }
}
