/*
 * Spectre enemies in one pattern get rising Order numbers as they initialise and must be struck
 * lowest Order first. Striking the lowest living spectre is a normal strike. Striking any other
 * spectre kills every living spectre in the pattern and hits the ninja. OnFriendDied works out
 * which living spectre now has the lowest Order and makes it vulnerable by dropping its aura.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class EnemySpectre : BaseEnemy
{
[Header("Spectre")]
public int Order;
public SpriteRenderer Renderer;
public GameObject spectreTransformationFX;
public GameObject spectreAura;

public override void Initialise(RuntimePattern pattern)
{
  base.Initialise(pattern);

  // Order is one above the highest Order already in the pattern. For example, if spectres with
  // Order 1 and 2 are already there, this one gets 3.
  int order = 0;
  foreach (BaseEnemy baddie in pattern.enemies)
  {
    EnemySpectre e = baddie as EnemySpectre;
    if(e != null){
          order = Mathf.Max(order, e.Order);
    }
  }

  Order = order+1;

  // Only the Order 1 spectre starts inactive, with the transformation effect and no aura, which
  // marks it as the one to strike first.
  if (Order!=1)
  {
    m_animator.SetBool("Active", true);
    spectreAura.SetActive(true);
  }
  else
  {
    m_animator.SetBool("Active", false);
    GameObject.Instantiate(spectreTransformationFX, transform.position, new Quaternion(0f,0f,0f,1f));
    spectreAura.SetActive(false);
  }
}

public override void Advance(float dt)
{
  base.Advance(dt);
}


public override void OnStrike(Ninja ninja)
{
  if(IsDead()) return;
  // Only living spectres are counted, so the lowest Order moves on as spectres die.
  int minOrder = int.MaxValue;
  List<EnemySpectre> spectres = new List<EnemySpectre>();
  foreach(BaseEnemy baddie in m_ParentPattern.enemies)
  {
    EnemySpectre e = baddie as EnemySpectre;
    if(e != null && !e.IsDead())
    {
      spectres.Add(e);
      minOrder = Mathf.Min(minOrder, e.Order);
    }
  }
  if(Order == minOrder)
  {
    base.OnStrike(ninja);
  }else{
    m_animator.SetTrigger("Strike");
    // Wrong order: the strike animation plays, and 0.3 s later every living spectre collected
    // above is force-hit with maximum strength and the ninja takes a hit.
    StartCoroutine(KillAll(spectres,ninja));
  }
}


IEnumerator KillAll(List<EnemySpectre> spectres, Ninja ninja)
{
  yield return new WaitForSeconds(0.3f);
  foreach (EnemySpectre spectre in spectres)
  {
    spectre.ForceHit(ninja, int.MaxValue);
  }
  ninja.OnHit();
  PreCollided = false;
}

public void OnFriendDied()
{
  int minOrder = int.MaxValue;

  foreach(BaseEnemy enemy in m_ParentPattern.enemies)
  {
    EnemySpectre e = enemy as EnemySpectre;
    if(e != null && !e.IsDead())
    {
      minOrder = Mathf.Min(minOrder, e.Order);
    }
  }

  if(Order == minOrder)
  { m_animator.SetBool("Active", false);
    GameObject.Instantiate(spectreTransformationFX, transform.position, new Quaternion(0f,0f,0f,1f));
    spectreAura.SetActive(false);
    }
}

}
