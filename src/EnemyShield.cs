/*
 * Shielded enemy. While it still has two life points, a hit plays the shield sound, destroys the
 * shield's parent object and plays every break effect, and only then runs the normal hit handling.
 */
using UnityEngine;
using FMODUnity;


public class EnemyShield : BaseEnemy
{
[Header("shield")]
public GameObject Shield;
public ParticleSystem[] ShieldDestroyFX;

[EventRef]
public string HitShieldSound = "event:/FOLEYS/ENEMIES/SKELETONS/FOL_Skeletons_Shield_Hit";
public override void OnHit(Ninja ninja, int strengt)
{
  if (m_lifePoint == 2)
  {
    RuntimeManager.PlayOneShot(HitShieldSound);
    if(Shield != null)
      Destroy(Shield.transform.parent.gameObject);
    for (int i = 0; i < ShieldDestroyFX.Length; ++i)
    {
      ShieldDestroyFX[i].Play();
    }
  }
  base.OnHit(ninja, strengt);
}
}
