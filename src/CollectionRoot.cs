/*
 * Drives the collection screen. Open resets the panels to the ninja tab, plays the opening
 * animation and recomputes the completion gauge, and OnOpenFinished fades SkinPanel in before
 * disabling the animator. The back action first closes any open info panel and otherwise runs
 * QuitCollection. QuitCollection tweens the screen out and hides Root once a short coroutine ends,
 * and the m_onQuit flag guards against overlapping quits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CollectionRoot : MonoBehaviour
{
    public GameObject Center;
    public CanvasGroup Group;
    public CanvasGroup SkinPanel;
    public CollectionNinjaPanel NinjaPanel;
    public CollectionTab NinjaTab;
    public CollectionInfoPanel InfoPanel;
    public CollectionInfoPanel EnemyInfoPanel;
    
    public GameObject Root;
    public GameObject SoulCanvas;

    [Header("Panel")]
    public GameObject EnemyPanel;
    public GameObject AchievementPanel;
    public ICollectionPanel AchievementCollectionPanel;
    public GameObject FXPanel;
    public ICollectionPanel FXCollectionPanel;

    [Header("progression")]
    public Image CompletionImage;
    public Text CompletionText;

    Animator m_animator;
    bool m_onQuit;
    bool m_openedOnce = false;

    private void Start()
    {
        m_animator = GetComponent<Animator>();

        // An aspect above 0.74 selects the squarer layout: 3:4 gives 0.75 and sets it, while 9:16
        // gives 0.5625 and does not.
        if (Camera.main.aspect > .74f)
        {
            m_animator.SetBool("Square", true);
        }
        SkinPanel.alpha = 0;
        SoulCanvas.SetActive(false);
    }

    /// <summary>
    /// Back closes whichever info panels are open and leaves the collection only when none was
    /// open.
    /// </summary>
    public void OnPreviousPressed()
    {
        bool close = true;
        if (InfoPanel.gameObject.activeInHierarchy)
        {
            close = false;
            InfoPanel.Close();
        }
        if (EnemyInfoPanel.gameObject.activeInHierarchy)
        {
            close = false;
            EnemyInfoPanel.Close();
        }

        if (close)
            QuitCollection();
    }

    /// <summary>
    /// Reports something purchasable only until Open has run once on this instance; after that it
    /// always returns false.
    /// </summary>
    public bool HasUnlockableSkin()
    {
        if (!m_openedOnce)
            return NinjaPanel.NeedPastille() || AchievementCollectionPanel.NeedPastille() || FXCollectionPanel.NeedPastille();
        return false;
    }

    /// <summary>
    /// SkinPanel starts transparent here and is faded in later by OnOpenFinished.
    /// </summary>
    public void Open()
    {
        m_openedOnce = true;
        InfoPanel.gameObject.SetActive(false);
        EnemyInfoPanel.gameObject.SetActive(false);
        Center.transform.localScale = Vector3.one;
        SkinPanel.alpha = 0;
        SkinPanel.gameObject.SetActive(true);
        NinjaTab.ForceSelect();
        EnemyPanel.SetActive(false);
        AchievementPanel.SetActive(false);
        FXPanel.SetActive(false);

        Root.SetActive(true);
        m_animator.enabled = true;
        SoulCanvas.SetActive(true);
        m_animator.SetTrigger("Open");

        SetCompletion();

        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Small_Scroll");

        // Each panel gets a back reference so it can refresh the completion gauge, as
        // FXCollectionRoot does after a purchase.
        NinjaPanel.CollectionRoot = this;
        AchievementCollectionPanel.CollectionRoot = this;
        FXCollectionPanel.CollectionRoot = this;
    }

    /// <summary>
    /// Counts every skin, enemy and FX card, including inactive children, plus achievement items,
    /// along with how many of each are unlocked.
    /// </summary>
    public void SetCompletion()
    {
        int totalSkin = 0;
        int skinUnlocked = 0;

        NinjaVisualUI[] skins = SkinPanel.GetComponentsInChildren<NinjaVisualUI>(true);
        foreach (NinjaVisualUI skin in skins)
        {
            totalSkin++;
            if (SaveManager.HasSkin(skin.SkinName))
            {
                skinUnlocked++;
            }
        }

        int levelUnlocked = SaveManager.GetLastLevelUnocked();
        CollectionEnemyButton[] enemies = EnemyPanel.GetComponentsInChildren<CollectionEnemyButton>(true);
        foreach (CollectionEnemyButton enemy in enemies)
        {
            totalSkin++;
            if (levelUnlocked >= enemy.LevelUnlockTreshold)
            {
                skinUnlocked++;
            }
        }

        if (AchievementManager.Instance != null)
        {
            totalSkin += AchievementManager.Instance.GetTotalItem();
            skinUnlocked += AchievementManager.Instance.GetUnlocktem();
        }

        FXCollectionUI[] FXs = FXPanel.GetComponentsInChildren<FXCollectionUI>(true);
        foreach(FXCollectionUI fx in FXs)
        {
            totalSkin++;
            // A card counts as unlocked only when it is owned within its own group.
            if (SaveManagerFX.HasAura(fx.FXID) && fx.Group == FxCollectionGroup.AURA)
            {
                skinUnlocked++;
            }
            if (SaveManagerFX.HasFX(fx.FXID) && fx.Group == FxCollectionGroup.FX)
            {
                skinUnlocked++;
            }
        }

        // With 12 of 40 unlocked, the fill is 0.3 and the label shows 30. Integer division
        // truncates, so 1 of 3 shows 33.
        CompletionImage.fillAmount = (float)skinUnlocked / totalSkin;
        CompletionText.text = ((100 * skinUnlocked) / totalSkin).ToString();
    }

    /// <summary>
    /// SoulCanvas hides even on a repeated call, but m_onQuit then blocks a second close animation
    /// until DisableCoroutine clears it.
    /// </summary>
    public void QuitCollection()
    {
        SoulCanvas.SetActive(false);
        if (m_onQuit) return;
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Gen_NO_Clic");
        m_onQuit = true;

        List<Keyframe> keys = new List<Keyframe>();
        keys.Add(new Keyframe(0, 1));
        keys.Add(new Keyframe(0.2f, 1.1f));
        keys.Add(new Keyframe(1f, 0f));
        // The keyframes rise to 1.1 at 0.2 and fall to 0 at the end, and are handed to TweenScale
        // with the 0.5 to 1 range over 0.2 seconds.
        TweenScale.AddTween(Center, Vector3.one * 0.5f, Vector3.one, 0.2f, keys.ToArray());
        TweenAlpha.AddTween(Group.gameObject, 1, 0, 0.22f);
        StartCoroutine(DisableCoroutine());
    }

    IEnumerator DisableCoroutine()
    {
        // Waits 0.3 seconds, past both the 0.2 and 0.22 second tweens, before hiding Root and
        // allowing another quit.
        yield return new WaitForSeconds(0.3f);
        Root.SetActive(false);
        m_onQuit = false;
    }

    public void OnOpenFinished()
    {
        TweenAlpha.AddTween(SkinPanel.gameObject, 0, 1, 0.5f);
        StartCoroutine(OpenFinishedCoroutine());
    }

    IEnumerator OpenFinishedCoroutine()
    {
        yield return new WaitForSeconds(.2f);
        // Fires Close and then disables the animator, so it stops updating the UI it animated.
        m_animator.SetTrigger("Close");
        m_animator.enabled = false;
    }
}
