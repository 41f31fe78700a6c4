/*
 * A pooled pickup that bursts outward in a random direction, registers with a Ninja and homes in
 * on it while Advance is called with a time step. Destroy waits, spawns the destroy effect from
 * the pool and deactivates the object for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkullCollectable : MonoBehaviour {
    public float Speed=50;
    public float waitBeforeDestroy;
    public GameObject destroyFX;

    private float m_lerpByTime;
    private float m_activeTimer;
    private float m_startSpeed;

    Vector3 m_direction;
    Ninja m_ninja;
    int m_scoreToAdd;

    ObjectPool m_destroyFXPool;
    
    void Awake() {
        // The inspector speed is kept so that Initialise can restore it on each reuse.
        m_startSpeed = Speed;
    }

    public void Initialise (Ninja ninja,int scoreToAdd,ObjectPool pool) {
        m_destroyFXPool = pool;
        // A pooled pickup starts its homing afresh.
        Speed = m_startSpeed;
        m_lerpByTime = 0;
        m_direction = new Vector3(Random.value*2-1, Random.value * 2 -1, 0).normalized;
        m_scoreToAdd = scoreToAdd;
        m_ninja = ninja;
        TweenPosition.AddTween(gameObject,transform.position,transform.position + m_direction*20,0.2f).WorldPosition = true;
        // Homing waits until the 0.2 s burst tween ends.
        m_activeTimer = 0.2f;
        m_ninja.RegisterSkull(this);
    }

    public void Advance(float dt) {
        m_activeTimer -= dt;
        Speed += dt;
        if (m_ninja != null && m_activeTimer<0) {
            // Collects once the next step would pass the ninja, so the pickup never overshoots it.
            if (Speed * dt > (m_ninja.transform.position - transform.position).magnitude) {
                m_ninja.OnSkullCollectableCollid(m_scoreToAdd,this); 
            } else  {
                float step = Mathf.Min((m_ninja.transform.position - transform.position).magnitude, Speed * dt);
                var toNinja = (m_ninja.transform.position - transform.position).normalized;
                m_lerpByTime += dt;
                // While homing, speed grows by 251 per second in total. The steer weight reaches 1
                // after one second, so the heading turns fully toward the ninja.
                Speed += dt * 250;
                m_lerpByTime= Mathf.Clamp01(m_lerpByTime);
                m_direction = Vector3.Lerp(m_direction, toNinja, m_lerpByTime).normalized;
                //movement
                transform.position += m_direction*step;
           }
        }
    }

    public void Destroy(){
        //particle system
        StartCoroutine(DestroyCoroutine());
    }

    IEnumerator DestroyCoroutine(){
        // Waits waitBeforeDestroy before spawning the pooled effect at the final position.
        yield return new WaitForSeconds(waitBeforeDestroy);
        m_destroyFXPool.ActivatePooledObject(transform.position,Quaternion.identity);
        gameObject.SetActive(false);
    }
}
