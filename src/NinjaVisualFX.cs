/*
 * Runs the ninja's effects: a trail renderer switched by speed, a line coloured per skin, pooled
 * ground-trail objects attached on each dash, and water splashes while dashing or sliding over
 * water. A skin change restyles the trail and line, then fetches the ground-trail pool once an
 * object tagged PoolManager exists. Advance reads the controller's state on every call, so
 * SetControler must come first, and SetFXsFromSpeed supplies the speed that sets the splash rate.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class NinjaVisualFX : MonoBehaviour
{
    [SerializeField] private Rigidbody2D rgdBody2D;
    [SerializeField] private TrailRenderer Trail;
    [SerializeField] private Transform TrailTransform;
    [SerializeField] private NinjaLine Line;
    [SerializeField] private LayerMask groundLayerMask;
    [SerializeField] private ParticleSystem[] waterParticles;
    [SerializeField] private float waterSplashPerSeconds;

    [HideInInspector] public float trailSpeedTreshold;

    private Ninja Controler;
    private GameObject currentTrailGround;
    private Coroutine emitSplashCoroutine;
    private float ninjaSpeed;
    private ObjectPool trailGroundPool;


    private void OnEnable()
    {
        Trail.enabled = false;
    }

    public void OnSkinChanged(NinjaSkin skin)
    {
        Trail.material = skin.TrailMaterial;
        Trail.colorGradient = skin.TrailGradient;
        Line.SetColor(skin.lineGradient);

        StartCoroutine(SkinChangeCoroutine(skin));
    }

    /// <summary>
    /// Polls for the PoolManager-tagged object at the end of each frame until it appears. Until
    /// then trailGroundPool keeps its old value, which is null at start, and OnDash attaches no
    /// ground trail.
    /// </summary>
    IEnumerator SkinChangeCoroutine(NinjaSkin skin)
    {
        GameObject poolManagerObject = GameObject.FindWithTag("PoolManager");
        while (poolManagerObject == null)
        {
            yield return new WaitForEndOfFrame();
            poolManagerObject = GameObject.FindWithTag("PoolManager");
        }
        PoolManager poolManager = poolManagerObject.GetComponent<PoolManager>();

        trailGroundPool = poolManager.GetPool(skin.TrailGroundSpecific);
    }

    /// <summary>
    /// Starts a splash loop when the ninja is dashing or sliding over water, and stops it when
    /// leaving water or that state. Checking the stored handle keeps at most one loop running.
    /// </summary>
    public void Advance(float dt)
    {
        if (Controler.State == NinjaState.Dashing || Controler.State == NinjaState.Sliding)
        {
            if (CheckGround() == 1)
            {
                if (emitSplashCoroutine == null) 
                {
                    emitSplashCoroutine = StartCoroutine(EmitSplashCoroutine());
                }
            }
            else
            {
                if (emitSplashCoroutine != null)
                {
                    StopCoroutine(emitSplashCoroutine);
                    emitSplashCoroutine = null;
                }
            }
        }
        else
        {
            if (emitSplashCoroutine != null)
            {
                StopCoroutine(emitSplashCoroutine);
                emitSplashCoroutine = null;
            }

        }

    }

    /// <summary>
    /// Each tick emits, for each particle system, as many particles as its constant emission rate,
    /// then waits 1 / (waterSplashPerSeconds × speed); for example, 4 splashes per second at speed
    /// 5 waits 0.05 s.
    /// </summary>
    IEnumerator EmitSplashCoroutine()
    {
        while (true)
        {
            for (int i = 0; i < waterParticles.Length; i++)
            {
                waterParticles[i].Emit((int)waterParticles[i].emission.rateOverTime.constant);
            }

            yield return new WaitForSeconds(1f / (waterSplashPerSeconds * ninjaSpeed));
        }

    }
    public void SetFXsFromSpeed(float speed)
    {
        ninjaSpeed = speed;
        if (speed > trailSpeedTreshold)
        {
            Trail.enabled = true;
        }
        else
        {
            Trail.enabled = false;

        }

    }

    /// <summary>
    /// Reparents the current ground trail under the pool's transform, so it keeps its world
    /// position and no longer follows TrailTransform.
    /// </summary>
    public void StopTrail()
    {
        if (currentTrailGround != null)
        {
            currentTrailGround.transform.SetParent(trailGroundPool.transform);
        }

    }
    /// <summary>
    /// Detaches the previous ground trail, then takes a new one from the pool at TrailTransform's
    /// position and rotation and parents it there so it moves with the ninja. A line point is added
    /// even when no pool is available yet.
    /// </summary>
    public void OnDash(Vector3 slideDirection)
    {
        StopTrail();

        if (trailGroundPool != null)
        {
            currentTrailGround = trailGroundPool.ActivatePooledObject(TrailTransform.position, TrailTransform.rotation);
            if (currentTrailGround != null)
            {
                currentTrailGround.transform.SetParent(TrailTransform);
            }
        }


        Line.AddPoint();
    }

    /// <summary>
    /// Returns 1 only when the collider OverlapPoint finds on the ground layers, with depth between
    /// -100 and 100, is tagged "Water"; otherwise returns 0.
    /// </summary>
    private int CheckGround()
    {
        Collider2D result = Physics2D.OverlapPoint(rgdBody2D.position, (int)groundLayerMask, -100, 100);

        if (result != null && result.gameObject.tag == "Water")
        {
            return 1;
        }

        return 0;
    }

    public void SetControler(Ninja ninja)
    {
        Controler = ninja;
    }

}
