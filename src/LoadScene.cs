/*
 * Works as a general scene button. A click plays its sound, pops its scale and fades an optional
 * fader, then after 0.2 seconds replaces the scene or adds the target one. Subclasses can override
 * the coroutine and still reuse Load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {

	public string SceneToLoad;
	public bool Additive = false;
	public UnityEngine.UI.Image Fader;
	[EventRef]
	public string ClicSound = "event:/UI/UI_Gen_Clic";

	public void OnClic()
	{
		StartCoroutine (ToSceneCoroutine ());
	}

	protected virtual IEnumerator ToSceneCoroutine()
	{
		RuntimeManager.PlayOneShot (ClicSound);
		TweenScale.AddTween (gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
		// The 0.19 second fade ends just before the 0.2 second wait, so the screen is covered when
		// the load happens.
		if (Fader != null) { TweenAlpha.AddTween (Fader.gameObject, 0, 1, 0.19f); }
		yield return new WaitForSeconds (0.2f);
		Load ();
	}

	protected void Load()
	{
		if (Additive) {
			SceneManager.LoadScene (SceneToLoad, LoadSceneMode.Additive);
		}
		else {
			SceneManager.LoadScene (SceneToLoad);
		}
	}

}
