/*
 * Drives one pooled baby dropped by Boss02. A hit zone fades in at the target, then the baby
 * strikes and lands, hurting a nearby ninja. Most landed babies disable themselves; the one kept
 * on the ground can be struck back and flies toward the boss, calling the boss's hit or miss
 * handler. The boss arms it with StrikeAt and calls Advance each frame.
 */
using System.Collections;
using System.Collections.Generic;




using System.Linq;
using UnityEngine;

public class Boss02_Baby : BaseEnemy
{
    public GameObject SpritesRoot;
    public SpriteRenderer Shadow;

    [Header("Baby")]
    public float DistanceHitMax = 15.0f;
    /// <summary>
    /// Seconds the hit zone takes to fade in before the strike starts.
    /// </summary>
    public float CastDuration = 0.75f;

    [HideInInspector]
    public bool StayOnGround;

    public SpriteRenderer HitZone;

    [HideInInspector]
    public ObjectPool m_splosionPool = null;

    List<SpriteRenderer> m_Parts;

    protected override void Awake()
    {
        GetComponent<CircleCollider2D>().enabled = false;
        base.Awake();
        Initialise();
    }

    /// <summary>
    /// Resets all flags and hides the sprites. Pooled objects are reused, so StrikeAt runs this
    /// again on every drop.
    /// </summary>
    void Initialise()
    {
        GetComponent<CircleCollider2D>().enabled = false;
        m_lifePoint = BaseLifePoint;
        PreCollided = false;
        m_destroyed = false;
        m_movingToBoss = false;
        m_strikeStarted = false;
        m_onGround = false;
        HitZone.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        m_Parts = SpritesRoot.GetComponentsInChildren<SpriteRenderer>().ToList();
        foreach (var part in m_Parts)
        {
            part.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
    }

    bool m_destroyed = false;

    float m_phaseTimer;

    public void Advance(float dt)
    {
        if (m_destroyed)
            return;

        // Scales the animation by the boss's time step: a dt half of Time.deltaTime plays it at
        // half speed.
        if(m_animator != null)
            m_animator.speed = dt / Time.deltaTime;

        m_phaseTimer -= dt;
        if (m_movingToBoss)
        {
            // Moves 300 units per second along the direction set during the pre-dash.
            transform.position += m_movingDirection * 300 * dt;

            var distance = m_owner.transform.position - transform.position;
            distance.z = 0;
            if (distance.magnitude < DistanceHitMax)
            {
                m_destroyed = true;
                m_owner.OnHittedByBaby();
                m_splosionPool.ActivatePooledObject(transform.position, Quaternion.identity);
                DisableGameObject();
                return;
            }

            var viewportPosition = (Vector2)ViewportPosition();
            // Leaving the viewport counts as a miss for the boss.
            if (viewportPosition.x < 0 || viewportPosition.x > 1.0f || viewportPosition.y < 0 || viewportPosition.y > 1.0f)
            {
                m_owner.MissedByBaby();
                m_destroyed = true;
                DisableGameObject();
            }
        }

        if (m_strikeStarted)
        {

        }
        else if (m_phaseTimer < 0.0f)
        {

            StirkeAtDelayed();
            m_strikeStarted = true;
        }
    }

    public void DisableGameObject()
    {
        gameObject.SetActive(false);
    }

    public void StrikeAt(Vector3 transformPosition, Boss02 owner, Ninja ninja)
    {
        Initialise();

        HitZone.gameObject.SetActive(true);

        TweenColorSprite.AddTween(HitZone.gameObject, new Color(1.0f, 1.0f, 1.0f, 0.0f), Color.black, CastDuration);

        transform.position = transformPosition;

        m_phaseTimer = CastDuration;

        m_owner = owner;
        m_ninja = ninja;
    }

    private void StirkeAtDelayed()
    {
        if (m_animator == null)
            Initialise();

        foreach (var part in m_Parts)
        {
            if (part != null)
            {
                TweenColorSprite.AddTween(part.gameObject, new Color(1.0f, 1.0f, 1.0f, 0.0f), Color.black, 0.25f);
            }
        }
        m_animator.SetTrigger("Strike");
    }

    bool m_strikeStarted = false;
    bool m_onGround = false;

    /// <summary>
    /// Landing enables the collider, spawns a burst and hits the ninja within 15 units. A baby kept
    /// on the ground stays stunned and can be struck; the others disappear.
    /// </summary>
    public void HitGround()
    {
        m_onGround = true;
        GetComponent<CircleCollider2D>().enabled = true;
        var go = m_splosionPool.ActivatePooledObject(transform.position, Quaternion.Euler(-50, 0, 0));
        go.SetActive(true);
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/FX_Boss_Missiles");

        var distance = m_ninja.transform.position - transform.position;
        if (distance.magnitude < 15)
        {
            m_ninja.OnHit();
        }

        if (StayOnGround)
        {
            HitZone.gameObject.SetActive(false);
            m_animator.SetBool("Stun", true);
        }
        else
        {
            m_destroyed = true;
            DisableGameObject();
        }
    }

    Vector3 m_movingDirection;
    bool m_movingToBoss = false;
    Boss02 m_owner;
    Ninja m_ninja;

    public override void OnCollid(Ninja ninja)
    {
        // Ignored while the baby is still falling.
        if (!m_onGround && !m_movingToBoss)
            return;
        base.OnCollid(ninja);
    }

    public override void OnPreDashCollid(Ninja ninja, bool predash = true)
    {
        if (!m_onGround && !m_movingToBoss)
            return;
        // Direction from the baby toward the boss, used once the baby is struck.
        m_movingDirection = -(transform.position - m_owner.transform.position).normalized;

        base.OnPreDashCollid(ninja, predash);
    }

    public override void OnStrike(Ninja ninja)
    {
        // Only a grounded baby that is not already returning can be struck back, so it launches at
        // most once.
        if (m_onGround && !m_movingToBoss)
        {
            m_movingToBoss = true;


            StartCoroutine(HittedCoroutine(ninja));
            base.OnStrike(ninja);
        }
    }

    IEnumerator HittedCoroutine(Ninja ninja)
    {
        ninja.CallFreeze(0.2f);
        ninja.SetToIdle();
        ninja.Visual.SetStrike();
        yield return new WaitForSeconds(0.2f);
    }
}
