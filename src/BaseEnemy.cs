/*
 * Base behaviour for enemies stepped by an owning pattern. Advance, called with the pattern's time
 * step, counts down invulnerability, pulls off-screen enemies down into view and otherwise calls
 * the overridable Move. Ninja contacts arrive through OnCollid, OnStrike or KunaiHit; each
 * subtracts life in ForceHit and plays hit feedback, and OnStrike awards score and combos through
 * AddScore when a strike kills. Death either destroys the object at once or fires the animator's
 * Death trigger. OnSpawn must run before the enemy moves or can be hurt through OnHit.
 */
using UnityEngine;

public class BaseEnemy : MonoBehaviour, iNinjaCollider
{
    public float Speed          = 0.0f;

    public int BaseLifePoint = 1;
    public int Strength     = 1;
    public int ScoreValue   = 10;
    [Header ("Parameter")]
    public bool Skippable   = true;
    public bool GiveComboOnHit = false;
    
    public bool BasicMoveOutScreen = true;

    [HideInInspector]
    public bool FixInWorld = false;

    [Header("FX")]
    public ParticleSystem DeathFX;
    public Transform FXRoot;

    [HideInInspector]
    public bool MustSkipFrame   = false;
    [HideInInspector]
    public bool PreCollided     = false;
    
    [Header("Sounds")]
    [FMODUnity.EventRef] public string WalkSound = "event:/FOLEYS/ENEMIES/SKELETONS/FOL_Skeletons_Walk";
    [FMODUnity.EventRef] public string HitSound = "event:/FOLEYS/ENEMIES/SKELETONS/FOL_Skeletons_Hit";
    
    protected RuntimePattern m_ParentPattern;

    [Header("Achievement")]
    public int NindashAchievementID = 0;

    public bool GiveBaseSkeletonAchievement = true;

    [HideInInspector]
    public DepthSorter Sorter;

    Vector3 m_myDown = new Vector3(0, -1f, 0);
    protected Camera m_mainCamera;
    protected int m_lifePoint;
    /// <summary>
    /// Starts at 10, so OnHit ignores the enemy until OnSpawn sets it to -1; Advance returns before
    /// counting it down while the enemy is unspawned. ForceHit and KunaiHit skip this check.
    /// </summary>
    protected float InvulnerableFor = 10.0f;

    protected Animator m_animator;
    protected bool m_spawned;

    protected virtual void Awake()
    {
        m_lifePoint = BaseLifePoint;
        m_animator = GetComponent<Animator>();
        Sorter = GetComponent<DepthSorter>();
    }

    // Start is called before the first frame update
    protected void Start()
    {
        PoolManager root = GameObject.FindWithTag("PoolManager").GetComponent<PoolManager>();
    }

    public bool IsDecor()
    {
        return false;
    }

    virtual public void Initialise(RuntimePattern pattern)
    {
        m_ParentPattern = pattern;
    }

    #region Actions
    virtual public void Advance(float dt)
    {
        if(m_animator != null)
        {
            // Matches animation playback to the pattern's step: a dt of 0.008 against a frame
            // deltaTime of 0.016 gives speed 0.5.
            m_animator.speed = dt / Time.deltaTime;
        }

        if(m_spawned == false) return;
        InvulnerableFor -= dt;
        MustSkipFrame = false;
        if(IsDead() == true) return;

        // Above the top of the view (viewport y over 1.1), the enemy falls at a fixed 30 units per
        // second instead of Speed, with depth sorting off, until it comes into view.
        if (ViewportPosition().y > 1.1f && BasicMoveOutScreen)
        {
            if (Sorter != null)
                Sorter.enabled = false;
            transform.position += m_myDown * dt * 30;
            return;
        }
        else if(Sorter != null && Sorter.enabled == false) Sorter.enabled = true;
        
        Move(dt);
    }

    public void OnSpawn()
    {
        m_spawned = true;
        InvulnerableFor = -1;
    }

    virtual protected void Move(float dt)
    {
        transform.position += m_myDown * dt * Speed;
    }

    virtual public bool IsDead()
    {
        return m_lifePoint <= 0;
    }

    public virtual void OnHit(Ninja ninja, int strenght = 1)
    {
        // A living enemy loses its pre-dash flag on any hit attempt, even one that invulnerability
        // then blocks.
        if (m_lifePoint > 0)
            PreCollided = false;

        if (InvulnerableFor > 0) return;
        ForceHit(ninja, strenght);
    }

    public void TryPlayWalkSound()
    {
        if (ViewportPosition().y < 1.0f)
        {
            if(m_ParentPattern != null)
            {
                m_ParentPattern.TryPlayWalkSound(WalkSound);
            }
            else
            {
                FMODUnity.RuntimeManager.PlayOneShot(WalkSound);
            }
        }
    }

    public void ForceHit(Ninja ninja, int strenght)
    {
        //Hit FX
        PlayHitFeedback(ninja);

        // Only hits that the enemy survives give a zero-score combo step: with 3 life and strength
        // 1 the step is added, with 1 life it is not.
        if (GiveComboOnHit && m_lifePoint > strenght)
        {
            AddScore(ninja, 0, false);
        }

        m_lifePoint -= strenght;
        // This short window keeps OnHit from landing again within 0.05 seconds of this hit.
        InvulnerableFor = 0.05f;

        if (m_lifePoint <= 0)
        {
            OnDeath(ninja);
        }
    }

