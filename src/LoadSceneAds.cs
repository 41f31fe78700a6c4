/*
 * A scene-load button that may show an interstitial ad first. A click fades in a raycast-blocking
 * fader, plays a sound, bounces the button and waits 0.2 s. It then either shows an ad, whose
 * callback loads the scene, or loads the scene directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FMODUnity;

public class LoadSceneAds : MonoBehaviour
{
    public string SceneToLoad;
    public bool Additive;

    public GameObject Fader;
    /// <summary>
    /// Set on the first click and never reset, so later clicks on this instance do nothing.
    /// </summary>
    private bool m_clicked;

    [FMODUnity.EventRef]
    public string ClicSound;

    public LoadSceneAds()
    {
        ClicSound = "event:/UI/UI_Gen_Clic";
    }

    public void OnClic()
    {
        if(m_clicked)
        {
            return;
        }
        m_clicked = true;
        StartCoroutine(ToSceneCoroutine());
    }

    protected virtual IEnumerator ToSceneCoroutine()
    {
        Debug.Log("Laod Scene Button");
        Fader.GetComponent<Image>().raycastTarget = true;
        TweenAlpha.AddTween(Fader, 0f, 1f, 0.2f);
        RuntimeManager.PlayOneShot(ClicSound, default(Vector3));
        TweenScale.AddTween(this.gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
        yield return new WaitForSeconds(0.2f);

        // All four conditions must hold: an ad is ready, ads are enabled in the save, the cooldown
        // has passed, and there are more than 10 shurikens. With exactly 10 it loads directly.
        if(AdManager.Instance.IsInterstitialReady() && SaveManager.HasAds() && GlobalsVariables.NextAdTime < Time.realtimeSinceStartup 
            && SaveManager.CurrentShurikenCount() > 10)
        {
            // The next ad is allowed 600 s of real time later. Splash sets the first allowed time
            // to 300 s after startup.
            GlobalsVariables.NextAdTime = Time.realtimeSinceStartup + 600f;
            Debug.Log("ShowInterstitial");
            GameObject musicObject = GameObject.FindGameObjectWithTag("MusicControler");
            AudioGlobalControler musicControler = null;
            if (musicObject != null)
            {
                musicControler = musicObject.GetComponent<AudioGlobalControler>();
                musicControler.StopMusic();
            }
            // On this path the scene loads only when the ad calls LoadPlacement back.
            AdManager.Instance.ShowInterstitial(LoadPlacement);
        }
        else
        {
            Load();
        }
    }

    protected void LoadPlacement()
    {
        Debug.Log("LoadPlacement");
        Load();
    }

    protected void Load()
    {
        Debug.Log("LOAD SCEne: " + SceneToLoad);
        // Additive keeps the current scene loaded; otherwise the current scene is replaced.
        if (Additive)
        {
            SceneManager.LoadScene(SceneToLoad, LoadSceneMode.Additive);
        }
        else
        {
            SceneManager.LoadScene(SceneToLoad);
        }
    }
}
