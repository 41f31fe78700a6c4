/*
 * Animates a rate-the-game popup that lives in its own "RateUs" scene. After 0.3 s the popup opens
 * and IsOpen is set, and after another 0.8 s the button appears. While the popup is open, a
 * staggered shuriken reveal replays every few seconds. Accepting opens a market URL and declining
 * only plays a sound. Both go through ClosePopup, which records the rating flag, plays the close
 * animation and unloads the scene half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = System.Diagnostics.Debug;
using Random = UnityEngine.Random;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public class NindashRateUsPopup : MonoBehaviour
{
    public Animator controler;
    public GameObject Button;
    
    public List<GameObject> Shurikens;

    private float m_AnimationTimer;
    // Use this for initialization
    
    public static bool IsOpen = false;

    IEnumerator Start()
    {
        m_AnimationTimer = 1.2f;


        yield return new WaitForSeconds(0.3f);
        
        controler.SetTrigger("Open");
        IsOpen = true;

        yield return new WaitForSeconds(0.8f);
        
        Button.SetActive(true);
    }
    
    // Update is called once per frame
    public void Update ()
	{
        m_AnimationTimer -= Time.deltaTime;

        if (m_AnimationTimer < 0f)
            StartCoroutine(PlayAnimation());
	}

    IEnumerator PlayAnimation()
    {
        // StartCoroutine runs this body synchronously up to the first yield, so the timer is reset
        // before Update's next frame and only one reveal starts per cycle.
        m_AnimationTimer = 3.5f;
        for (int i = 0; i < Shurikens.Count; i++)
        {
            Shurikens[i].SetActive(false);
        }

        for (int i = 0; i < Shurikens.Count; i++)
        {
            Shurikens[i].SetActive(true);
            // The delays grow by 0.1 s per index: 0.3, 0.4, 0.5 and so on.
            yield return new WaitForSeconds(0.3f + i * 0.1f);
        }
        yield return new WaitForSeconds(1f);
    }

    public void RateAccept()
    {
        Application.OpenURL("market://details?id=com.pelnerix.nindash");
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");

        ClosePopup();
    }

    public void RateCanceled()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Gen_NO_Clic");
        ClosePopup();
    }

    public void ClosePopup()
    {
        SaveManager.SetRate();
        controler.SetTrigger("Close");
        
        StartCoroutine(RemoveSceneCoroutine());

        IsOpen = false;
    }

    IEnumerator RemoveSceneCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        SceneManager.UnloadSceneAsync("RateUs");
    }
}
