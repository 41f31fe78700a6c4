/*
 * Runs the shared lifecycle of a timed boss minigame that subclasses specialise. StartMinigame
 * fixes the duration from the saved shuriken count and starts the timer sound. On an instance's
 * first start it plays the rules intro before State becomes RUNNING; later starts set RUNNING at
 * once. Each frame Advance counts m_timer down and fills the chrono image, and OnEnding fires when
 * the timer passes zero. Subclasses call OnCompleted on a win, which raises OnMinigameSucces and
 * then ends the game, reporting the result to Owner.
 */
using static Ninja;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public enum MinigameState
{
    WAITING,
    RUNNING,
    ENDED
}

public class BaseMinigame : MonoBehaviour
{
    /// <summary>
    /// Raised from OnSucces with SuccesReward as the score value.
    /// </summary>
    public event ScoreChangeEventHandler OnMinigameSucces;

    public MinigameState State;
    public GameObject MinigameRoot;

    [Header("Intro")]
    public GameObject Rules;

    public CanvasGroup GameArea;

    public int SuccesReward;
    public float MinigameDuration = 10f;

    [Header("References")]
    public ParticleSystem[] HitFX;
    public Image LifeGauge;
    public Image ChronoImage;
    public GameObject VisualRoot;
    public Image Visual;
    public GameObject GoButton;


    [HideInInspector] public GiantSkeleton Owner;

    private FMOD.Studio.EventInstance m_timerSound;

    protected float m_timer;

    /// <summary>
    /// Holds the Inspector value of MinigameDuration, because StartMinigame overwrites
    /// MinigameDuration with a scaled value on every start.
    /// </summary>
    private float m_configuredDuration;

    /// <summary>
    /// Set only by OnCompleted and passed to Owner in OnEnding.
    /// </summary>
    private bool m_succes;

    private LevelUIRoot m_UIRoot;

    virtual protected void Awake()
    {
        MinigameRoot.SetActive(false);
        m_configuredDuration = MinigameDuration;
    }

    public virtual void ResetMinigame()
    {
        MinigameRoot.SetActive(false);
        State = MinigameState.WAITING;
    }

    /// <summary>
    /// Shakes VisualRoot between two rotations of 15 degrees about z, mirrored when direction is
    /// negative, over 0.5 seconds.
    /// </summary>
    protected void HitCoroutineAnimation(float direction = 1f)
    {

        FMODUnity.RuntimeManager.PlayOneShot("event:/FOLEYS/ENEMIES/SKELETONS/FOL_Skeletons_Hit");
        
        var keyframes = new System.Collections.Generic.List<Keyframe>();

        // The curve starts and ends at 0.5 and swings above and below it with a shrinking
        // amplitude.
        keyframes.Add(new Keyframe(0f, 0.5f));
        keyframes.Add(new Keyframe(0.05f, 1f));
        keyframes.Add(new Keyframe(0.3f, 0.2f));
        keyframes.Add(new Keyframe(0.5f, 0.7f));
        keyframes.Add(new Keyframe(0.7f, 0.35f));
        keyframes.Add(new Keyframe(0.9f, 0.55f));


        keyframes.Add(new Keyframe(1f, 0.5f));

        TweenRotation.AddTween(
            VisualRoot.gameObject,
            Vector3.back * 15 * direction,
            -Vector3.back * 15 * direction,
            0.5f,
            keyframes.ToArray());
    }

    /// <summary>
    /// Removes any TweenRotation component on this GameObject.
    /// </summary>
    protected void StopHitAnimation()
    {
        var tween = GetComponent<TweenRotation>();
        if (tween != null)
            Destroy(tween);
    }




    /// <summary>
    /// Does nothing here; subclasses override it to show a miss.
    /// </summary>
    virtual protected IEnumerator HitFailCoroutine()
    {
        yield break;
    }

