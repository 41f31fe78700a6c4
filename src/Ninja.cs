using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Main Controler of Ninja
/// Use finite state machine
/// </summary>
public class Ninja : MonoBehaviour
{
    /// <summary>
    /// Event broadcast when the score change.
    /// </summary>
    public delegate void ScoreChangeEventHandler(object sender, int value);

    /// <summary>
    /// Indicate whenever the score as changed.
    /// </summary>
    public event ScoreChangeEventHandler OnScoreChange;

    /// <summary>
    /// Ninja speed when dashing
    /// </summary>
    [Header("Controls")]
    public float Speed = 300;

    /// <summary>
    /// Speed of the ninja who glisse when the ninja his an enemy
    /// </summary>
    public float SlideSpeed = 80;

    /// <summary>
    /// Time the ninja glisse
    /// </summary>
    public float SlideDuration = 0.7f;

    /// <summary>
    /// Lenght of the glisse
    /// </summary>
    public float SlideLenght = 50;

    /// <summary>
    /// The curve (time, speed of the Ninja)
    /// normalized for time = [0, 1] and speed = [0,1]
    /// Define also the max speed
    /// </summary>
    public AnimationCurve SlideCurve;


    /// <summary>
    /// Maximum time between 2 hits to continue the combo
    /// </summary>
    [Header("GameDesign")]
    public float ComboTreshold = 0.3f;

    /// <summary>
    /// Prefab spawn when the ninja raise a combo
    /// </summary>
    [Header("Feedback")]
    public GameObject ComboPrefab;

    /// <summary>
    /// Skull prefab to give skull to player
    /// </summary>
    public GameObject Skull;

    /// <summary>
    /// Level wave controler driving the ninja
    /// </summary>
    [HideInInspector]
    public LevelWaveControler Controler;
    /// <summary>
    /// Visual of the ninja
    /// </summary>
    [Header("Sprite")]
    public NinjaVisual Visual;

    /// <summary>
    /// Visual of the VFX on the Ninja
    /// </summary>
    [Header("FX")]
    public NinjaVisualFX VisualFX;

    /// <summary>
    /// The FX to indicate that the ninja is overpowered after the click animation
    /// </summary>
    public ParticleSystem OverPoweredFX;

    /// <summary>
    /// The broken heart FX when the ninja get hit
    /// </summary>
    public GameObject BrokenHeart;
    /// <summary>
    /// The broken Shield FX when the ninja get hit
    /// </summary>
    public GameObject BrokenShield;

    /// <summary>
    /// The skull destroy FX when the ninja get hit
    /// </summary>
    public GameObject SkullDestroyFX;

    /// <summary>
    /// Smoke FX when the ninja dash
    /// </summary>
    public GameObject Smoke;

    public GameObject clickFX;

    [Header("Debug")]
    public bool GlobalSlowMotion = true;

    /// <summary>
    /// Current State of the Ninja
    /// </summary>
    [HideInInspector]
    public NinjaState State;

    /// <summary>
    /// Action triggered when the ninja dash to the target.
    /// </summary>
    [HideInInspector]
    public System.Action OnDash;
    /// <summary>
    /// Action triggered when the ninja finish a combo
    /// </summary>
    [HideInInspector]
    public System.Action OnComboEnded;

    /// <summary>
    /// If true, the next hit only breaks the shield
    /// </summary>
    [HideInInspector]
    public bool HasShield;

    /// <summary>
    /// Number of hit made during the last dash.
    /// </summary>
    private int m_lastDashHits;

    /// <summary>
    /// Prefab of the kunai throw when in Kunai mode
    /// </summary>
    [Header("Kunai")]
    public GameObject KunaiPrefb;

    private List<Ray2D> m_ray = new List<Ray2D>();
    float m_rayLength;

    /// <summary>
    /// The time when the ninja will stop whant he want to freeze the gameplay
    /// </summary>
    private float m_callFreezeDate = 0.0f;

    /// <summary>
    /// Pool of the skullDestroyFX
    /// </summary>
    private ObjectPool m_skullDestroyFXPool;
    private ObjectPool m_kunaiPool;
    private ObjectPool m_skullPool;
    private ObjectPool m_clickFXPool;
    private ObjectPool m_hitFXPool;

    /// <summary>
    /// true if can't click until end of combo
    /// </summary>
    private bool m_lockInput;

