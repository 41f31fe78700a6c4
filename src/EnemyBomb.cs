/*
 * A bomb enemy that hurts the player when it is hit. OnHit damages the given ninja if there is
 * one, counts achievement 9, plays the explosion sound and burst effect, and destroys itself.
 * ReachEnd is true once the bomb's viewport y falls below YOffScreen (0.05 by default), near the
 * bottom of the camera view.
 */
using UnityEngine;

/// <summary>
/// Skeleton holdind a lit bomb that can be thrown veritically
/// </summary>
public class EnemyBomb : BaseEnemy
{
    [FMODUnity.EventRef]
    public string HitBombSound = "event:/FOLEYS/ENEMIES/SKELETONS/FOL_SkeletonBomberExplode";

    [FMODUnity.EventRef]
    public string DiffuseBombSound = "event:/FOLEYS/ENEMIES/SKELETONS/FOL_SkeletonBomb_Fall";

    [Header("BombSkeleton")]
    public GameObject BurstFX;

    public float YOffScreen = 0.05f;

    private float m_lastY = 1;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void OnHit(Ninja ninja, int strenght = 1)
    {
        if (ninja != null)
        {
            ninja.OnHit();
        }
        AchievementManager.UpdateStaticAchievement(9, 1);
        FMODUnity.RuntimeManager.PlayOneShot(HitBombSound);
        Instantiate(BurstFX, transform.position, Quaternion.identity);
        DestroySkull();
    }

    public void DiffuseBomb()
    {
        FMODUnity.RuntimeManager.PlayOneShot(DiffuseBombSound);
    }

    private void Burst()
    {
        FMODUnity.RuntimeManager.PlayOneShot(HitBombSound);
        Instantiate(BurstFX, transform.position, Quaternion.identity);
        DestroySkull();
        m_lifePoint = 0;
    }

    public override bool ReachEnd()
    {
        return Camera.main.WorldToViewportPoint(transform.position).y < YOffScreen;
    }

    public override void OnDeath(Ninja ninja)
    {
        // Life is zeroed before the base death handling runs.
        m_lifePoint = 0;
        base.OnDeath(ninja);
    }
}
