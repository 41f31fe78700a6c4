/*
 * Runs the end-of-level results panel. A caller first gives it the level and next scenes through
 * SetText and a revive callback through SetContinueMethod, then calls Activate with the outcome.
 * Activate stores the results, plays a jingle, saves the medal count on a win and starts
 * PanelRoutine. PanelRoutine then plays the panel animation, the score count-up and tokens on a
 * win, and the full-life heart token, before showing the ad button, the navigation buttons and a
 * cloud save. RetryButton.SceneToLoad is the save and leaderboard key, so SetText must run before
 * Activate.
 */
using com.adjust.sdk;
using FMOD.Studio;
using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics.Experimental;
using UnityEngine.SceneManagement;

public class ScoringLevel : MonoBehaviour {
    [Header("Anchor")]
    public GameObject Top;

    [Header("References")]
    public GameObject Root;
    public GameObject LevelRoot;
    public Text LevelTextId;
    public GameObject EndlessText;
    public Text VictoryText;
    public Animator Animator;

    public GameObject ButtonsRoot;
    public GameObject HeartRoot;
    public GameObject PawnRoot;
    public Image Heart02;
    public Text BestScore;
    public Text ScoreLabel;
    public Text BestScoreLabel;

    public Image Fader;

    [Header("Completion")]
    public GameObject WinToken;
    public GameObject SoulToken;
    public GameObject HeartToken;
    public Image SoulFillImage;

    [Header("Button")]
    public ChainLevelButton NextButton;
    public LoadSceneAds RetryButton;
    public Image NextPicto;
    public Sprite HomePicto;

    [Header("ads")]
    public GameObject AdButton;
    public Text AdText;
    public GameObject HeartBonus;
    public GameObject SoulsBonus;

    [Header("Score")]
    public SoulsCountPanel SoulsCount;
    public GameObject SoulCountBonus;
    public Text SoulBonusLabel;

    [Header("Fx")]
    public ParticleSystem ScoreToSouls;

    [Header("SpritesLoose")]
    public Sprite LooseBarSprite;
    public Image Parchemin;

    [Header("Sounds")]
    [FMODUnity.EventRef] public string WinJingle = "event:/JINGLES/JIN_Win";
    [FMODUnity.EventRef] public string LooseJingle = "event:/JINGLES/JIN_Lose";

    /// <summary>
    /// Looping scoring music, created in Start and stopped with a fade-out and released in
    /// OnDestroy.
    /// </summary>
    EventInstance jingleSound;
    /// <summary>
    /// Activate overwrites these three before it starts PanelRoutine, the only path into
    /// ScoreCoroutine.
    /// </summary>
    int m_score = 250;
    int m_scoreTreshold = 25;
    int m_bestScore = 0;
    bool m_win = false;
    bool m_alreadyRevived;
    /// <summary>
    /// When remaining equals total lives, the run took no damage: it earns an extra medal and plays
    /// HeartCoroutine, on a loss as well.
    /// </summary>
    int m_remainingLife = 0;
    int m_totalLife = 0;

    /// <summary>
    /// Drives the Animator's "Shuriken" integer and rises by one per token shown, so a win can
    /// reach 3: win, threshold and full life.
    /// </summary>
    int m_shurikenCount = 0;

    /// <summary>
    /// Invoked after a reviving ad; it must be set through SetContinueMethod first, or Invoke
    /// throws NullReferenceException.
    /// </summary>
    Action m_continueAction;
    /// <summary>
    /// Set when the run has a single life and never cleared here; it hides the level number reveal.
    /// </summary>
    bool m_endlessMode = false;
    float m_startTime;
    /// <summary>
    /// When true, PanelRoutine skips the level-name pause and ScoreCoroutine skips or breaks its
    /// count-up, so only the final values are written.
    /// </summary>
    bool m_skiped = false;

