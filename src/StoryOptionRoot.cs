/*
 * Toggles a ribbon open and closed by tweening its vertical scale, and can load the collection
 * scene on top of the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StoryOptionRoot : MonoBehaviour {

	public GameObject Ribbon;

	private List<Keyframe> m_openingFrames;
	private List<Keyframe> m_closingFrames;
	private bool m_isOpen = false;

	void Awake()
	{		
		Ribbon.transform.localScale = Vector3.zero;
		m_openingFrames = new List<Keyframe> ();
		m_openingFrames.Add (new Keyframe (0.0f, 0.0f));
		m_openingFrames.Add (new Keyframe (0.8f, 1.2f));
		m_openingFrames.Add (new Keyframe (1.0f, 1.0f));
		m_closingFrames = new List<Keyframe> ();
		m_closingFrames.Add (new Keyframe (0.0f, 0.0f));
		m_closingFrames.Add (new Keyframe (0.2f, -0.2f));
		m_closingFrames.Add (new Keyframe (1.0f, 1.0f));
	}

	public void OnClic()
	{
		// Each click flips the state and picks the matching curve; the opening curve overshoots to
		// 1.2 at 80% of the 0.2 second tween.
		m_isOpen = !m_isOpen;
		TweenScale.AddTween (Ribbon, new Vector3 (1, m_isOpen ? 0.0f : 1.0f, 1), new Vector3 (1, m_isOpen ? 1.0f : 0.0f, 1), 0.2f, m_isOpen ? m_openingFrames.ToArray () : m_closingFrames.ToArray ());
	}

	public void OpenCollection()
	{
		SceneManager.LoadSceneAsync ("Collection", LoadSceneMode.Additive);
	}

}