    public void PlayHitFeedback(Ninja ninja)
    {
        FMODUnity.RuntimeManager.PlayOneShot(HitSound);

        if (ninja != null)
        {
            ninja.PlayEnemyHit(FXRoot.position);
        }

        if (m_mainCamera == null) m_mainCamera = Camera.main;
        // Each shake uses a random direction, and the main camera needs a CameraTools component.
        m_mainCamera.GetComponent<CameraTools>().Skake(4, 120, 0.3f, new Vector2(Random.value, Random.value));
    }

    public void PlayDeathFeedBack()
    {
        if(DeathFX != null)
            Instantiate(DeathFX.gameObject, FXRoot.position, new Quaternion(0,0,0,1));
    }

    virtual public void OnDeath(Ninja ninja)
    {
        // Without an animator the enemy is destroyed at once; otherwise only the Death trigger
        // fires here and DestroySkull is not called.
        if (m_animator == null)
        {
            DestroySkull();
        }
        else
        {
            // Resets the speed that Advance may have scaled, so the death animation plays at
            // normal rate.
            m_animator.speed = 1;
            GetComponent<Animator>().SetTrigger("Death");
        }
    }

    public void DestroySkull()
    {
        if (GiveBaseSkeletonAchievement)
        {
            // Every destroyed enemy with this flag counts toward achievement 1, and a positive
            // NindashAchievementID adds a second one.
            AchievementManager.UpdateStaticAchievement(1, 1);
        }

        if (NindashAchievementID > 0)
        {
            AchievementManager.UpdateStaticAchievement(NindashAchievementID, 1);
        }

        Destroy(gameObject);
    }

    virtual public void OnStrike(Ninja ninja)
    {
        if (IsDead() == true) return;
        
        OnHit(ninja);

        if(m_ParentPattern != null)
        {
            m_ParentPattern.OnStricked();
        }

        // Score is given only if this strike killed the enemy and Strength is positive.
        if (IsDead() && Strength > 0 && ninja != null)
        {
            AddScore(ninja, ScoreValue, true);
        }
    }

    // Retourne true si le kunai ne doit détruire qu'une seule fois le monstre, false si il peut passer deux fois en un wesh
    public bool KunaiHit(Ninja ninja, NinjaKunai kunai)
    {
        if(IsDead() == true)
            return false;
        
        // Unlike OnStrike, this calls ForceHit directly, so kunai hits bypass invulnerability.
        ForceHit(ninja, 1);

        if (m_ParentPattern != null)
        {
            m_ParentPattern.OnStricked();
        }

        //C'est un strike complet
        ninja.InstantGiveSkull(1, ScoreValue, transform.position);

        return true;
    }

    protected void AddScore(Ninja ninja, int score, bool willDie)
    {

        if (Strength > 0 && ninja != null)
        {
            // Returns before touching the combo when ScoreValue is zero or less, even for the
            // zero-score combo steps from ForceHit.
            if (ScoreValue <= 0) return;
            int combo = ninja.AddScore(score, 1);
            bool basicFeedBack = combo > 1;

            // A perfect combo needs a killing blow on the pattern's last hittable enemy during a
            // perfect dash, on a non-skippable enemy. It freezes the ninja briefly, shows the
            // perfect feedback, counts achievement 11 and gives combo times 2 skulls in place of
            // the normal popup.
            if (m_ParentPattern != null && willDie == true && m_ParentPattern.WasLastHittable(this) && m_ParentPattern.IsPerfectDashed() && Skippable == false)
            {
                ninja.CallFreeze(0.15f);
                basicFeedBack = false;
                m_ParentPattern.ShowPerfectCombo(transform.position);
                AchievementManager.UpdateStaticAchievement(11, 1);
                if (ninja != null)
                    ninja.InstantGiveSkull(combo * 2, transform.position);
            }

            // The ordinary combo popup appears only from the second combo step on.
            if (basicFeedBack)
            {
                GameObject p = Instantiate(ninja.ComboPrefab, transform.position, Quaternion.identity);
                p.GetComponent<ComboFeedback>().SetFeedback(combo);
            }


            // Records combo times score, so zero-score combo steps record 0.
            ninja.SetLastComboPosition(transform.position, combo * score);
        }
    }

   
    public virtual void OnCollid(Ninja ninja)
    {
        // Enemies flagged by OnPreDashCollid are not struck by a plain collision.
        if (PreCollided == false)
        {
            OnStrike(ninja);
        }
    }

    public virtual void OnPreDashCollid(Ninja ninja, bool predash = true)
    {
        PreCollided = predash;
    }

    public virtual bool IsPredashed()
    {
        return PreCollided;
    }

    public virtual bool ReachEnd()
    {
        // True once the enemy's position drops below the bottom edge of the view.
        return ViewportPosition().y < 0;
    }
    #endregion

    #region Utility
    public Vector3 ViewportPosition()
    {
        if (m_mainCamera == null) m_mainCamera = Camera.main;
        Vector3 viewPortPos = m_mainCamera.WorldToViewportPoint(transform.position);

        return viewPortPos;
    }
    #endregion

    public virtual bool GetCinematicMode()
    {
        return false;
    }

    public virtual float GetDtModifier()
    {
        return 1;
    }

    public void SetAnimatorSpeed(float speed)
    {
        m_animator.speed = speed;
    }

    public void SetInvulnerable(float time)
    {
        InvulnerableFor = time;
    }
}
