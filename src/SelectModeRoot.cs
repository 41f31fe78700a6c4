/*
 * Title-screen controller. Awake removes the restore button, plays the intro jingle, points the
 * start button at the first level or the story map, collapses the credits and turns the animator
 * on after a delay. The plus button toggles the credits: Root slides up 360 units and CreditScroll
 * unfolds vertically, with m_open recording which way the panel currently is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectModeRoot : MonoBehaviour
{
    public LoadScene StartButton;
    public GameObject Root;
    public GameObject CreditScroll;
    public Animator Animator;
    public GameObject IOSRoot;

    [HeaderAttribute("Plus")]
    public Image PlusImage;
    public Sprite plusOn;
    public Sprite plusOff;

    [HeaderAttribute("PlateformSpecifique")]
    public GameObject RestoreButton;
    public GameObject LeaderButton;

    private void Awake()
    {
        // Destroyed unconditionally on every run.
        Destroy(RestoreButton);

        FMODUnity.RuntimeManager.PlayOneShot("event:/JINGLES/JIN_Intro", default(Vector3));
        SetButtonTarget();
        // Starts at zero scale; OnPlusClic then tweens it between y scale 0 and 1.
        CreditScroll.transform.localScale = Vector3.zero;
        StartCoroutine(EnableAnimator());
    }

    public void SetButtonTarget()
    {
        Debug.Log("SetButtonTarget: "+SaveManager.CurrentShurikenCount());
        // A count of 0 sends Start to the first level; any other count opens the story selection.
        if (SaveManager.CurrentShurikenCount() == 0)
        {
            StartButton.SceneToLoad = "Niveau0001";
        }
        else
        {
            StartButton.SceneToLoad = "StorySelection";
        }
    }

    public void StartGame()
    {
        // Retargets just before clicking, so a shuriken count that changed since Awake is picked
        // up.
        SetButtonTarget();
        StartButton.OnClic();
    }

    private IEnumerator EnableAnimator()
    {
        // The Animator stays off for 0.6 s, and IOSRoot appears 1 s after that.
        yield return new WaitForSeconds(0.6f);
        Animator.enabled = true;
        yield return new WaitForSeconds(1f);
        IOSRoot.SetActive(true);
    }

    private bool m_open;
    public void OnPlusClic()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic", default(Vector3));
        m_open = !m_open;
        if (m_open)
        {
            PlusImage.sprite = plusOn;
            TweenPosition.AddTween(Root, Vector3.zero, new Vector3(0f, 360f, 0f), 0.3f);
            TweenScale.AddTween(CreditScroll, new Vector3(1f,0f,1f), Vector3.one, 0.2f);
        }
        else
        {
            PlusImage.sprite = plusOff;
            TweenPosition.AddTween(Root, new Vector3(0f,360f,0f), new Vector3(0f, 0f, 0f), 0.3f);
            TweenScale.AddTween(CreditScroll, Vector3.one, new Vector3(1f, 0f, 1f), 0.2f);
        }
    }

    public void OpenStorePage(string gameName)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("game_name", gameName);
            
        // Opens the Android market page whose id is a fixed package prefix followed by gameName.
        Application.OpenURL("market://details?id=com.pelnerix."+gameName);
    }
}
