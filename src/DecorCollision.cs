/*
 * Gives scenery a reaction when the ninja strikes it. The ninja's pre-dash records where it came
 * from, and OnStrike uses that point to aim a wobble, shove or stop chosen by decorMaterial.
 * Dangerous decor also hits the ninja. After a strike the decor ignores further strikes for half a
 * second, and an optional pooled impact effect plays at a fixed world point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecorCollision : MonoBehaviour, iNinjaCollider
{

    public DecorType decorMaterial;

    //Impact ressources
    public GameObject TweenTarget;
    public bool IsDangerous;
    public GameObject ImpactFX;
    public Vector3 ImpactFXOffset;
    private ObjectPool impactFXPool;
    private Quaternion impactFXRotation;

    //This class informe Ninja item his prediction. Raycast are made by decor
    private bool m_hittable = true;
    private bool m_predashed = false;
    /// <summary>
    /// Set by OnPreDashCollid and read by every strike reaction to pick its direction.
    /// </summary>
    private Vector3 NinjaCollisionPosition;

    //Advanced keyframes to make squash and stretch feedback
    private List<Keyframe> SmoothKeyframes;
    private List<Keyframe> SolidKeyframes;

    protected virtual void Awake()
    {
        m_hittable = true;
        // The curve starts and ends at 0.5, jumps to 1.0 at 0.05, then swings between lows and
        // highs that draw closer to 0.5, giving a damped wobble.
        Keyframe key1 = new Keyframe(0.00f, 0.5f);
        Keyframe key2 = new Keyframe(0.05f, 1.0f);
        Keyframe key3 = new Keyframe(0.30f, 0.2f);
        Keyframe key4 = new Keyframe(0.50f, 0.7f);
        Keyframe key5 = new Keyframe(0.70f, 0.35f);
        Keyframe key6 = new Keyframe(0.90f, 0.55f);
        Keyframe key7 = new Keyframe(1.00f, 0.5f);

        SmoothKeyframes = new List<Keyframe>();
        SmoothKeyframes.Add(key1);
        SmoothKeyframes.Add(key2);
        SmoothKeyframes.Add(key3);
        SmoothKeyframes.Add(key4);
        SmoothKeyframes.Add(key5);
        SmoothKeyframes.Add(key6);
        SmoothKeyframes.Add(key7);

        Keyframe key8 = new Keyframe(0.00f, 0.5f);
        Keyframe key9 = new Keyframe(0.05f, 1.0f);
        Keyframe key10 = new Keyframe(0.30f, 0.2f);
        Keyframe key11 = new Keyframe(0.50f, 0.7f);
        Keyframe key12 = new Keyframe(0.70f, 0.35f);
        Keyframe key13 = new Keyframe(0.90f, 0.55f);
        Keyframe key14 = new Keyframe(1.00f, 0.5f);

        SolidKeyframes = new List<Keyframe>();
        SolidKeyframes.Add(key8);
        SolidKeyframes.Add(key9);
        SolidKeyframes.Add(key10);
        SolidKeyframes.Add(key11);
        SolidKeyframes.Add(key12);
        SolidKeyframes.Add(key13);
        SolidKeyframes.Add(key14);
    }

    // Start is called before the first frame update
    protected void Start()
    {
        //Pool the collision FX
        if (ImpactFX != null)
        {
            GameObject root = GameObject.FindWithTag("PoolManager");

            if (root != null)
            {
                impactFXPool = root.GetComponent<PoolManager>().GetPool(ImpactFX);
                // Turns the inspector offset into a fixed world position once, so the effect plays
                // where the decor stood at Start; this only happens when a pool is found.
                ImpactFXOffset = transform.position + ImpactFXOffset;
                impactFXRotation = ImpactFX.transform.rotation;
            }
        }

    }

    public bool IsDecor()
    {
        return true;
    }

    public void OnCollid(Ninja ninja)
    {

    }

    public void OnPreDashCollid(Ninja ninja, bool predash = true)
    {
        m_predashed = predash;
        NinjaCollisionPosition = ninja.transform.position;
    }

    public bool IsPredashed()
    {
        return m_predashed;
    }

    public void OnStrike(Ninja ninja)
    {
        // Strikes within half a second of the last one are ignored; ResetHittable restores
        // hittability and clears the pre-dash flag.
        if (m_hittable == false) return;

        // Dangerous decor hurts the ninja, and its material reaction still plays.
        if (IsDangerous)
            ninja.OnHit();

        switch (decorMaterial)
        {
            case DecorType.Smooth: 
                OnStrikeSmooth(); 
                break;

            case DecorType.Solid: 
                OnStrikeSolid(); 
                break;

            case DecorType.Stopper: 
                OnStrikeStopper();
                // Stops the ninja on the decor, then dashes it 10 units back toward its approach
                // point: decor at (0,0) struck from (0,-5) sends it to (0,-10). Inputs stay locked
                // for 0.5 seconds.
                ninja.SetToIdle();
                ninja.transform.position = transform.position;
                ninja.ForceDash(transform.position - (transform.position - NinjaCollisionPosition).normalized * 10);
                StartCoroutine(OnNinjaStopped(ninja));
                break;

            default:break;
        }
        m_hittable = false;
        StartCoroutine(ResetHittable());

        //Activate an impact effect
        if (impactFXPool != null)
        {
            impactFXPool.ActivatePooledObject(ImpactFXOffset, impactFXRotation);
        }
    }

    IEnumerator ResetHittable()
    {
        yield return new WaitForSeconds(0.5f);
        m_hittable = true;
        m_predashed = false;
    }

    IEnumerator OnNinjaStopped(Ninja ninja)
    {
        ninja.LockInput(true);
        yield return new WaitForSeconds(0.5f);
        m_predashed = false;
        ninja.LockInput(false);
    }

    private void OnStrikeSmooth()
    {
        m_predashed = false;
        // Mathf.Sign gives 1 or -1 by the side the ninja struck from, and 1 when both x values
        // match, so the tilt direction flips with that side.
        float side = Mathf.Sign(NinjaCollisionPosition.x - transform.position.x);
        
        TweenRotation.AddTween(gameObject, Vector3.back * 5 * side, - Vector3.back * 5 * side, 0.5f, SmoothKeyframes.ToArray());
    }

    private void OnStrikeSolid()
    {
        m_predashed = false;
        Vector3 direction = (NinjaCollisionPosition - transform.position).normalized;
        float side = Mathf.Sign(NinjaCollisionPosition.x - transform.position.x);
        // Rotates the approach direction by 90 degrees, so the shove runs across the strike line,
        // with its sign flipped by side like the smooth tilt.
        direction = new Vector3(-direction.y, direction.x, direction.z);
        TweenPosition.AddTween(TweenTarget, 1.0f * direction * side, -1.0f * direction * side, 0.25f, SolidKeyframes.ToArray());
    }

    private void OnStrikeStopper()
    {
        // A three-key curve that peaks at 0.05 and then eases back to 0.5, giving one recoil along
        // the approach direction instead of a wobble.
        List<Keyframe> keyframes = new List<Keyframe>();

        Vector3 direction = (NinjaCollisionPosition - transform.position).normalized;

        Keyframe key1 = new Keyframe(0.000f, 0.5f);
        Keyframe key2 = new Keyframe(0.050f, 1.0f);
        Keyframe key3 = new Keyframe(1.000f, 0.5f);
        keyframes.Add(key1);
        keyframes.Add(key2);
        keyframes.Add(key3);

        TweenPosition.AddTween(TweenTarget, 1.0f * direction, -1.0f * direction, 0.25f, keyframes.ToArray());
    }
}