    private void Awake() {
        // Requires a Canvas on this object and points it at the current main camera.
        GetComponent<Canvas>().worldCamera = Camera.main;
    }

    void Start() {
        //scale down for IPAD
        if (NindashTools.IsIPad()) {
            Root.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
        }

        //sound
        try {
            jingleSound = FMODUnity.RuntimeManager.CreateInstance("event:/MUSIC/ScoringLoop");
        } catch (Exception ex) {
            Console.WriteLine(ex);
            throw;
        }
        jingleSound.start();

        //initialise static stuff
        Fader.raycastTarget = false;
        VictoryText.color= new Color(1,1,1,0);
        ButtonsRoot.SetActive(false);
        LevelRoot.GetComponent<Text>().color= new Color(.2f,.2f,.2f,0);
        LevelRoot.SetActive(false);
        LevelTextId.color = new Color(.2f,.2f,.2f,0);
        VictoryText.gameObject.SetActive(false);

        AdButton.transform.localScale = Vector3.zero;
        AdText.text = string.Empty;

        ScoreLabel.text = "0";
        SoulBonusLabel.text = string.Empty;

        WinToken.SetActive(false);
        SoulToken.SetActive(false);
        HeartToken.SetActive(false);
        SoulFillImage.fillAmount = 0;
        PawnRoot.SetActive(false);
        PawnRoot.transform.localScale= Vector3.one*0.5f;
        HeartRoot.SetActive(false);
        HeartRoot.transform.localScale = Vector3.one*0.5f;
        BestScoreLabel.text="0";
    }

    void OnDestroy(){
        jingleSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        jingleSound.release();
    }

    IEnumerator StartCoroutine() {
        yield return new WaitForSeconds(0.1f);
        Activate(true, 2000, 25, 2, 2,false);
    }

    public void SetText(string from, string to) {
        // The first split token of the scene name is parsed as the level number, and a non-numeric
        // token becomes 0; "07" shows as "7".
        LevelTextId.text= from.Split(NindashTools.LevelNameSplitters,StringSplitOptions.RemoveEmptyEntries)[0];
        Debug.Log(to);
        int levelId = 0;
        int.TryParse(LevelTextId.text,out levelId);
        LevelTextId.text = levelId.ToString();

        // The best score is stored under the level scene name, the same key RetryButton carries
        // into Activate.
        m_bestScore = SaveManager.GetBestScoreFor(from);
        BestScoreLabel.text = m_bestScore.ToString();

        NextButton.SceneToLoad = to;
        RetryButton.SceneToLoad = from;
    }

    void SendAdjustEvent(int level){
        AdjustEvent firstLevelWon = new AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");
        Adjust.trackEvent(firstLevelWon);
    }

    public void SetContinueMethod(Action continueAction) {
        m_continueAction = continueAction;
    }

    /// <summary>
    /// Re-parses the label, which SetText has already normalised, and reports completion or failure
    /// with the score attached.
    /// </summary>
    void SendAnalytics() {
        int levelId = 0;
        int.TryParse(LevelTextId.text,out levelId);
        LevelTextId.text = levelId.ToString();

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("score", m_score);

        if (m_win) {
            AnalyticsEvent.LevelComplete(levelId, null, param);
        } else {
            AnalyticsEvent.LevelFail(levelId, null, param);
        }
    }

