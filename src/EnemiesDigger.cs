/*
 * Alternates an enemy between an up phase of UpDuration seconds and a down phase of DownDuration
 * seconds, both counted by one timer in Advance. While down, collision, pre-dash and strikes are
 * ignored, down particle effects play, and instead of its usual movement the enemy sinks at the
 * smaller of DowSpeed and Speed per second. Coming back up stops those effects and calls
 * OnPreDashCollid with no ninja.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Enemies that does not move on screen but can hit the player
/// </summary>
public class EnemiesDigger : BaseEnemy
{
    public ParticleSystem[] downFX;

    public float UpDuration = 3;
    public float DownDuration = 1;
    public float DowSpeed = 10;
    private float m_currentTimer;
    private SpriteRenderer m_renderer;
    /// <summary>
    /// Starts true, so the first phase is up for UpDuration.
    /// </summary>
    private bool m_isOut = true;

    protected override void Awake()
    {
        m_currentTimer = UpDuration;
        m_animator = GetComponent<Animator>();
        m_renderer = GetComponentInChildren<SpriteRenderer>();
        base.Awake();
    }

    public override void OnCollid(Ninja ninja)
    {
        if (!m_isOut)
        {
            return;
        }
        base.OnCollid(ninja);
    }

    public override void OnPreDashCollid(Ninja ninja, bool predash = true)
    {
        if (!m_isOut)
        {
            return;
        }
        base.OnPreDashCollid(ninja, predash);
    }

    public override void Advance(float dt)
    {
        m_currentTimer -= dt;

        // With UpDuration 3 and DownDuration 1, the enemy is up for 3 s and down for 1 s,
        // repeating. Because the timer is reset rather than carried over, any time left below zero
        // is dropped.
        if (m_currentTimer < 0)
        {
            m_isOut = !m_isOut;
            m_animator.SetBool("Digging", !m_isOut);
            m_currentTimer = m_isOut ? UpDuration : DownDuration;
            if (m_isOut)
            {
                for (int i = 0; i < downFX.Length; i++)
                {
                    downFX[i].Stop(false);
                }
                OnPreDashCollid(null, false);
            }
            else
            {
                OnGoDown();
            }
        }
        base.Advance(dt);
    }

    protected virtual void OnGoDown()
    {
        for (int i = 0; i < downFX.Length; i++)
        {
            downFX[i].Play(false);
        }
    }

    /// <summary>
    /// Also resets the running timer, so the new duration counts from now.
    /// </summary>
    protected void ForceSetUpDuration(float duration)
    {
        UpDuration = duration;
        m_currentTimer = duration;
    }

    protected override void Move(float dt)
    {
        if (m_isOut)
        {
            base.Move(dt);
        }
        else if (DowSpeed > 0)
        {
            // There is no downward drift when DowSpeed is 0 or less.
            transform.position += Vector3.down * dt * Mathf.Min(DowSpeed, Speed);
        }
    }

    public override void OnStrike(Ninja ninja)
    {
        if (!m_isOut)
        {
            return;
        }
        base.OnStrike(ninja);
    }
}
