/*
 * Runs a timing minigame in which a cursor sweeps back and forth across a bar and the player taps
 * while it is near the centre. The cursor position is kept as a value from -1 to 1 that Advance
 * moves and mirrors onto the bar's width. OnHit counts a tap inside the safe zone as a hit that
 * shrinks the life gauge. A tap outside flashes the zone red and removes LoseTimeOnFail seconds
 * from the timer. Reaching HitCountRequier hits completes the game.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SafeZoneMinigame : BaseMinigame
{
    [Header("SafeZone")]
    public Image SafeZoneVisual;
    public Image SafeZoneBG;
    public GameObject Cursor;
    public TweenPosition PawnRoot;
    public ParticleSystem[] SuccessFX;
    public ParticleSystem[] FailFX;
    
    [Header("GameDesign")]
    public float SafeZoneWidth;
    public float LoseTimeOnFail = 1.5f;
    public float cursorSpeed = 1f;
    public int HitCountRequier = 25;

    private Vector2 m_bossBaslifeSize;
    int m_cursorDirection = 1;
    /// <summary>
    /// Normalised cursor position: -1 is the left edge, 0 the centre and 1 the right edge.
    /// </summary>
    float m_cursorXPostion = 0f;
    private int CurrentHitCount;
    private Color m_visualColor;
    private float m_lastHitTime;

    override protected void Awake()
    {
        // The full gauge size is captured before base.Awake runs, and StartMinigame restores it
        // again.
        if (m_bossBaslifeSize == Vector2.zero)
        {
            m_bossBaslifeSize = LifeGauge.rectTransform.sizeDelta;
        }
        LifeGauge.rectTransform.sizeDelta = new Vector2(m_bossBaslifeSize.x, m_bossBaslifeSize.y);

        base.Awake();
        m_visualColor = SafeZoneVisual.color;
    }
    override public void StartMinigame()
    {
        CurrentHitCount = 0;
        if (m_bossBaslifeSize == Vector2.zero)
        {
            m_bossBaslifeSize = LifeGauge.rectTransform.sizeDelta;
        }
        LifeGauge.rectTransform.sizeDelta = new Vector2(m_bossBaslifeSize.x, m_bossBaslifeSize.y);
        base.StartMinigame();
    }

    public void OnHit()
    {
        // Taps closer than 0.2 seconds of real time after the last accepted tap are ignored, and
        // so are taps made while not RUNNING.
        if (Time.realtimeSinceStartup - m_lastHitTime > 0.2f && State == MinigameState.RUNNING)
        {
            m_lastHitTime = Time.realtimeSinceStartup;

            float dist = Mathf.Abs(m_cursorXPostion);

            if (dist < SafeZoneWidth / 100f)
            {
                CurrentHitCount = Mathf.Clamp(CurrentHitCount + 1, 0, HitCountRequier);
                float r = 1 - CurrentHitCount / (float)HitCountRequier;
                LifeGauge.rectTransform.sizeDelta = new Vector2(r * m_bossBaslifeSize.x, m_bossBaslifeSize.y);

                StopHitAnimation();
                HitCoroutineAnimation();

                foreach (var item in SuccessFX)
                {
                    item.Play();
                }

                PlayHitFX();
               

                if (CurrentHitCount >= HitCountRequier)
                {
                    OnCompleted();
                }
            }
            else
            {
                FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_SZMiss");

                StartCoroutine(HitFailCoroutine());
                // Lowering m_timer brings the timeout sooner through base.Advance.
                m_timer -= LoseTimeOnFail;
            }
        }
    }

    /// <summary>
    /// Flashes the safe zone red for 0.2 seconds, then restores the colour saved in Awake.
    /// </summary>
    override protected IEnumerator HitFailCoroutine()
    {
        foreach (var item in FailFX)
        {
            item.Play();
        }
        SafeZoneVisual.color = Color.red;
        yield return new WaitForSeconds(0.2f);
        SafeZoneVisual.color = m_visualColor;
    }

    public override void Advance(float dt)
    {
        if (State == MinigameState.RUNNING)
        {

            // With cursorSpeed 1, the cursor takes one second to travel from the centre to an
            // edge.
            m_cursorXPostion += m_cursorDirection * cursorSpeed * Time.deltaTime;
            m_cursorXPostion = Mathf.Clamp(m_cursorXPostion, -1f, 1f);
            // The clamp lands exactly on ±1, so this test reverses the direction at each end.
            if (m_cursorXPostion == 1f || m_cursorXPostion == -1f)
                m_cursorDirection *= -1;

            // Maps -1 to 1 onto half the background width either side of the centre.
            Cursor.transform.localPosition = new Vector3(SafeZoneBG.rectTransform.rect.width / 2 * m_cursorXPostion, Cursor.transform.localPosition.y, Cursor.transform.localPosition.z);

        }
        base.Advance(dt);
    }
}