    public void Activate(bool victory, int score, int scoreTreshold, int totalLife, int remainingLife,bool alreadyRevived) {
        //music
        var musicObject = GameObject.FindGameObjectWithTag("MusicControler");
        AudioGlobalControler musicControler = null;
        // The music controller is optional; without a tagged object the global music keeps
        // playing.
        if(musicObject != null){
            musicControler = musicObject.GetComponent<AudioGlobalControler>();
            musicControler.StopMusic();
        }

        m_score = score;
        m_scoreTreshold = scoreTreshold;
        m_remainingLife = remainingLife;
        m_totalLife = totalLife;
        m_win = victory;
        m_alreadyRevived = alreadyRevived;

        HeartBonus.SetActive(!victory);
        SoulsBonus.SetActive(victory);

        if (totalLife == 1) {
            m_endlessMode = true;
        }

        if (victory) {
            RuntimeManager.PlayOneShot(WinJingle);
            SaveManager.ReportToLeaderboard(RetryButton.SceneToLoad, m_score);
            // The label holds the parsed integer, so a first scene token of "01" still matches.
            if (LevelTextId.text == "1") {
                SendAdjustEvent(1);
            }
        } else {
            RuntimeManager.PlayOneShot(LooseJingle);
            Parchemin.sprite = LooseBarSprite;
        }

        PrivateActivate(m_win);
        SendAnalytics();
    }

    /// <summary>
    /// Medals are 1 for a win, plus 1 for full life, plus 1 for a score at or above the threshold.
    /// A win with 3 of 3 lives and 30 against 25 saves 3; a win with 2 of 3 and 10 against 25 saves
    /// 1. Losses save nothing.
    /// </summary>
    void PrivateActivate(bool victory) {
        if (victory == false) {
            NextPicto.sprite = HomePicto;
        }

        Root.SetActive(true);
        m_startTime = Time.realtimeSinceStartup;
        StartCoroutine(PanelRoutine());

        int scoreBonus = 0;
        if (m_win) {
            scoreBonus++;
            if (m_remainingLife == m_totalLife) {
                scoreBonus++;
            }
            if (m_score >= m_scoreTreshold) {
                scoreBonus++;
            }
            SaveManager.Save(RetryButton.SceneToLoad, scoreBonus, m_score, false);
        }
    }

    /// <summary>
    /// Timeline: the panel opens and waits 0.7 s, then the level number appears with a 0.55 s
    /// pause. Next come the score sequence on a win or the fail state on a loss, 0.2 s, the heart
    /// sequence on full life, 0.5 s, the ad button, 0.5 s, and finally the buttons.
    /// </summary>
    IEnumerator PanelRoutine() {
        Animator.SetTrigger("Open");
        RuntimeManager.PlayOneShot("event:/UI/UI_Small_Scroll");
        yield return new WaitForSeconds(0.7f);

        if (m_endlessMode == false) {
            LevelRoot.SetActive(true);
            if (m_skiped == false) {
                yield return new WaitForSeconds(0.55f);
            }
        }

        if (m_win) {
            yield return ScoreCoroutine();
        } else {
            VictoryText.text = m_win ? "Succes" : "SplashEnd_GameOver";
            VictoryText.gameObject.SetActive(true);
            Animator.SetBool("Fail", true);
            RuntimeManager.PlayOneShot("event:/UI/UI_Fail");
        }

        yield return new WaitForSeconds(0.2f);

        if (m_remainingLife == m_totalLife) {
            yield return HeartCoroutine();
        }

        // Curve keys for the scale tween: they peak at 1.5 at time 0.8 and settle at 1 at time 1.
        List<Keyframe> frames = new List<Keyframe>();
        frames.Add(new Keyframe(0f, 0f));
        frames.Add(new Keyframe(0.8f, 1.5f));
        frames.Add(new Keyframe(1f, 1f));

        yield return new WaitForSeconds(0.5f);
        // Start left the button at zero scale, so activating it alone would not show it; the tween
        // grows it to full size.
        AdButton.SetActive(true);
        AdText.text = m_win ? "Ad_WIN" : "Ad_LOOSE";
        TweenScale.AddTween(AdButton, Vector3.one * 0.35f, Vector3.one, 0.2f, frames.ToArray());
        AdButton.GetComponent<PlayAddButton>().AdSkippedAction = OnAddSkipped;
        if (m_win == false && m_alreadyRevived == true) {
            AdButton.GetComponent<PlayAddButton>().AlreadyUsed = true;
        }

        // A win, or a loss after a revive, makes the ad add souls; only a first loss offers the
        // continue callback.
        if (m_win == true || m_alreadyRevived == true) {
            AdButton.GetComponent<PlayAddButton>().AdViewedAction = OnAddViewed_Score;
        } else {
            AdButton.GetComponent<PlayAddButton>().AdViewedAction = OnAddViewed_Continue;
        }

        yield return new WaitForSeconds(0.5f);
        ButtonsRoot.SetActive(true);
        RuntimeManager.PlayOneShot("event:/UI/UI_SignAppear");
        SaveManager.SaveCloudData();
    }