    virtual public void StartMinigame()
    {
        // Needs an object tagged LevelUIRoot in the scene, because Advance reads its pause state.
        m_UIRoot = GameObject.FindGameObjectWithTag("LevelUIRoot").GetComponent<LevelUIRoot>();
        m_timerSound = FMODUnity.RuntimeManager.CreateInstance("event:/UI/UI_MiniGamesTimer");
		m_timerSound.start();

        // Fewer than 15 shurikens gives 30 seconds. From 15 to 29 the duration is blended from 30
        // toward the configured value: for example 20 shurikens and a configured 10 give Lerp(30,
        // 10, 0.667) ≈ 16.7 seconds. At 30 or more the configured value is used unchanged.
        var shurikenCount = SaveManager.CurrentShurikenCount();
        MinigameDuration = m_configuredDuration;
        if (shurikenCount < 15)
        {
            MinigameDuration = 30;
        }
        if (shurikenCount < 30)
        {
            MinigameDuration = Mathf.Lerp(30, MinigameDuration, shurikenCount / 30f);
        }


        MinigameRoot.SetActive(true);

        // The rules intro plays only on the first start of each instance.
        if (RulesShown)
        {
            m_timer = MinigameDuration;
            State = MinigameState.RUNNING;
        }
        else
        {
            RulesShown = true;
            StartCoroutine(ShowRules());
        }
    }

    private bool RulesShown;
    /// <summary>
    /// Timeline: the rules pop in over 0.2 seconds, hold for 0.9, slide back over 0.4, then the
    /// game area fades in over 0.4. The timer and RUNNING state begin after about 1.9 seconds.
    /// </summary>
    private IEnumerator ShowRules()
    {
        // Saved before Rules is moved to the origin, so the slide can return it to its layout
        // spot.
        var rulePos = Rules.transform.localPosition;
        GameArea.alpha = 0;
        Rules.transform.position = Vector3.zero;

        var frames = new System.Collections.Generic.List<Keyframe>();
        frames.Add(new Keyframe(0, 0));
        frames.Add(new Keyframe(0.8f, 1.4f));
        frames.Add(new Keyframe(1, 1));
        var tween = TweenScale.AddTween(Rules, Vector3.one * 0.5f, Vector3.one, 0.2f, frames.ToArray());

        yield return new WaitForSeconds(0.2f + 0.9f);
        TweenPosition.AddTween(Rules, this.Rules.transform.position, rulePos, 0.4f);
        yield return new WaitForSeconds(0.4f);
        TweenAlpha.AddTween(this.GameArea.gameObject, 0, 1, 0.4f);
        yield return new WaitForSeconds(0.4f);
        m_timer = MinigameDuration;
        State = MinigameState.RUNNING;
    }

    /// <summary>
    /// Stops and releases the timer sound, so it has to be recreated by the next StartMinigame.
    /// </summary>
    virtual public void OnEnding()
    {
        m_timerSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        m_timerSound.release();
        State = MinigameState.ENDED;
        if (Owner != null)
            Owner.OnMinigameEnd(m_succes);
    }

    /// <summary>
    /// Starts play directly and shrinks GoButton away.
    /// </summary>
    public void StartCliced()
    {
        State = MinigameState.RUNNING;
        TweenScale.AddTween(GoButton, Vector3.one, Vector3.zero, 0.1f);
    }

    /// <summary>
    /// Frozen while WAITING or while the options menu reports pause.
    /// </summary>
    public virtual void Advance(float dt)
    {
        if (State == MinigameState.WAITING || m_UIRoot.OptionRoot.IsPaused())
            return;


        dt = Time.deltaTime;
        m_timer -= dt;
        if (m_timer < 0)
            OnEnding();

        // The chrono fills as time runs out: with a 10 second duration and 7.5 seconds left,
        // fillAmount is 0.25.
        ChronoImage.fillAmount = 1 - m_timer / MinigameDuration;
    }

    public virtual void OnSucces()
    {
        m_timerSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        OnMinigameSucces(this, SuccesReward);
    }
    /// <summary>
    /// m_succes is set first so that OnEnding reports a win to Owner.
    /// </summary>
    protected void OnCompleted()
    {
        m_succes = true;
        OnSucces();
        OnEnding();
    }

    virtual protected void PlayHitFX()
    {
        for (int i = 0; i < HitFX.Length; i++)
        {
            HitFX[i].Play();
        }
    }
}
