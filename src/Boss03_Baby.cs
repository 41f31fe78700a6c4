/*
 * Lets a boss drive a digger enemy: the boss sets SpawnDelay, Ninja and OverridedUpDuration, then
 * calls Advance each tick. When the delay runs out, the spawn pentacle closes once. A bomb is then
 * marked spawned and its scale tween starts, while a mole triggers its spawn animation and then
 * follows the digger up and down cycle, with its up time capped at OverridedUpDuration. Collision,
 * strike and pre-dash callbacks are ignored while m_spawned is false.
 */
using UnityEngine;

/// <summary>
///  A baby enemy spawn by the Boss3
/// </summary>
public class Boss03_Baby : EnemiesDigger
{
    [HideInInspector]
    public float SpawnDelay;

    [HideInInspector]
    public Ninja Ninja;

    [Header("Taupignon")]
    public float OverridedUpDuration = 1f;

    public Animator SpawnPentacle;

    [Header("Bomb")]
    public bool IsBomb;

    public TweenScale Tweener;
    public GameObject BurstFX;

    private bool m_spawnStarted;

    protected override void Awake()
    {
        // Bombs start at zero scale, so they stay invisible until the tween enabled at spawn runs.
        if (IsBomb)
        {
            Tweener.Target.transform.localScale = Vector3.zero;
        }
        base.Awake();
    }

    public override void Advance(float dt)
    {
        SpawnDelay -= dt;
        if (!m_spawnStarted && SpawnDelay < 0)
        {
            SpawnPentacle.SetTrigger("Close");
            m_spawnStarted = true;
            if (IsBomb)
            {
                // Bombs have no spawn animation, so they are marked spawned directly here.
                InvulnerableFor = -1;
                m_spawned = true;
                Tweener.enabled = true;
            }
            else
            {
                m_animator.SetTrigger("Spawn");
            }
        }
        // Bombs return before the digger logic, so they never run the up and down timer or base
        // Advance.
        if (IsBomb)
        {
            return;
        }
        // This lowers UpDuration, and resets the running timer, only while it is still above the
        // override, so it fires once after spawn: for example, 3 with an override of 1.5 becomes
        // 1.5.
        if (m_spawnStarted && UpDuration > OverridedUpDuration)
        {
            ForceSetUpDuration(OverridedUpDuration);
        }
        base.Advance(dt);
    }

    protected override void OnGoDown()
    {
        // Going down sets Speed to DowSpeed, so the digger's sinking speed, the smaller of the
        // two, is DowSpeed.
        Speed = DowSpeed;
        base.OnGoDown();
    }

    public override void OnHit(Ninja ninja, int strenght = 1)
    {
        // A hit bomb also hurts the player through the stored Ninja, whatever ninja argument is
        // passed, including null.
        if (IsBomb)
        {
            Ninja.OnHit();
        }

        base.OnHit(ninja, strenght);
    }

    public override void OnCollid(Ninja ninja)
    {
        if (!m_spawned)
        {
            return;
        }
        base.OnCollid(ninja);
    }

    public override void OnStrike(Ninja ninja)
    {
        if (!m_spawned)
        {
            return;
        }
        base.OnStrike(ninja);
    }

    public override void OnPreDashCollid(Ninja ninja, bool predash = true)
    {
        if (!m_spawned)
        {
            return;
        }
        base.OnPreDashCollid(ninja, predash);
    }

    public override void OnDeath(Ninja ninja)
    {
        Instantiate(BurstFX, transform.position, Quaternion.identity);
        if (IsBomb)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/FOLEYS/ENEMIES/SKELETONS/FOL_SkeletonBomberExplode");
        }
        // Without an animator the baby is destroyed at once. Otherwise its speed goes back to 1
        // and the Death trigger plays.
        if (m_animator == null)
        {
            DestroySkull();
            return;
        }
        m_animator.speed = 1;
        GetComponent<Animator>().SetTrigger("Death");
    }
}
