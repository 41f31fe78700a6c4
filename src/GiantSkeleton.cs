/*
 * Giant skeleton whose death by the ninja starts a minigame. Awake additively loads a scene named
 * after a randomly chosen Minigames value. OnDeath with a ninja freezes the ninja, slows this
 * enemy's time to 0.1 and, after a delay, dashes the ninja into it. The next hit, or the 0.3 s
 * safety timer, finds the object tagged Minigame and starts it, and from then on Advance drives
 * that minigame. OnMinigameEnd either kills the skeleton with rewards or restores its life so it
 * can be fought again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using System.Linq;
using UnityEngine.SceneManagement;

public class GiantSkeleton : BaseEnemy
{

public Minigames MyMinigame;

float m_minigameSafeTimer = 0;
bool m_onMinigameCoroutine;
Ninja m_ninja;
bool m_onMinigame;
bool m_minigameEnded;
GameObject m_minigameGO;
BaseMinigame m_minigame;

float m_localDT=1;

protected override void Awake()
{
  base.Awake();
  List<string> valeursEnum = System.Enum.GetNames(typeof(Minigames)).ToList();

  // The scene loaded is named after the chosen enum value.
  string sceneName = valeursEnum[Mathf.Min((int)(Random.value*valeursEnum.Count), valeursEnum.Count-1)];
  SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
}

public override void Advance(float dt)
{
  if(!m_onMinigameCoroutine)
  {
    base.Advance(dt);
  }
  

  // The safety timer is set to 0.3 s in OnDeath. If no hit has started the minigame by then, it
  // starts here; float.MaxValue, also set when a hit starts it, keeps it from firing again.
  m_minigameSafeTimer-=dt;
  if(m_onMinigameCoroutine&&m_minigameSafeTimer<0)
  {
    m_minigameSafeTimer=float.MaxValue;
    StartMinigame();
  }

  // While the minigame runs, MustSkipFrame is set and only the minigame advances.
  MustSkipFrame = m_onMinigame;
  if(m_onMinigame)
  {
    m_minigame.Advance(dt);
    return;
  }
}

public override void OnHit(Ninja ninja, int strenght=1)
{
  if(ReachEnd())return;
  // During the minigame sequence a hit starts the minigame instead of doing damage.
  if(m_onMinigameCoroutine){
    StartMinigame();
  }else{
    base.OnHit(ninja,strenght);
  }
}

void StartMinigame()
{
  m_minigameGO = GameObject.FindGameObjectWithTag("Minigame");
  // Does nothing if no object tagged Minigame exists yet.
  if(m_minigameGO == null)return;
  m_minigameSafeTimer=float.MaxValue;
  m_minigame = m_minigameGO.GetComponent<BaseMinigame>();

  m_minigame.Owner = this;
  m_minigame.StartMinigame();
  m_onMinigame = true;
  // The ninja is subscribed to minigame success here and unsubscribed again in OnMinigameEnd.
  m_minigame.OnMinigameSucces+=m_ninja.OnMinigameSucces;
}

public override void OnDeath(Ninja ninja)
{
  // A death without a ninja skips the minigame and dies normally.
  if(ninja!=null)
  {
    
    m_minigameSafeTimer=.3f;
    m_localDT=.1f;
    m_ninja=ninja;
    m_ninja.FreezeToDash();
    m_onMinigameCoroutine=true;
    PreCollided=false;
    StartCoroutine(StartMinigameCoroutine(ninja));
  }else{
    base.OnDeath(ninja);
  }
}

public override bool IsDead()
{
  // The skeleton counts as alive while the minigame sequence runs, even at zero life, so it only
  // counts as dead after a won minigame.
  return (m_lifePoint <= 0 && !m_onMinigameCoroutine) || m_minigameEnded;
}

IEnumerator StartMinigameCoroutine(Ninja ninja)
{
  
  
  yield return new WaitForSeconds(.9f);


  m_ninja.ForceDash(transform.position);
}

public void OnMinigameEnd(bool succes)
{
  
  m_minigame.OnMinigameSucces-=m_ninja.OnMinigameSucces;
  m_ninja.OnMinigameEnd();
  
  if(succes)
  {
    m_minigameEnded=true;
    m_ninja.SetInvicibleDuration(10f);
    StartCoroutine(OnMinigameEndCoroutine());
  }else{
    // On failure the skeleton gets full life back, normal time and no cinematic mode, and the
    // ninja is dashed upward and given input back 0.5 s later.
    m_localDT=1;
    m_onMinigame = false;
    m_minigame.ResetMinigame();
    m_lifePoint =BaseLifePoint;

    StartCoroutine(OnMinigameFailCoroutine());
    m_onMinigameCoroutine=false;
    PreCollided=false;
  }
}

IEnumerator OnMinigameFailCoroutine()
{
  m_ninja.ForceDash(transform.position+Vector3.up*10);

  yield return new WaitForSeconds(0.5f);
  m_ninja.LockInput(false);
}


IEnumerator OnMinigameEndCoroutine()
{
  
  m_localDT=1;
  m_onMinigame = false;
  Destroy(m_minigameGO);
  // Waits for the ninja's success sequence, then plays the death sound, awards skulls and finishes
  // the death through BaseEnemy.
  yield return StartCoroutine(m_ninja.MinigameSuccesCoroutine(this));
  RuntimeManager.PlayOneShot("event:/FX/FX_BigSkeletonDie");
  PlayDeathFeedBack();
  m_ninja.InstantGiveSkull(15, 3, transform.position);
  base.OnDeath(m_ninja);
}

public override float GetDtModifier()
{
  // 0.1 from the killing blow until the minigame ends, 1 otherwise.
  return m_localDT;
}

public override bool GetCinematicMode()
{
  return m_onMinigameCoroutine;
}

public override void OnPreDashCollid(Ninja ninja, bool predash = true)
{
  m_ninja=ninja;
  base.OnPreDashCollid(ninja, predash);
}

}