    public void OnAddSkipped() {
        AdButton.SetActive(false);
        AdText.gameObject.SetActive(false);
    }

    public void OnAddViewed_Continue() {
        // The unload is asynchronous, so the callback runs while the scoring scene is still being
        // removed.
        SceneManager.UnloadSceneAsync("SCoringLevel");
        m_continueAction.Invoke();
    }

    public void OnAddViewed_Score() {
        StartCoroutine(AddScore(m_score));
    }

    /// <summary>
    /// Requires an Image on the token, which starts transparent at triple size and then shrinks to
    /// normal size while fading in over 0.3 s.
    /// </summary>
    void PLayTokenAnimation(GameObject token) {
        token.SetActive(true);
        token.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        token.transform.localScale = Vector3.one * 3;
        TweenScale.AddTween(token, Vector3.one * 3, Vector3.one, 0.3f);
        TweenAlpha.AddTween(token, 0, 1, 0.3f);
    }

    /// <summary>
    /// Pops the heart root from half to full size and holds it 1 s, then shrinks it away and
    /// reveals the heart token, adding one shuriken about 0.35 s later.
    /// </summary>
    IEnumerator HeartCoroutine() {
        HeartRoot.SetActive(true);
        List<Keyframe> frames = new List<Keyframe>();
        frames.Add(new Keyframe(0f, 0f));
        frames.Add(new Keyframe(0.8f, 1.5f));
        frames.Add(new Keyframe(1f, 1f));
        TweenScale.AddTween(HeartRoot, Vector3.one * 0.5f, Vector3.one, 0.2f, frames.ToArray());
        yield return new WaitForSeconds(1f);

        TweenScale.AddTween(HeartRoot, Vector3.one, Vector3.zero, 0.2f);

        yield return new WaitForSeconds(0.1f);
        PLayTokenAnimation(HeartToken);

        yield return new WaitForSeconds(0.25f);
        m_shurikenCount++;
        Animator.SetInteger("Shuriken", m_shurikenCount);
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForSeconds(0.1f);
    }

    IEnumerator AddScore(int value) {
        // The full value is saved at once, but only up to 2000 drives the orb effect and label
        // climb; a negative value emits nothing.
        int emitCount = Mathf.Clamp(value, 0, 2000);
        SaveManager.AddScore(value);
        yield return StartCoroutine(EmitFX(emitCount, value));
    }

    IEnumerator EmitFX(int particleCount, int addedScore) {
        int emissionPack = 1;
        int emittedParticles = 1;
        int textVariation = 1;

        // AddScore has already saved the added score, so subtracting it recovers the total from
        // before the addition for the label to climb from.
        int soulInitial = SaveManager.CurrentScoreCount() - addedScore;
        SoulsCount.SoulCountLabel.text = soulInitial.ToString();

        // Each step emits a pack of particles and moves the count down in bands: 100, 50, 40, 8,
        // then 1. Every band's step is smaller than its lower bound, so the label ends exactly at
        // the start plus particleCount. For 250 the steps are 4 of 40, 9 of 8 and 18 of 1, which
        // is 31 steps over about 1.55 s.
        while (particleCount > 0) {
            if (particleCount > 1000) {
                emissionPack = 15;
                emittedParticles = 100;
                textVariation = 100;
            } else if (particleCount > 500) {
                emissionPack = 10;
                emittedParticles = 50;
                textVariation = 50;
            } else if (particleCount > 100) {
                emissionPack = 5;
                emittedParticles = 40;
                textVariation = 40;
            } else if (particleCount > 20) {
                emissionPack = 2;
                emittedParticles = 8;
                textVariation = 8;
            } else {
                emissionPack = 1;
                emittedParticles = 1;
                textVariation = 1;
            }

            RuntimeManager.PlayOneShot("event:/UI/UI_Orbs");
            soulInitial += textVariation;
            SoulsCount.SoulCountLabel.text = soulInitial.ToString();
            ScoreToSouls.Emit(emissionPack);
            particleCount -= emittedParticles;
            yield return new WaitForSeconds(0.05f);
        }

        SoulsCount.CheckText();
    }


