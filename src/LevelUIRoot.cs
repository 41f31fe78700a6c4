/*
 * Drives the level heads-up display: the hearts and heart shield, the boss life bar, the cinematic
 * bars, the side bars for wide screens, and the kunai focus lines with their looping FMOD sound.
 * Prepare, also reached through Initialise, sets the level type and life points before play.
 * OnHit, OnRevive and OnHitShield then update the hearts. Between waves, StartNextWave closes the
 * focus lines, plays the scroll step through WaveUiView, and asks LevelWaveControler to precreate
 * and then create the next wave. WaveControler must therefore be assigned before any wave or
 * focus-line call.
 */
using UnityEngine;
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelUIRoot : MonoBehaviour
{
    public int MaxLifePoint;
    public CanvasScaler MyCanvasSclaer;
    [Header("TopAnchors")]
    public GameObject TopLeftAnchor;
    public GameObject TopRightAnchor;

    [Header("Center")]
    public Image Fader;
    public Image BlackScreen;
    public WaveUiView WaveView;

    [Header("Hearts")]
    public Transform HeartRoot;
    public List<GameObject> HeartList;
    public GameObject HeartShield;

    [Header("Score")]
    public ScoreRoot Score;

    [Header("BlackLine")]
    public GameObject TopBlack;
    public GameObject BottomBlack;

    public GameObject LeftBlack;
    public GameObject RightBlack;

    [Header ("KunaiTime")]
    public GameObject KunaiTime;
    public GameObject LeftKunai;
    public GameObject RightKunai;

    [Header ("Options")]
    public Options OptionRoot; 

    [Header("Boss")]
    public GameObject BoosLifeRoot;
    public Image BossRemaingLife;

    [Header("KunaiTime")]
    public Animator KunaiTimeAnimator;

    [HideInInspector]
    public LevelWaveControler WaveControler;


    private Vector2 m_bossBaslifeSize;
    private Rect m_bossBaseREct;
    private LevelType m_levelType;
    private int m_lifePoint;
    private bool m_currentCinematicMode;
    private FMOD.Studio.EventInstance m_focusLineSound;

    void Awake()
    {
        if (NindashTools.IsIphoneX())
        {
        }

        // The screen starts fully black and fades to clear over 0.5 s.
        BlackScreen.color = Color.black;
        TweenAlpha.AddTween(BlackScreen.gameObject, 1f, 0f, 0.5f);
        HeartShield.SetActive(false);
        Fader.color = new Color(0f, 0f, 0f, 0f);
        WaveView.gameObject.SetActive(false);
        KunaiTime.SetActive(false);
        KunaiTimeAnimator.gameObject.SetActive(false);
        // The boss bar's full size is stored here and used as the 100% width by AdvanceBossState.
        m_bossBaslifeSize = BossRemaingLife.rectTransform.sizeDelta;
        m_bossBaseREct = BossRemaingLife.rectTransform.rect;
    }

    void OnDestroy()
    {
        // The focus-line loop fades out instead of outliving the HUD.
        if (m_focusLineSound != null)
        {
            m_focusLineSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            m_focusLineSound.release();
        }
    }

    public IEnumerator SetWaveCount(int waveCount)
    {
        WaveView.gameObject.SetActive(true);
        // Scale starts at zero so OpenCoroutine's tween can grow the scroll from nothing.
        WaveView.transform.localScale = Vector3.zero;
        yield return WaveView.BuildWaveUiView(waveCount, this);
    }

    public void Initialise(LevelType type, bool needShield)
    {
        Prepare(type, needShield);
        if (needShield)
        {
            StartCoroutine(PlayShield());
        } 
    }

    public IEnumerator PlayStoryIntro(int waveCount)
    {
        yield return SetWaveCount(waveCount);
    }

    public void Prepare(LevelType type, bool needShield)
    {
        m_levelType = type;
        if (needShield)
        {
            StartCoroutine(PlayShield());
        }

        // Boss levels narrow the view to 9:16 with the side bars.
        if (type != LevelType.Boss)
            BoosLifeRoot.SetActive(false);
        else
            ConstraintTo(9f/16f);

        // Endless levels get a single life, which also hides the heart row because the row only
        // shows for more than one life.
        if (type == LevelType.Endless)
        {
            MaxLifePoint = 1;
        }

        m_lifePoint = MaxLifePoint;
        HeartRoot.gameObject.SetActive(m_lifePoint > 1);
    }

    private void ConstraintTo(float ratio)
    {
        if(Camera.main.aspect > ratio)
        {
            // Each side bar moves in by half of the aspect excess scaled by 592. Example: aspect
            // 0.75 against 0.5625 gives 0.1875 × 592 = 111, so each bar shifts 55.5 units.
            float sideOffset = (Camera.main.aspect - ratio)* 592;
            LeftBlack.transform.localPosition = new Vector3(sideOffset / 2, 0, 0);
            LeftBlack.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
            RightBlack.transform.localPosition = new Vector3(-sideOffset / 2, 0, 0); ;
            RightBlack.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
            Debug.Log(sideOffset);
        }
    }

    IEnumerator PlayShield()
    {
        yield return new WaitForSeconds(2f);
        HeartShield.gameObject.SetActive(true);
    }

    public void PlayKunaiTime()
    {
        KunaiTime.SetActive(true);
        KunaiTimeAnimator.gameObject.SetActive(true);
        KunaiTimeAnimator.SetTrigger("Play");
        RuntimeManager.PlayOneShot("event:/UI/UI_ShurikenTime");
        FocusLine(true, 0f, 30f);
    }

    public void AdvanceBossState(BaseBoss boss)
    {
        // Scales the stored full width by the ratio of remaining life to base life and keeps the
        // height.
        BossRemaingLife.rectTransform.sizeDelta = new Vector2(boss.RemainingLife / boss.BaseLifePoint * m_bossBaslifeSize.x, m_bossBaslifeSize.y);
    }

    public IEnumerator OnWaveClear(int index)
    {
        // Tutorial and endless levels, which build no scroll, skip the scroll step.
        if (m_levelType != LevelType.Tuto && m_levelType != LevelType.Endless)
        {
            WaveView.gameObject.SetActive(true);
            WaveView.transform.localScale = Vector3.one;
            yield return WaveView.ToWave(index);
        }
    }

    public void StartNextWave(int index)
    {
        
        FocusLine(false, 0, 100);
        StartCoroutine(WaveClearCoroutine(index));
    }

    public IEnumerator PlayFinishAnimation(int index)
    {
        WaveView.gameObject.SetActive(true);
        WaveView.transform.localScale = Vector3.one;
        yield return WaveView.ToWave(index);
    }

    /// <summary>
    /// The order matters: scroll step, 0.5 s pause, PrecreateWave, then the scroll is hidden before
    /// CreateWave starts the wave.
    /// </summary>
    IEnumerator WaveClearCoroutine(int index)
    {
        yield return OnWaveClear(index);
        yield return new WaitForSeconds(0.5f);
        yield  return WaveControler.PrecreateWave();
        WaveView.gameObject.SetActive(false);
        WaveControler.CreateWave();
    }

    public void SetCinematicMode(bool enable)
    {
        // Calling again with the same state does not restart the tweens.
        if (m_currentCinematicMode == enable)
            return;

        m_currentCinematicMode = enable;
        // -Vector3.down * 50 is (0, 50, 0), so disabling moves TopBlack up and BottomBlack down by
        // 50 over 0.2 s, and enabling brings both to zero.
        TweenPosition.AddTween(TopBlack, TopBlack.transform.localPosition, enable ? Vector3.zero : -Vector3.down * 50, 0.2f);
        TweenPosition.AddTween(BottomBlack, BottomBlack.transform.localPosition,  enable ? Vector3.zero: Vector3.down * 50, 0.2f);
    }

    public void FocusLine(bool enable, float xposition, float scale)
    {
        KunaiTime.SetActive(true);
        // Closed lines rest at ±100, or at ±30 during shuriken time while life remains.
        float line = 100;
        if(WaveControler.IsOnShuriKenTime() && m_lifePoint > 0)
        {
            line = 30;
        }
        FMOD.Studio.PLAYBACK_STATE state;
        if (enable)
        {
            // A new instance is created only when none is playing, so repeated enables don't stack
            // the loop.
            if (m_focusLineSound != null)
            {
                m_focusLineSound.getPlaybackState(out state);
                if(state == FMOD.Studio.PLAYBACK_STATE.STOPPED || state == FMOD.Studio.PLAYBACK_STATE.STOPPING)
                {
                    m_focusLineSound = RuntimeManager.CreateInstance("event:/FX/FX_ShurikenTime");
                    m_focusLineSound.start();
                }
            }
            else
            {
                m_focusLineSound = RuntimeManager.CreateInstance("event:/FX/FX_ShurikenTime");
                m_focusLineSound.start();
            }
        }
        else
        {
            // Disabling leaves the sound running while shuriken time is still on.
            if(!WaveControler.IsOnShuriKenTime() && m_focusLineSound != null)
            {
                m_focusLineSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                m_focusLineSound.release();
                m_focusLineSound = null;
            }
        }

        KunaiTime.transform.position = new Vector3(xposition, 0, 0);
        // Open lines sit at ±scale and closed ones at ±line, tweened over 0.2 s.
        TweenPosition.AddTween(LeftKunai, LeftKunai.transform.localPosition, enable ? -Vector3.right * scale: -Vector3.right *line, 0.2f);
        TweenPosition.AddTween(RightKunai, RightKunai.transform.localPosition, enable ?  Vector3.right * scale: Vector3.right * line, 0.2f);
    }

    public void PresentNinja(Ninja ninja)
    {
        ninja.OnScoreChange += OnScoreChange;
    }

    private void OnScoreChange(object sender, int value)
    {
        Score.UpdateScore(value);
    }

    public void OnHit(int strength)
    {
        // Life never drops below zero, and heart i stays visible while life exceeds i.
        m_lifePoint = Mathf.Clamp(m_lifePoint - strength, 0,int.MaxValue);
        for (int i = 0; i < HeartList.Count; i++)
        {
            HeartList[i].SetActive(m_lifePoint > i);
        }
    }

    public void OnHitShield()
    {
        HeartShield.SetActive(false);
    }

    public void OnRevive()
    {
        // A revive always restores exactly one heart.
        m_lifePoint = 1;
        for (int i = 0; i < HeartList.Count; i++)
        {
            HeartList[i].SetActive(m_lifePoint > i);
        }
    }

    public int GetLifePoint()
    {
        return m_lifePoint;
    }
}