    /// <summary>
    /// Need local DT to manage the time shift (for readable dashs)
    /// </summary>
    private float m_localDT;
    /// <summary>
    /// Sliding timer
    /// </summary>
    private float SlidingTimer;
    /// <summary>
    /// Ninja sliding
    /// </summary>
    private Vector3 m_slideDirection;
    /// <summary>
    /// Ninja end of dash pos
    /// </summary>
    private Vector3 m_endDashPosition;
    /// <summary>
    /// Ninja sliding Position
    /// </summary>
    private Vector3 m_slidePosition;
    /// <summary>
    /// List of collisions waiting to be hit
    /// </summary>
    private List<NinjaCollisionInformation> m_collisionInformation;
    /// <summary>
    /// Current combo
    /// </summary>
    private int m_combo;
    /// <summary>
    /// Combo waiting timer, warning... becommend negative at rest
    /// </summary>
    private float m_comboTimer;
    /// <summary>
    /// Listen the score current to broadcast it to UI
    /// </summary>
    private int m_currentScore;
    /// <summary>
    /// If != null, skulls to collect
    /// </summary>
    private List<SkullCollectable> Skulls = null;

    /// <summary>
    /// The time before when the ninja is invicible
    /// </summary>
    private float m_invicibleDuration = -1.0f;

    /// <summary>
    /// The pos where the combo ends
    /// </summary>
    private Vector3 m_skullSpawnPosition;
    /// <summary>
    /// Store here the score to add on Skulls
    /// </summary>
    private int m_scoreToAdd;

    /// <summary>
    /// Keep the current wave type
    /// </summary>
    private WaveType m_waveType;

    private List<Vector3> m_touchedPoints;

    /// <summary>
    /// Contain current kunai projectiles 
    /// </summary>
    private List<NinjaKunai> m_kunais;
    [Header("Hits")]
    public List<GameObject> EnemyHits;
    [Header("Aura")]
    public List<GameObject> Aura;
    /// <summary>
    /// If true, avoid double hit.
    /// </summary>
    private bool m_preventDoubleHit;

    private Collider2D m_collider;
    private Camera m_mainCamera;


    /// <summary>
    /// Init the ninja
    /// </summary>
    private void Awake()
    {
        // Cached because dashing turns this collider off and most state changes turn it back on.
        m_collider = GetComponent<Collider2D>();
        // The shield flag is read once and cleared, so it applies to this ninja only and not to
        // the next one created.
        HasShield = GlobalsVariables.NeedShield;
        GlobalsVariables.NeedShield = false;
        State = NinjaState.Normal;
        Visual.SetControler(this);
        VisualFX.SetControler(this);
        VisualFX.trailSpeedTreshold = SlideSpeed;

        m_collisionInformation = new List<NinjaCollisionInformation>();
        m_touchedPoints = new List<Vector3>();
        // Skin changes reach this ninja through the visual's callback, which also updates the FX
        // and the material.
        Visual.OnChangeSkin = new NinjaVisual.ChangeSkinMethode(OnSkinChanged);
    }
    [HideInInspector]
    public float xBorderLimit;
    /// <summary>
    /// Initialise position for sliding of ninja
    /// </summary>
    public void Initialise()
    {
        PoolManager poolManager = GameObject.FindWithTag("PoolManager").GetComponent<PoolManager>();
        m_skullDestroyFXPool = poolManager.GetPool(SkullDestroyFX);
        m_kunaiPool = poolManager.GetPool(KunaiPrefb);
        m_skullPool = poolManager.GetPool(Skull);
        m_clickFXPool = poolManager.GetPool(clickFX);
        m_hitFXPool = poolManager.GetPool(GetCurentHit());
        m_mainCamera = Camera.main;
        // Aura index 0 means no aura; any other index picks an entry of Aura, which must hold that
        // many items.
        if(SaveManagerFX.GetCurentAura > 0)
        {
            GameObject newAura = Instantiate(Aura[SaveManagerFX.GetCurentAura], Visual.transform);
            newAura.transform.localPosition = Vector3.zero;
            newAura.GetComponent<RendererDepthModifier>().ParentRenderer = Visual.GetSpriteRenderer();
        }
    }
    /// <summary>
    /// Index comes from the saved FX choice, so EnemyHits needs an entry for every selectable
    /// value.
    /// </summary>
    public GameObject GetCurentHit()
    {
        return EnemyHits[SaveManagerFX.GetCurentFX];
    }
    /// <summary>
    /// Raised when the skin is changed.
    /// </summary>
    /// <param name="skin"></param>
    public void OnSkinChanged(NinjaSkin skin)
    {
        VisualFX.OnSkinChanged(skin);
        Visual.SetMaterial(skin.material);
    }

