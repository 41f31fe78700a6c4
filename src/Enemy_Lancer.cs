/*
 * An enemy whose spear can reach the player before its body does. WeaponStrikeFirst records that
 * and sets InvulnerableFor to 0.15 s. While the flag is set, body collision and pre-dash are
 * ignored and IsPredashed reports true. In DashAndStayMode, Move alternates DashDuration of base
 * movement with StayDuration of standing still, and each stop triggers the strike animation.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Enemy holding a spear that move up and down 
/// </summary>
public class Enemy_Lancer : BaseEnemy, iNinjaCollider
{
    public Spear Weapon;

    public bool DashAndStayMode;
    public float DashDuration = 3;
    public float StayDuration = 1;

    /// <summary>
    /// Starts true with the timer at 0, so once the timer drops below zero the first switch is to a
    /// stay phase with a strike.
    /// </summary>
    private bool m_dashing = true;
    private bool m_weaponStrikeFirst;
    private float m_currentTimer;

    public override void OnCollid(Ninja ninja)
    {
        if (m_weaponStrikeFirst)
        {
            return;
        }
        base.OnCollid(ninja);
    }

    public override void OnPreDashCollid(Ninja ninja, bool predashed = true)
    {
        if (m_weaponStrikeFirst)
        {
            return;
        }
        // A body pre-dash tells the spear its owner was pre-dashed, and OnStrike later tells it
        // false.
        Weapon.OnOwnerPredash(true);
        m_weaponStrikeFirst = false;
        base.OnPreDashCollid(ninja, predashed);
    }

    public override void OnDeath(Ninja ninja)
    {
        base.OnDeath(ninja);
        // The spear is destroyed together with its owner.
        Destroy(Weapon.gameObject);
    }

    public override void Advance(float dt)
    {
        m_currentTimer -= dt;
        if (Weapon != null)
        {
            Weapon.Advance(dt);
        }

        // The spear-first flag is cleared whenever InvulnerableFor is below zero.
        if (InvulnerableFor < 0)
        {
            m_weaponStrikeFirst = false;
        }

        base.Advance(dt);
    }

    protected override void Move(float dt)
    {
        if (DashAndStayMode)
        {
            if (m_currentTimer < 0)
            {
                m_dashing = !m_dashing;
                m_currentTimer = m_dashing ? DashDuration : StayDuration;
                if (!m_dashing)
                {
                    PlayStrike();
                }
            }
            if (m_dashing)
            {
                base.Move(dt);
            }
        }
        else
        {
            base.Move(dt);
        }
    }

    public void WeaponStrikeFirst(bool predashed)
    {
        m_weaponStrikeFirst = predashed;
        InvulnerableFor = 0.15f;
    }

    public override bool IsPredashed()
    {
        return base.IsPredashed() || m_weaponStrikeFirst;
    }

    public override void OnStrike(Ninja ninja)
    {
        base.OnStrike(ninja);
        Weapon.OnOwnerPredash(false);
    }

    public void SetInvulnerable(float time)
    {
        InvulnerableFor = time;
    }

    public void PlayStrike()
    {
        GetComponent<Animator>().SetTrigger("strike");
    }

    private IEnumerator DisableSpear()
    {
        Weapon.OnOwnerPredash(true);
        yield return new WaitForSeconds(0.5f);
        Weapon.OnOwnerPredash(false);
    }
}
