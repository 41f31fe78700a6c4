/*
 * An enemy that can stop to invoke. While invoking it does not move, and a strike only plays the
 * shield effects and clears PreCollided instead of reaching the base handling. OnStartInvoke
 * starts the invoke animation and shows the pentacle one second later. StopInvocation ends it and
 * closes the pentacle, so the calls are expected in that order.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Enemy spawned by the summoner boss, have a shield at the beginning that must be break before attacking
/// </summary>
public class EnemyMage : BaseEnemy
{
    [Header("Mage")]
    public MeshRenderer FillGauge;

    public ParticleSystem[] ShieldFX;
    public GameObject Pentacle;
    private bool m_isInvoking;
    private int m_propertyToAdvance;
    private MaterialPropertyBlock m_materialBlock;

    [FMODUnity.EventRef]
    public string PentacleAppearSound = "event:/FX/FX_Pentagram";

    [FMODUnity.EventRef]
    public string LightningCall = "event:/FX/FX_Pentagram";

    protected override void Awake()
    {
        Pentacle.SetActive(false);
        m_materialBlock = new MaterialPropertyBlock();
        // The shader property ID is looked up once here and reused on every gauge update.
        m_propertyToAdvance = Shader.PropertyToID("_Draw");
        // SetFillRatio writes one minus the ratio to _Draw: 1 gives 0 and 0.25 gives 0.75.
        SetFillRatio(1);
        base.Awake();
    }

    public void OnStartInvoke()
    {
        StartCoroutine(InvokeCouroutine());
        FMODUnity.RuntimeManager.PlayOneShot(LightningCall);
        if (m_animator != null)
        {
            m_animator.SetBool("Invoke", true);
        }
        m_isInvoking = true;
    }

    private IEnumerator InvokeCouroutine()
    {
        yield return new WaitForSeconds(1);
        Pentacle.SetActive(true);
        FMODUnity.RuntimeManager.PlayOneShot(PentacleAppearSound);
    }

    public void StopInvocation()
    {
        m_animator.SetBool("Invoke", false);
        m_isInvoking = false;
        Pentacle.GetComponent<Animator>().SetTrigger("Close");
    }

    public override void Advance(float dt)
    {
        base.Advance(dt);
    }

    public override void OnPreDashCollid(Ninja ninja, bool predash = true)
    {
        base.OnPreDashCollid(ninja, predash);
    }

    public override void OnStrike(Ninja ninja)
    {
        if (m_isInvoking)
        {
            if (ShieldFX.Length > 0)
            {
                for (int i = 0; i < ShieldFX.Length; i++)
                {
                    ShieldFX[i].Play(false);
                }
            }
            // A blocked strike clears PreCollided, so it leaves no pre-collision state behind.
            PreCollided = false;
        }
        else
        {
            base.OnStrike(ninja);
        }
    }

    protected override void Move(float dt)
    {
        if (m_isInvoking)
        {
            return;
        }
        base.Move(dt);
    }

    public void SetFillRatio(float remainingTimeRatio)
    {
        // The renderer's current block is read first so that other properties already set on it
        // are kept.
        FillGauge.GetPropertyBlock(m_materialBlock);
        m_materialBlock.SetFloat(m_propertyToAdvance, 1 - remainingTimeRatio);
        FillGauge.SetPropertyBlock(m_materialBlock);
    }

    public override void OnDeath(Ninja ninja)
    {
        PlayDeathFeedBack();
        base.OnDeath(ninja);
    }
}
