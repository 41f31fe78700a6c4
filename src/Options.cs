/*
 * Toggles the pause menu. Each accepted click flips the open state and tweens three things between
 * their closed and open values: the sub-buttons' vertical scale, the bottom ribbon's height and a
 * black fader's alpha. Awake records the ribbon's designed y and parks it at y -20, which is the
 * closed position every tween returns to. Closing hides the Pause object at once and switches the
 * fader off after its fade has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Options : MonoBehaviour
{
	public GameObject BottomRibbon;
	public GameObject SubButtons;
	public LoadSceneAds RetryButton;
	public Image Fader;
	public GameObject Pause;

	private bool m_isOpen = false;
	private float m_yBottomPosition;
	private List<Keyframe> m_openingFrames;
	private List<Keyframe> m_closingFrames;
	/// <summary>
	/// Real time keeps the 0.3 second debounce working even if Time.timeScale is changed.
	/// </summary>
	private float m_lastTimeClic = 0.0f;

	void Awake()
	{
		Fader.gameObject.SetActive (false);
		SubButtons.transform.localScale = Vector3.zero;
		m_openingFrames = new List<Keyframe> ();
		m_openingFrames.Add (new Keyframe (0.0f, 0.0f));
		m_openingFrames.Add (new Keyframe (1.0f, 1.0f));
		m_closingFrames = new List<Keyframe> ();
		m_closingFrames.Add (new Keyframe (0.0f, 0.0f));
		m_closingFrames.Add (new Keyframe (1.0f, 1.0f));
		m_yBottomPosition = BottomRibbon.transform.localPosition.y;
		BottomRibbon.transform.localPosition = new Vector3 (0, 1, 0) * -20.0f;
	}

	public void SetPause()
	{
		// Only opens; calling it while already open does nothing, unlike OnClic, which toggles.
		if (!m_isOpen)
			OnClic ();
	}

	public virtual void OnClic()
	{
		if (Time.realtimeSinceStartup - m_lastTimeClic < 0.3f) { return; }
		m_lastTimeClic = Time.realtimeSinceStartup;

		RuntimeManager.PlayOneShot ("event:/UI/UI_Gen_Clic");
		RuntimeManager.PlayOneShot ("event:/UI/UI_Small_Scroll");
		Pause.SetActive (true);
        if (RetryButton != null)
            RetryButton.SceneToLoad = SceneManager.GetActiveScene ().name;

		m_isOpen = !m_isOpen;
		if (m_isOpen)
		{
			// The fader starts fully transparent so the alpha tween to 0.5 begins from nothing.
			Fader.color = new Color (0, 0, 0, 0);
			Fader.gameObject.SetActive (m_isOpen);
		}
		TweenScale.AddTween (SubButtons, new Vector3 (1, m_isOpen ? 0.0f : 1.0f, 1), new Vector3 (1, m_isOpen ? 1.0f : 0.0f, 1), 0.2f, m_isOpen ? m_openingFrames.ToArray () : m_closingFrames.ToArray ());
		TweenPosition.AddTween (BottomRibbon,
			m_isOpen ? (new Vector3 (0, 1, 0) * -20.0f) : (new Vector3 (0, 1, 0) * m_yBottomPosition),
			m_isOpen ? (new Vector3 (0, 1, 0) * m_yBottomPosition) : (new Vector3 (0, 1, 0) * -20.0f),
			0.2f, m_isOpen ? m_openingFrames.ToArray () : m_closingFrames.ToArray ());

		TweenAlpha.AddTween (Fader.gameObject, m_isOpen ? 0.0f : 0.5f, m_isOpen ? 0.5f : 0.0f, 0.1f);

		if (!m_isOpen) {
			StartCoroutine (DisableFader ());
		}
	}

	IEnumerator DisableFader()
	{
		Pause.SetActive (false);
		// 0.3 seconds outlasts the 0.1 second fade-out before the fader is switched off.
		yield return new WaitForSeconds (0.3f);
		Fader.gameObject.SetActive (false);
	}

	public bool IsPaused()
	{
		return m_isOpen;
	}
}
