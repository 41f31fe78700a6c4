/*
 * Shows the daily gift panel. Open asks the anti-cheat TimeCheatingDetector for a forced check
 * while a loading text animates dots, and then shows either a warning or the cards. InitDailyGift
 * reads the stored last-gift date and consecutive count through SaveManager, decides whether a
 * gift can be collected, and gives each card its reward and the time left. Collect pays the
 * flowers for the current streak step, advances the streak and runs InitDailyGift again. Update
 * keeps the waiting card's countdown moving and re-checks once the countdown runs out.
 */
#define DEBUG
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class DailyGiftRoot : MonoBehaviour
{
    public GameObject Center;
    public CanvasGroup Group;
    public GameObject SoulCanvas;
    public GameObject Root;
    public GameObject Warning;
    [Header("Loading")]
    public GameObject LoadingPanel;
    public Text LoadingText;

    [Header("controls")]
    public List<DailyGiftCard> Cards;

    [Header("GD")]
    public List<int> RewardFlowers;

    private bool m_collectable;
    private float m_nextLoadText;
    private bool m_loaded;
    private bool m_onQuit;
    private Animator m_animator;

    private void Start()
    {
        m_animator = GetComponent<Animator>();
        // An aspect above 0.74 (width over height, e.g. 0.75 on a 3:4 screen) switches the
        // animator to its Square layout.
        if (Camera.main != null && Camera.main.aspect > 0.74f)
        {
            m_animator.SetBool("Square", true);
        }
        
        SoulCanvas.SetActive(false);
        InitDailyGift();
    }

    /// <summary>
    /// A gift is collectable when now is after the stored date, and the streak resets when more
    /// than one day has passed since that date. Example: with a stored date of Monday 10:00,
    /// Tuesday 11:00 is past giftEnd (Tuesday 10:00), so the count resets and the date moves to
    /// 26.4 hours ago. Monday 12:00 is only past lastGift, so the gift is collectable without a
    /// reset.
    /// </summary>
    private void InitDailyGift()
    {
        //Init PlayerPref
        if(ObscuredPrefs.HasKey("consecutiveGift") == false )
        {
            SaveManager.SetConsecutiveGift(0);
            SaveManager.SetLastGiftDate(DateTime.Now.AddDays(-1));
            m_collectable = false;
        }
        else
        {
            DateTime lastGift = SaveManager.GetLastGiftDate();
            DateTime giftEnd = lastGift.AddDays(1);
        if (DateTime.Now > giftEnd)
        {
            Debug.Log("ResetGift count");
            SaveManager.SetConsecutiveGift(0);
            SaveManager.SetLastGiftDate(DateTime.Now.AddDays(-1.1f));
            m_collectable = true;
        }
        else
        {
            if (DateTime.Now > lastGift)
            {
                m_collectable = true;
            }
            else
            {
                m_collectable = false;
            }
        }
        }
        Debug.Log(SaveManager.GetLastGiftDate() +" : " + DateTime.Now);
        // This is negative when the stored date has already passed, and the cards receive it as
        // their countdown.
        TimeSpan timeRemaining = SaveManager.GetLastGiftDate() - DateTime.Now;

            foreach (DailyGiftCard card in Cards)
        {
            // Each card's ConsecutifIndex must be a valid index into RewardFlowers.
            card.initialise(RewardFlowers[card.ConsecutifIndex], m_collectable, timeRemaining);
        }
    }

    public void Collect()
    {
        int count = SaveManager.GetConsecutiveGift();
        // Both the reward index and the stored count stop at the last entry, so a list of 7
        // rewards never stores more than 6 and long streaks keep paying the final amount.
        SaveManager.AddFlowers(RewardFlowers[Mathf.Min(SaveManager.GetConsecutiveGift(), RewardFlowers.Count - 1)]);
        SaveManager.SetConsecutiveGift(Math.Min(count + 1, RewardFlowers.Count - 1));
        SaveManager.SetLastGiftDate(SaveManager.GetLastGiftDate());
        m_collectable = false;

        RuntimeManager.PlayOneShot("event:/UI/UI_CharacterUnlock");

        // Rebuilding refreshes every card with the new streak and the collectable flag.
        InitDailyGift();
    }

    #region TIME CHEAT
    public void TimeCheatingCallBack(bool cheat)
    {
        // Setting m_loaded stops the loading-dot animation in Update.
        m_loaded = true;
        LoadingPanel.SetActive(false);
        if (cheat)
        {
            OpenWarning();
        }
        else
        {
            OpenDaily();
        }
    }

    private void OpenWarning()
    {
        Warning.SetActive(true);
    }

    private void OpenDaily()
    {
        InitDailyGift();
        LoadingPanel.SetActive(false);
        SoulCanvas.SetActive(true);
        Debug.Log(SaveManager.GetConsecutiveGift());
        Center.transform.localScale = Vector3.one;
        Root.SetActive(true);
        m_animator.enabled = true;
        m_animator.SetTrigger("Open");
        RuntimeManager.PlayOneShot("event:/UI/UI_Small_Scroll");
    }

    public void Open()
    {
        m_loaded = false;
        Group.alpha = 1f;
        LoadingPanel.SetActive(true);
        // While a check is already in progress the method returns early and the loading panel
        // stays up.
        if (TimeCheatingDetector.Instance.IsCheckingForCheat)
        {
            return;
        }
        // The second callback reports cheating, so a failed check also ends on the warning.
        TimeCheatingDetector.Instance.ForceCheck(TimeCheatingCallBack, () =>
        {
            TimeCheatingCallBack(true);
            return;
        });
    }

    IEnumerator OpenTestCoroutine()
    {
        yield return new WaitForSeconds(1.5f);
        OpenDaily();
    }

    #endregion

    public void OnOpenFinished()
    {
        StartCoroutine(OpenFinishedCoroutine());
    }

    /// <summary>
    /// After 0.2 s this triggers Close and disables the animator, so the animator no longer drives
    /// the panel.
    /// </summary>
    private IEnumerator OpenFinishedCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        m_animator.SetTrigger("Close");
        m_animator.enabled = false;
    }

    public void QuitWarning()
    {
        Warning.SetActive(false);
    }

    public void QuitCollection()
    {
        SoulCanvas.SetActive(false);
        // m_onQuit blocks repeated presses until DisableCoroutine clears it.
        if (m_onQuit)
            return;

        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_NO_Clic");

        m_onQuit = true;
        List<Keyframe> keyframes = new List<Keyframe>();
        keyframes.Add(new Keyframe(0f,1f));
        keyframes.Add(new Keyframe(0.2f,1.1f));
        keyframes.Add(new Keyframe(1f,0.0f));

        // The root is deactivated 0.3 s later, after the 0.2 s scale tween and the 0.22 s fade
        // have finished.
        TweenScale.AddTween(Center, Vector3.one * 0.5f, Vector3.one, 0.2f, keyframes.ToArray());
        TweenAlpha.AddTween(Group.gameObject, 1f, 0f, 0.22f);
        StartCoroutine(DisableCoroutine());
    }

    private IEnumerator DisableCoroutine()
    {
        yield return new WaitForSeconds(0.3f);
        Root.SetActive(false);
        m_onQuit = false;
    }

    void Update()
    {
        // While the panel waits, the card at the streak index shows the countdown. Once the
        // countdown turns negative, InitDailyGift makes the gift collectable again.
        if(!m_collectable)
        {
            TimeSpan timeRemaining = SaveManager.GetLastGiftDate() - DateTime.Now;
            Cards[SaveManager.GetConsecutiveGift()].Advance(timeRemaining);

            if(timeRemaining < TimeSpan.Zero)
            {
                InitDailyGift();
            }
        }

        #region LoadingAnim
        if (!m_loaded)
        {
            // A dot is appended every 0.3 s, and the text wraps back to one dot after it passes
            // five characters.
            m_nextLoadText -= Time.deltaTime;
            if (m_nextLoadText < 0f)
            {
                m_nextLoadText = 0.3f;
                LoadingText.text += ".";

                if (LoadingText.text.Length > 5)
                {
                    LoadingText.text = ".";
                }
            }
        }
        #endregion
    }
}
