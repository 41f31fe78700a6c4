/*
 * Runs a slashing minigame in which a needle shows one of four directions and the player must drag
 * that way. Update turns the first drag of each press into a single OnHit call carrying the drag
 * vector. A slash within about 45 degrees of the shown direction counts as a hit: it shrinks the
 * life gauge and picks a new direction after 0.25 seconds. Reaching HitCountRequier hits completes
 * the game. While a new direction is being chosen, the reseting flag makes OnHit ignore slashes.
 */
using System.Collections;
using UnityEngine;

public class SlideMinigame : BaseMinigame
{
    public TweenPosition PawnRoot;
    public GameObject NeedlePivot;
    public ParticleSystem[] SlashFX;

    [Header("SafeZone")]
    public int HitCountRequier = 6;
    private Vector2 m_bossBaslifeSize;
    /// <summary>
    /// True while ResetDrag is waiting and picking a direction.
    /// </summary>
    private bool reseting = false;

    /// <summary>
    /// Set after a drag has been handled and cleared by the next press, so each press gives one
    /// slash.
    /// </summary>
    private bool m_needRelease;
    private Vector3 m_requiereSlide;

    private int CurrentHitCount;

    private string m_soundName = "event:/FOLEYS/PLAYER/FOL_Player_Dash";

    override public void StartMinigame()
    {
        // The text after the first four characters of the saved skin name is parsed as a number,
        // so "Skin000" gives 0. A failed parse leaves id at 0, and ids of 100 or more choose the
        // other dash sound.
        var skin = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Skin", "Skin000");
        int id = 0;
        int.TryParse(skin.Substring(4), out id);
        if (id >= 100)
            m_soundName = "event:/FOLEYS/PLAYER/FOL_Player_Kunoichi_Dash";

        reseting = false;
        if (m_bossBaslifeSize == Vector2.zero)
        {
            m_bossBaslifeSize = LifeGauge.rectTransform.sizeDelta;
        }
        LifeGauge.rectTransform.sizeDelta = new Vector2(m_bossBaslifeSize.x, m_bossBaslifeSize.y);

        CurrentHitCount = 0;
        StartCoroutine(ResetDrag(0));
        LifeGauge.fillAmount = 1 - CurrentHitCount / (float)HitCountRequier;
        base.StartMinigame();
    }

    public void OnHit(Vector3 dragDirection)
    {
        if (State == MinigameState.RUNNING)
        {
            if (reseting == true)
                return;

            // The dash sound plays for every slash, whether it hits or misses.
            FMODUnity.RuntimeManager.PlayOneShot(m_soundName);
            Debug.Log("Slash!");
            // A dot product above 0.7 with the unit-length required direction means an angle under
            // about 45.6 degrees.
            if (Vector3.Dot(m_requiereSlide, dragDirection.normalized) > 0.7f)
            {
                foreach (var item in SlashFX)
                {
                    item.Play();
                }

                CurrentHitCount = Mathf.Clamp(CurrentHitCount + 1, 0, HitCountRequier);
                float r = 1 - CurrentHitCount / (float)HitCountRequier;
                LifeGauge.rectTransform.sizeDelta = new Vector2(r * m_bossBaslifeSize.x, m_bossBaslifeSize.y);

                StopHitAnimation();
                HitCoroutineAnimation();
                PawnRoot.enabled = true;

                PlayHitFX();

                StartCoroutine(ResetDrag(0.25f));

                if (CurrentHitCount >= HitCountRequier)
                {
                    OnCompleted();
                }
            }
            else
            {
                StartCoroutine(HitFailCoroutine());
            }
        }
    }

    private IEnumerator ResetDrag(float delay)
    {
        reseting = true;
        yield return new WaitForSeconds(delay);
        // Splits [0, 4] into four ranges. A Random.value of exactly 1 gives 4, which falls to
        // right.
        float random = Random.value * 4f;

        if (random < 1)
        {
            SetDrag(Vector3.down);
        }
        else if (random < 2)
        {
            SetDrag(Vector3.up);
        }
        else if (random < 3)
        {
            SetDrag(Vector3.left);
        }
        else
        {
            SetDrag(Vector3.right);
        }
        reseting = false;
    }

    /// <summary>
    /// If the picked direction equals the current one it is flipped to the opposite, so two prompts
    /// in a row never repeat.
    /// </summary>
    private void SetDrag(Vector3 drag)
    {
        if ((m_requiereSlide - drag).magnitude < float.Epsilon)
        {
            drag *= -1;
        }
        m_requiereSlide = drag;
        // Euler z is in [0, 360). Right maps to 0 degrees, up to 90, left to 180 and down to -90,
        // each with an alternative angle 360 degrees higher.
        float angleCurrent = NeedlePivot.transform.rotation.eulerAngles.z % 360;


        Vector3 rotation = Vector3.zero;
        float newAngle = 0;
        if (drag == Vector3.down)
        {
            newAngle = -90;
            if (angleCurrent - newAngle > 180)
                newAngle = 270;

        }
        if (drag == Vector3.up)
        {
            newAngle = 90;
            if (angleCurrent - newAngle > 180)
                newAngle = 450;
        }
        if (drag == Vector3.right)
        {
            newAngle = 0;

            if (angleCurrent > 180)
                newAngle = 360;

        }

        if (drag == Vector3.left)
        {
            newAngle = 180;
            if (angleCurrent - newAngle > 180)
                newAngle = 540;
        }
        Debug.Log(angleCurrent + " : " + newAngle);
        rotation = new Vector3(0, 0, newAngle);

        NeedlePivot.transform.rotation = Quaternion.Euler(rotation);
        // The needle pops in from zero scale to show the new prompt.
        TweenScale.AddTween(NeedlePivot, Vector3.zero, Vector3.one, 0.1f);
    }

    private void Update()
    {
        if (InputManager.instance.Pressed)
        {
            m_needRelease = false;
        }
        if (InputManager.instance.Drag && m_needRelease == false)
        {
            // The drag vector is the difference in viewport space between the current pointer and
            // the press point, with z dropped before use.
            var dif = Camera.main.WorldToViewportPoint(InputManager.instance.MouseWorldPosition) - Camera.main.ScreenToViewportPoint(InputManager.instance.MousePressPosition);
            dif.z = 0;

            OnHit(dif);
            m_needRelease = true;
        }
    }
}