    /// <summary>
    /// Modify the mode of the ninja to trigger different kind of gameplay interaction
    /// </summary>
    /// <param name="type"></param>
    public void SetMode(WaveType type)
    {
        m_waveType = type;

        if (type == WaveType.KunaiTime)
        {
            //start shooting Kunai
            StartCoroutine(PlayTP());
        }
        else
        {
            //switch back to dash mode.
            if (m_kunais != null)
            {
                // Walks backwards because destroyKunai removes the entry from m_kunais.
                for (int i = m_kunais.Count - 1; i >= 0; i--)
                {
                    destroyKunai(m_kunais[i]);
                }
            }
        }
    }
    /// <summary>
    /// Hides the ninja for 0.2 s between two smoke puffs, then returns to idle with the collider
    /// on.
    /// </summary>
    public IEnumerator PlayTP()
    {
        State = NinjaState.Hidden;
        Instantiate(Smoke, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(0.2f);
        Instantiate(Smoke, transform.position, Quaternion.identity);
        SetToIdle();
        State = NinjaState.Normal;
        m_collider.enabled = true;
    }

    /// <summary>
    /// Call when the game is paused
    /// </summary>
    public void AdvancePause()
    {
        Visual.CheckChangeSkin();
    }
    /// <summary>
    /// Called during Update of Controler. Modify the ninja.
    /// </summary>
    /// <param name="dt">Time elapsed since the last Frame</param>
    public void Advance(float dt)
    {
        // Any other wave type leaves the ninja unchanged for the frame.
        switch (m_waveType)
        {
            case WaveType.Normal:
                AdvanceNormal(dt);
                break;
            case WaveType.KunaiTime:
                AdvanceKunaiTime(dt);
                break;
        }
    }
    /// <summary>
    /// Advance the logic in Kunai mode.
    /// </summary>
    /// <param name="dt"></param>
    void AdvanceKunaiTime(float dt)
    {
        // Kunai mode runs at full local speed and skips the dash movement and combo timer.
        m_localDT = 1;
        m_invicibleDuration -= dt;

        Visual.Advance(dt);
        VisualFX.Advance(dt);

        AdvanceSkulls(dt);
        if (!m_lockInput && InputManager.instance.Pressed)
        {
            var worldpos = m_mainCamera.ScreenToWorldPoint(InputManager.instance.MousePressPosition);
            Visual.SetStrike();
            ThrowKunai(worldpos);
            
        }
        // Created here as well as in ThrowKunai, so the loop below always has a list.
        if (m_kunais == null)
        {
            m_kunais = new List<NinjaKunai>();
        }
        // Backwards because a kunai that leaves the screen removes itself while the loop runs.
        for (var i = m_kunais.Count - 1; i >= 0; i--)
        {
            var kunai = m_kunais[i];
            kunai.Advance(dt);
        }
    }

    /// <summary>
    /// Advance the logic in dash mode
    /// </summary>
    /// <param name="dt"></param>
    void AdvanceNormal(float dt)
    {
        AdvanceSkulls(dt);
        m_invicibleDuration -= dt;
        if (SlidingTimer > 0 && State == NinjaState.Sliding)
        {
            SlidingTimer -= dt;
            if (SlidingTimer < 0)
            {
                SetToIdle();
            }
        }
        // Fires once, on the frame the timer crosses zero. The timer then keeps going negative at
        // rest, so this cannot repeat until a new hit sets it back to ComboTreshold.
        if(m_comboTimer >= 0 && m_comboTimer - dt < 0)
        {
            GiveSkulls();
        }
        m_comboTimer -= dt;

        // Taps are queued, so taps made during a dash are replayed one by one once it ends.
        if (!m_lockInput && InputManager.instance.Pressed)
        {
            var worldpos = m_mainCamera.ScreenToWorldPoint(InputManager.instance.MousePressPosition);
            m_touchedPoints.Add(worldpos);

            m_clickFXPool.ActivatePooledObject(new Vector3(worldpos.x, worldpos.y, 0), Quaternion.identity);

        }
        // Starts at most one queued dash per frame, and only when no dash is in progress.
        if (State != NinjaState.Dashing && m_touchedPoints.Count > 0)
        {
            CreateDash(m_touchedPoints[0]);
            // A new dash during an active freeze ends that freeze, so chained taps are not slowed.
            if (Time.realtimeSinceStartup < m_callFreezeDate)
            {
                //cancel it because new dash has been done.
                Controler.CancelFreeze();
            }
            Visual.SetRotation(m_slideDirection);
            VisualFX.OnDash(m_slideDirection);
            m_touchedPoints.RemoveAt(0);
        }

        // Strikes are collected first and applied after the loop, so OnStrike callbacks that add
        // or cancel collisions cannot disturb the list being walked.
        List<iNinjaCollider> colliders = new List<iNinjaCollider>();
        for (var i = m_collisionInformation.Count - 1; i >= 0; i--)
        {
            m_collisionInformation[i].Delay -= dt;
            if (m_collisionInformation[i].Delay < 0)
            {
                if (State == NinjaState.Dashing)
                {
                    if (!m_collisionInformation[i].Collider.IsDecor())
                    {
                        // Freezes only when the ninja is below 80% of screen height.
                        Vector3 viewportPosition = m_mainCamera.WorldToViewportPoint(transform.position);
                        if (viewportPosition.y < 0.8f)
                        {
                            CallFreeze(0.5f);
                        }
                    }
                    Visual.SetStrike();
                }
                colliders.Add(m_collisionInformation[i].Collider);
                FMODUnity.RuntimeManager.PlayOneShot(Visual.Skin.SlashSound);
                m_collisionInformation.RemoveAt(i);
            }
        }
        for (var i = colliders.Count - 1; i >= 0; i--)
        {
            colliders[i].OnStrike(this);
        }

        {
            // Eases local time back to 1 at 5 per second, clamped to [0.1, 1]. For example, from
            // 0.1 it reaches 1 after about 0.18 s.
            m_localDT = Mathf.Clamp(m_localDT + Time.deltaTime * 5, 0.1f, 1);
            float real_dt = dt;
            // Local time scales movement only when GlobalSlowMotion is off.
            if (!GlobalSlowMotion)
            {
                real_dt = dt * m_localDT;
            }

            if (m_slideDirection.magnitude > 0)
            {
                var speed = Speed;
                if (State == NinjaState.Sliding)
                {
                    // While sliding, speed is capped by SlideSpeed times the curve, evaluated at
                    // the seconds of sliding left, never above Speed.
                    speed = Mathf.Clamp(speed, 0, (SlideSpeed * SlideCurve.Evaluate(SlidingTimer)));

                }
                VisualFX.SetFXsFromSpeed(speed);
                MoveToPosition(m_slideDirection, speed * real_dt);
            }
        }

        Visual.Advance(dt);
        VisualFX.Advance(dt);


    }

    /// <summary>
    /// Advance skulls if any
    /// </summary>
    /// <param name="dt"></param>
    void AdvanceSkulls(float dt)
    {
        if (Skulls == null)
            return;
        for (int i = Skulls.Count - 1; i >= 0; i--)
        {
            var skull = Skulls[i];
            skull.Advance(dt);
        }
    }


    /// <summary>
    /// Only advance the visual. Use when hit.
    /// </summary>
    /// <param name="dt"></param>
    public void AdvanceVisualOnly(float dt)
    {
        Visual.Advance(dt);
    }
    /// <summary>
    /// Create a kunai at the current position and throw it at direction
    /// </summary>
    /// <param name="clicWorldPoint"></param>
    void ThrowKunai(Vector3 clicWorldPoint)
    {
        FMODUnity.RuntimeManager.PlayOneShot(Visual.Skin.ShurikenFX);

        // Flattened to the ninja's z so the direction stays in the 2D plane.
        clicWorldPoint.z = transform.position.z;
        Vector3 direction = (clicWorldPoint - transform.position).normalized;
        var kunaiObject = m_kunaiPool.ActivatePooledObject(transform.position, Quaternion.identity);

        // Each throw ends the current combo and counts as a dash for listeners.
        if(OnComboEnded != null)
        {
            OnComboEnded();
        }

        if(OnDash != null)
        {
            OnDash();
        }

        if(m_kunais == null)
        {
            m_kunais = new List<NinjaKunai>();
        }
        var ninjaKunai = kunaiObject.GetComponent<NinjaKunai>();
        ninjaKunai.Initialise(this, direction);
        m_kunais.Add(ninjaKunai);

        m_ray.Clear();
        Ray2D r = new Ray2D(transform.position, direction);
        // Only the debug ray drawn in Update uses this fixed length.
        m_rayLength = 100;
        m_ray.Add(r);

    }

    /// <summary>
    /// Call when a kuani miss a target
    /// </summary>
    public void OnFailKunai()
    {
        // A missed kunai ends the combo and pays out its skulls.
        GiveSkulls();
    }
    /// <summary>
    /// destroy the kunai
    /// </summary>
    /// <param name="ninjaKunai"></param>
    public void destroyKunai(NinjaKunai ninjaKunai)
    {
        // Pooled objects are deactivated, not destroyed, so the pool can reuse them.
        m_kunais.Remove(ninjaKunai);
        ninjaKunai.gameObject.SetActive(false);
    }
    /// <summary>
    /// Create the dash to the clicWorldPoint. Check every thing on the dash path.
    /// </summary>
    /// <param name="clicWorldPoint">destination</param>
    void CreateDash(Vector3 clicWorldPoint)
    {

        m_slidePosition = clicWorldPoint;
        m_slidePosition.z = transform.position.z;
        // A tap on the ninja's own position starts no dash and keeps the current state.
        if ((m_slidePosition - transform.position).magnitude < float.Epsilon)
        {
            Debug.Log("Min Dash");
            return;
        }
        FMODUnity.RuntimeManager.PlayOneShot(Visual.Skin.DashSound);

        if(OnDash != null)
        {
            OnDash();
        }


        // Pending strikes from an earlier dash are released before new ones are registered.
        CancelPredash();
        State = NinjaState.Dashing;
        // The trigger stays off while dashing. Hits along the path come from the raycasts below
        // instead.
        m_collider.enabled = false;

        // Short dashes are stretched to at least 40 units. For example, a tap 10 units away still
        // dashes 40 units. The ninja then slides SlideLenght further.
        float minDashlength = 40;
        float dashLength = Mathf.Max(minDashlength, (m_slidePosition - transform.position).magnitude);
        m_slideDirection = (m_slidePosition - transform.position).normalized;
        m_slidePosition = transform.position + m_slideDirection * dashLength;
        m_endDashPosition = transform.position + m_slideDirection * dashLength + m_slideDirection * SlideLenght;

        m_rayLength = (m_slidePosition - transform.position).magnitude;

        m_ray.Clear();
        List<RaycastHit2D> hitList = new List<RaycastHit2D>();

        Vector3 slideDirectionRight = new Vector3(m_slideDirection.y, -m_slideDirection.x, 0);

        // Three parallel rays, offset -3, 0 and +3 units sideways from the path, widen the sweep
        // to about 6 units.
        for (int i = 0; i < 3; ++i)
        {
            Ray2D r = new Ray2D(transform.position - slideDirectionRight * (i - 1) * 3, m_slidePosition - transform.position);
            m_ray.Add(r);
            // The same collider can appear in several rays. AddCollision skips a collider that is
            // already predashed.
            hitList.AddRange(Physics2D.RaycastAll(r.origin, r.direction, (m_slidePosition - transform.position).magnitude).ToList());
        }
        // Sorted nearest first, comparing distances truncated to whole units.
        hitList.Sort((a, b) =>
        {
            return (int)((a.collider.transform.position - transform.position).magnitude -
          (b.collider.transform.position - transform.position).magnitude);
        });

        m_lastDashHits = 0;
        foreach (var raycast in hitList)
        {
            var ninjaCollider = raycast.collider.GetComponent<iNinjaCollider>();
            if (ninjaCollider != null)
            {
                AddCollision(ninjaCollider, (raycast.collider.transform.position - transform.position).magnitude);

                if (!ninjaCollider.IsDecor())
                {
                    m_lastDashHits++;
                }
            }

        }
        // A dash that touches nothing ends the combo right away.
        if (hitList == null || hitList.Count == 0)
        {
            //give skulls.
            GiveSkulls();
        }



    }

    /// <summary>
    /// Generate the skulls for the combo
    /// Called on get hit or with Combo Timer
    /// </summary>
    private void GiveSkulls()
    {
        // Listeners are told the combo ended even when the combo is 0.
        if (OnComboEnded != null)
        {
            OnComboEnded();
        }

        if (m_combo == 0)
            return;
        // At most 20 orbs. The remaining score is split evenly and the remainder goes to the last
        // orbs, so the total is kept. For example, a score of 10 over 3 orbs gives 3, 3 and 4.
        int maxSkull = System.Math.Min(m_combo, 20);
        for (int i = 0; i < maxSkull; ++i)
        {
            int score = m_scoreToAdd / (maxSkull - i);
            m_scoreToAdd -= score;
            var skullObj = m_skullPool.ActivatePooledObject(m_skullSpawnPosition, Quaternion.identity);

            var skull = skullObj.GetComponent<SkullCollectable>();
            skull.Initialise(this, score, m_skullDestroyFXPool);
        }
        m_combo = 0;
        m_scoreToAdd = 0;
    }
    public void InstantGiveSkull(int scoreValue, Vector3 position)
    {
        InstantGiveSkull(scoreValue, 1, position);
    }
    /// <summary>
    /// These orbs are instantiated, not taken from the pool.
    /// </summary>
    public void InstantGiveSkull(int bulletCount, int scorePerBullet, Vector3 position)
    {
        for (int i = 0; i < bulletCount; ++i)
        {
            var skullObj = Instantiate(Skull, position, Quaternion.identity);

            var skull = skullObj.GetComponent<SkullCollectable>();
            skull.Initialise(this, scorePerBullet, m_skullDestroyFXPool);
        }
    }

    /// <summary>
    /// Register position and combo score to raised a few seconds after the end of the combo
    /// </summary>
    /// <param name="position"></param>
    /// <param name="scoreToAdd"></param>
    public void SetLastComboPosition(Vector3 position, int scoreToAdd)
    {
        m_skullSpawnPosition = position;
        // Adds to the score of the running combo. GiveSkulls pays it out and resets it.
        m_scoreToAdd += scoreToAdd;
    }
     
    /// <summary>
    /// After dash, the ninja could hit enemy in the path during the travel
    /// </summary>
    /// <param name="collider"></param>
    /// <param name="distance">distance between hit and the player position</param>
    public void AddCollision(iNinjaCollider collider, float distance)
    {
        // Ignores colliders already waiting for a strike, so a collider is struck once per dash.
        if (collider.IsPredashed())
            return;
        // The delay is the travel time at dash speed. For example, 60 units at Speed 300 gives 0.2
        // s.
        m_collisionInformation.Add(new NinjaCollisionInformation(collider, distance / Speed));
        collider.OnPreDashCollid(this, true);
    }

    void Update()
    {
        foreach (var r in m_ray)
        {
            Debug.DrawRay(r.origin, r.direction * m_rayLength);
        }
    }

    /// <summary>
    /// Set an invicible timer
    /// </summary>
    /// <param name="duration"></param>
    public void SetInvicibleDuration(float duration)
    {
        m_invicibleDuration = duration;
    }

    /// <summary>
    /// Return true if the Ninja is invicible (after a hit for sample)
    /// </summary>
    /// <returns></returns>
    public bool IsInvicible()
    {
        // Stays true until the timer drops below 0. The advance methods count it down every frame.
        return m_invicibleDuration >= 0;
    }

    /// <summary>
    /// Return the localDT (the shoot of the slowmo)
    /// </summary>
    /// <returns></returns>
    public float GetDT()
    {
        return m_localDT;
    }

    /// <summary>
    /// Called by the ninja to freeze the gameplay
    /// </summary>
    /// <param name="duration"></param>
    public void CallFreeze(float duration)
    {
        // Stores the real-time end of the freeze so a new dash can tell whether it is still
        // running.
        m_callFreezeDate = Time.realtimeSinceStartup + duration;
        Controler.FreezeFor(duration);
    }

    /// <summary>
    /// Apply the offest della ninja position
    /// </summary>
    /// <param name="offset"></param>
    /// <param name="speed"></param>
    private void MoveToPosition(Vector2 offset, float speed)
    {
        // The side margin grows with xBorderLimit. The bottom margin is 0.05 and the top limit is
        // 0.85 of the viewport.
        float xMargin = 0.05f+ xBorderLimit;
        float yMargin = 0.05f;

        var step = speed;
        float distanceToDashEnd = (m_endDashPosition - transform.position).magnitude;
        float distanceToSlide = (m_slidePosition - transform.position).magnitude;

        Vector3 target = new Vector3(transform.position.x + offset.x * step, transform.position.y + offset.y * step, transform.position.z);
        // When the slide point is reached, the ninja stops there this frame, turns on the collider
        // and starts sliding. A short freeze plays only if the dash hit something.
        if (distanceToSlide < step && State != NinjaState.Sliding)
        {
            target = m_slidePosition;
            m_collider.enabled = true;
            State = NinjaState.Sliding;
            step = 0;
            SlidingTimer = SlideDuration;
            Visual.Flip(offset.x < 0, false);

            if (m_lastDashHits > 0)
            {
                Controler.FreezeFor(0.05f);
            }
        }
        // Moving past the end of the slide snaps the ninja to it and ends the move.
        if (distanceToDashEnd < step)
        {
            target = m_endDashPosition;
            SetToIdle();
        }

        Vector3 viewPos = m_mainCamera.WorldToViewportPoint(target);


        // Hitting a side wall cancels horizontal motion. A move that is mostly horizontal, with a
        // vertical part under 0.7, stops completely.
        if ((viewPos.x < xMargin && m_slideDirection.x < 0) || (viewPos.x > 1 - xMargin && m_slideDirection.x > 0))
        {
            VisualFX.StopTrail();

            m_collider.enabled = true;
            m_slideDirection.x = 0;
            if(Mathf.Abs(m_slideDirection.y) < 0.7f)
            {
                m_slideDirection.y = 0;
                SetToIdle();
            }
        }

        // Hitting the bottom stops all motion.
        if(viewPos.y < yMargin && m_slideDirection.y < 0)
        {
            VisualFX.StopTrail();

            m_collider.enabled = true;
            m_slideDirection.x = 0;
            m_slideDirection.y = 0;
            SetToIdle();
        }

        // Hitting the top cancels vertical motion, and stops a mostly vertical move.
        if (viewPos.y > 0.90f - yMargin)
        {
            VisualFX.StopTrail();

            m_collider.enabled = true;
            m_slideDirection.y = 0;
            if (Mathf.Abs(m_slideDirection.x) < 0.7f)
            {
                m_slideDirection.x = 0;
                SetToIdle();
            }
        }


        // The ninja always ends up inside the margins.
        viewPos.x = Mathf.Clamp(viewPos.x, xMargin, 1 - xMargin);
        viewPos.y = Mathf.Clamp(viewPos.y, yMargin, 0.90f - yMargin);
        target = m_mainCamera.ViewportToWorldPoint(viewPos);

        transform.position = target;
    }

    /// <summary>
    /// Reset the ninja to Idle state
    /// </summary>
    public void SetToIdle()
    {
        m_collider.enabled = true;
        m_slideDirection = Vector2.zero;
        this.State = NinjaState.Normal;
        Visual.SetDefaultRotation();
        Visual.ForceChangeSprite();
        CancelPredash();
    }

    /// <summary>
    /// Cancel any PreDash register. 
    /// Because of potential spam, duplicate element may occur in m_collisionInformation
    /// Means the ninja can click enemy multiple time
    /// </summary>
    private void CancelPredash()
    {
        // Releases every pending target, including duplicates, so none stays marked as predashed.
        foreach (var c in m_collisionInformation)
        {
            c.Collider.OnPreDashCollid(this, false);
        }
        m_collisionInformation.Clear();
    }

    /// <summary>
    /// Manage aditional before hit
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Outside a dash, touching an enemy queues a strike by distance, the same way the dash
        // path does.
        if (State != NinjaState.Dashing)
        {
            var collider = other.GetComponent<iNinjaCollider>();
            if (collider != null)
            {
                AddCollision(collider, (other.transform.position - transform.position).magnitude);
            }
        }
    }

