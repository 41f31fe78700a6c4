/*
 * Shows the unlock-skin panel: it switches the panel on after 0.1 seconds, then plays the open
 * animation and scroll sound 0.1 seconds later. Clicks after 0.75 seconds trigger the close
 * animation, and Close unloads the UnlockSkin scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using FMODUnity;

public class UnlockSkinScroll : MonoBehaviour
{
	public Animator MyAnimator;
	public GameObject Panel;

	private float m_startTime;

	IEnumerator Start ()
	{
		m_startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds (0.1f);
		Panel.SetActive (true);
		yield return new WaitForSeconds (0.1f);
		MyAnimator.SetTrigger ("Open");
		RuntimeManager.PlayOneShot ("event:/UI/UI_Small_Scroll");
	}

	public void OnClic()
	{
		if (Time.realtimeSinceStartup - m_startTime > 0.75f) {
			MyAnimator.SetTrigger ("Close");
		}
	}

	public void Close()
	{
		SceneManager.UnloadSceneAsync ("UnlockSkin");
	}
}