    IEnumerator ScoreCoroutine() {
        float previousfillAmount = 0;
        int score = 0;
        // The count-up spreads across 60 frames. The fill is score over threshold, capped at 1: 10
        // against 25 fills to 0.4, 30 against 25 to 1, and a threshold of 0 also gives 1.
        float scorePerFrame = m_score / 60f;
        float finalFillAmount = Mathf.Min((float)m_score / m_scoreTreshold, 1f);
        float fillPerFrame = finalFillAmount / 60f;
        EventInstance scoreBoucle = FMODUnity.RuntimeManager.CreateInstance("event:/UI/UI_ScoreCount");
        scoreBoucle.start();
        PawnRoot.SetActive(true);
        List<Keyframe> frames = new List<Keyframe>();
        frames.Add(new Keyframe(0f, 0f));
        frames.Add(new Keyframe(0.8f, 1.5f));
        frames.Add(new Keyframe(1f, 1f));
        TweenScale.AddTween(PawnRoot, Vector3.one * 0.5f, Vector3.one, 0.2f, frames.ToArray());
        yield return new WaitForSeconds(1f);

        TweenScale.AddTween(PawnRoot, Vector3.one, Vector3.zero, 0.2f);

        yield return new WaitForSeconds(0.1f);
        PLayTokenAnimation(WinToken);

        if (m_skiped == false) {
            // The skip flag is checked each frame, so skipping mid-count jumps straight to the
            // final values written after the loop.
            for (int i = 0; i < 60; i++) {
                if (m_skiped == true) {
                    break;
                }

                score = Math.Max((int)(i * scorePerFrame), 0);
                previousfillAmount = Math.Max((i - 1) * fillPerFrame, 0f);
                ScoreLabel.text = score.ToString();
                SoulFillImage.fillAmount = Math.Max(i * fillPerFrame, 0f);
                yield return new WaitForEndOfFrame();
            }
        }

        if (m_win) {
            m_shurikenCount += 1;
            Animator.SetInteger("Shuriken", m_shurikenCount);
        }

        // Reaching the threshold shows the soul token, as the save medal counts it.
        if (m_score >= m_scoreTreshold) {
            PLayTokenAnimation(SoulToken);
            m_shurikenCount += 1;
            Animator.SetInteger("Shuriken", m_shurikenCount);
        }

        // A tie with the stored best counts as well, turning both labels red and showing the new
        // score.
        if (m_score >= m_bestScore && m_win) {
            BestScore.color = Color.red;
            BestScoreLabel.text = m_score.ToString();
            BestScoreLabel.color = Color.red;
        }

        scoreBoucle.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        scoreBoucle.release();

        // Started without waiting, so the soul count and orbs animate while this coroutine
        // finishes.
        StartCoroutine(AddScore(m_score));

        // The loop stops at frame 59 and may be skipped, so the exact final score and fill are set
        // here.
        ScoreLabel.text = m_score.ToString();
        SoulFillImage.fillAmount = finalFillAmount;
        yield return new WaitForSeconds(0.3f);
    }
}