    /// <summary>
    /// Increment combo and return the current value
    /// </summary>
    /// <returns></returns>
    public int AddScore(int score, int comboValue)
    {
        // The first hit after the combo window has lapsed pays out the old combo before starting a
        // new one.
        if(m_comboTimer < 0 && m_combo > 0)
        {
            GiveSkulls();
        }
        // Kunai hits refresh the timer but never grow the combo.
        if(m_waveType != WaveType.KunaiTime)
            m_combo += comboValue;
        m_comboTimer = ComboTreshold;
        // Never below 1, so callers can use it as a multiplier.
        return System.Math.Max(1, m_combo);
    }
    /// <summary>
    /// Register the hit and notify UI
    /// </summary>
    /// <param name="scoreToAdd"></param>
    /// <param name="collect"></param>
    public void OnSkullCollectableCollid(int scoreToAdd, SkullCollectable collect)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Orbs");


        Skulls.Remove(collect);
        collect.Destroy();
        m_currentScore += scoreToAdd;
        // Collection raises OnScoreChange with the running total.
        OnScoreChange(this, m_currentScore);
    }
    /// <summary>
    /// Triggered when the minigame is sucess
    /// Add Score
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="value"></param>
    public void OnMinigameSucces(object sender, int value)
    {
        m_currentScore += value;
        OnScoreChange(this, m_currentScore);

    }
    /// <summary>
    /// Couroutine called when the minigame reached its goal
    /// </summary>
    /// <param name="giant"></param>
    /// <returns></returns>
    public IEnumerator MinigameSuccesCoroutine(GiantSkeleton giant)
    {
        // Thirteen dashes 20 units around the giant, 0.15 s apart, about 1.95 s with input locked.
        OverPoweredFX.Stop();
        float magnitude = 20;
        float dashDuration = 0.15f;
        LockInput(true);
        CreateDash(giant.transform.position + new Vector3(1, 1, 0) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(0.6f, -1f, 0f) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(-1, 0.5f, 0) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(0.3f, 1, 0) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(0, -1, 0) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(-0.5f, 0.5f, 0) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(1, 0, 0) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(-1f, -0.6f, 0f) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(0.3f, 1, 0) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(0.2f, -1f, 0f) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(-1, 1, 0) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(0, -1, 0) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        CreateDash(giant.transform.position + new Vector3(0, 1, 0) * magnitude);
        giant.PlayHitFeedback(this);
        yield return new WaitForSeconds(dashDuration);
        LockInput(false);
    }

    public IEnumerator PlayFinishPentacleAnimation(EnemyMage mage)
    {
        // A null mage ends the routine before input is locked.
        if (mage == null)
            yield break;
        mage.StopInvocation();
        yield return new WaitForSeconds(0.5f);

        LockInput(true);
        mage.SetAnimatorSpeed(0);
        State = NinjaState.Hidden;
        Instantiate(Smoke, transform.position, Quaternion.identity);
        yield return new WaitForSeconds(0.2f);

        transform.position = mage.transform.position + new Vector3(5, -10, 0);
        Instantiate(Smoke, mage.transform.position, Quaternion.identity);

        SetToIdle();
        State = NinjaState.Normal;
        m_collider.enabled = true;
        yield return new WaitForSeconds(0.5f);



        for (int i = 0; i < 20; ++i)
        {
            Visual.SetIncrementalStrike();
            mage.ForceHit(this, 1);
            mage.SetAnimatorSpeed(0);
            // The delay shortens by 0.01 s each strike, from 0.2 s down to 0.05 s at the 15th, and
            // is waited twice per strike.
            float waitTime = Mathf.Max(0.2f - i * 0.01f, 0.05f);
            yield return new WaitForSeconds(waitTime );
            yield return new WaitForSeconds(waitTime );

            // After each strike the ninja moves to a random point within 7 units sideways and up
            // to 15 units below the mage.
            var xposition = 14 * Random.value - 7;
            transform.position = mage.transform.position + new Vector3(xposition, -Random.value*15, 0);
            Visual.Flip(xposition < 0, false);

        }

        mage.SetAnimatorSpeed(1);
        yield return new WaitForSeconds(1);


        LockInput(false);
    }

    public void OnMinigameEnd()
    {
        OverPoweredFX.Stop();
    }

    /// <summary>
    /// Called when a hit is launch
    /// </summary>
    public void OnHit()
    {
        // Hits during invincibility are ignored and trigger no freeze.
        if (IsInvicible())
        {
            return;
        }

        Controler.FreezeFor(1.3f);
        StartCoroutine(HitCoroutine());
    }


    public void PlayEnemyHit(Vector3 position)
    {
        m_hitFXPool.ActivatePooledObject(position, Quaternion.identity);
    }

    /// <summary>
    /// Destroy skull and loose Skin
    /// </summary>
    /// <returns></returns>
    IEnumerator HitCoroutine()
    {
        // Blocks a second hit while one is being resolved, until the invincibility below is set.
        if (m_preventDoubleHit)
            yield break;

        m_preventDoubleHit = true;
        yield return new WaitForSeconds(0.3f);
        // A shield hit still goes through LoseLife below. The shield only changes the feedback
        // played here.
        if (HasShield)
        {

            Instantiate(BrokenShield, transform.position, Quaternion.identity);
            FMODUnity.RuntimeManager.PlayOneShot("event:/FOLEYS/PLAYER/FOL_ShieldBreak");
        }
        else
        {
            Instantiate(BrokenHeart, transform.position, Quaternion.identity);
            // The life count is read before LoseLife, so the death sound plays when no life is
            // left at this point.
            if (Controler.GetLifePoint() > 0)
            {
                FMODUnity.RuntimeManager.PlayOneShot(Visual.Skin.LooseLifeSound);
            }
            else
            {
                FMODUnity.RuntimeManager.PlayOneShot(Visual.Skin.DiesSound);
            }
        }

        yield return new WaitForSeconds(1.3f);
      
        // The combo pays out before the life is lost.
        GiveSkulls();
        Controler.LoseLife(1);
        Controler.KillSkeletonOnLenght();

        m_preventDoubleHit = false;
        SetInvicibleDuration(1);
        HasShield = false;
    }

    /// <summary>
    /// Called once when the player loose a life
    /// </summary>
    public void OnLooseLife()
    {
        Visual.Twinkle(1, 0.2f);
        SetInvicibleDuration(1);
    }

    /// <summary>
    /// Put the Ninja to dash mode directly
    /// </summary>
    /// <param name="target"></param>
    public void ForceDash(Vector3 target)
    {
        // Aims 20 units past the target so the path reaches through it.
        CreateDash(target + (target-transform.position).normalized * 20);
        Visual.SetRotation(m_slideDirection);
        VisualFX.OnDash(m_slideDirection);
        Visual.ForceAdvance();
    }

    /// <summary>
    /// Allow to disable input
    /// </summary>
    /// <param name="locked"></param>
    public void LockInput(bool locked)
    {
        m_lockInput = locked;
    }

    /// <summary>
    /// End of big dash to target. Activate overpower fx and lock gamplay
    /// </summary>
    public void FreezeToDash()
    {
        OverPoweredFX.Play();
        LockInput(true);
    }

    #region Aim Register
    /// <summary>
    /// Add a shin to the list to retreive score
    /// </summary>
    /// <param name="skullCollectable"></param>
    public void RegisterSkull(SkullCollectable skullCollectable)
    {
        // The list is created on first use. AdvanceSkulls does nothing until then.
        if (Skulls == null)
        {
            Skulls = new List<SkullCollectable>();
        }
        Skulls.Add(skullCollectable);
    }
    #endregion
}
