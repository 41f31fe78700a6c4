/*
 * Moves from a result screen to the next scene. It fades a fader in and blocks input through it,
 * then after 0.2 seconds loads the ending directly, shows an interstitial ad, or goes straight on.
 * Both the ad path, through its completion callback, and the no-ad path end in AddEnd, which hands
 * the target to StorySelection and loads that scene rather than the level itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChainLevelButton : MonoBehaviour
{
    public string SceneToLoad;
    public GameObject Fader;

    public void OnClic()
    {
        StartCoroutine(ToSceneCoroutine());
    }

    IEnumerator ToSceneCoroutine()
    {
        Fader.GetComponent<Image>().raycastTarget = true;
        TweenAlpha.AddTween(Fader, 0.0f, 1.0f, 0.2f);
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
        TweenScale.AddTween(gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
        yield return new WaitForSeconds(0.2f);
        
        // The ending and the listed level scenes never get an ad before them.
        bool showAd = !(SceneToLoad == "Ending"
            || SceneToLoad == "Niveau0017"
            || SceneToLoad == "Niveau0031"
            || SceneToLoad == "Niveau0046"
            || SceneToLoad == "Niveau0061"
            || SceneToLoad == "Niveau0076");

        // An ad needs all of these: one is ready, ads are enabled in the save, the next allowed ad
        // time has passed and the saved shuriken count is above 10.
        if (SceneToLoad == "Ending")
        {
            SceneManager.LoadScene(SceneToLoad);
        } else if (showAd && AdManager.Instance.IsInterstitialReady() && SaveManager.HasAds() && GlobalsVariables.NextAdTime < Time.realtimeSinceStartup  && SaveManager.CurrentShurikenCount() > 10)
        {
			GameObject musicObject = GameObject.FindGameObjectWithTag ("MusicControler");
			AudioGlobalControler musicControler = null;
			if (musicObject != null) {
                musicControler = musicObject.GetComponent<AudioGlobalControler>();
				musicControler.StopMusic();
			}
			AdManager.Instance.ShowInterstitial (AddEndComplete);
		}
		else
		{
			AddEnd ();
		}
    }

	public void AddEndComplete()
	{
		Debug.Log ("Add Complete");
		AddEnd ();
	}

	public void AddEnd()
	{
		Debug.Log ("Add end");

		StorySelection.LevelToLoad = SceneToLoad;

		SceneManager.LoadScene ("StorySelection");

	}

}
