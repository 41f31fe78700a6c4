/*
 * Opens the daily gift screen, which Awake starts loading additively. It shows a badge whenever
 * the current time has reached the last gift date from SaveManager. Clicks are gated by a flag and
 * wait, frame by frame, for the GiftRoot-tagged object before opening it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using UnityEngine.SceneManagement;

public class DailyGiftButton : MonoBehaviour {

	[Header("DailyGit")]
	public string SceneToLoad;

	[Header("Pastille")]
	public GameObject Pastille;

	private bool m_clicked = false;
	private DailyGiftRoot m_Root;

	void Awake()
	{
		SceneManager.LoadSceneAsync (SceneToLoad, LoadSceneMode.Additive);
	}

	public void Update()
	{
		System.DateTime giftDate = SaveManager.GetLastGiftDate ();
		Pastille.SetActive (System.DateTime.Now >= giftDate);

	}

	public void OnClic()
	{
		if (m_clicked) { return; }
		m_clicked = true;

		TweenScale.AddTween (gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
		RuntimeManager.PlayOneShot ("event:/UI/UI_Gen_Clic");
		StartCoroutine (ClicCoroutine ());
	}

	public IEnumerator ClicCoroutine()
	{
		// The click may arrive before the additive scene has loaded, so this keeps looking each
		// frame.
		while (m_Root == null) {
			GameObject rootOb = GameObject.FindWithTag ("GiftRoot");
			if (rootOb != null) 
			{
				m_Root = rootOb.GetComponent<DailyGiftRoot> ();
			}
			yield return new WaitForEndOfFrame ();
		}

		m_Root.Open ();
		yield return new WaitForSeconds (1.0f);
		m_clicked = false;
	}

}
