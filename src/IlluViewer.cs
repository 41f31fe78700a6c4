/*
 * Shows one enemy illustration. The id comes from PlayerPrefs, where PresentMob writes it, and
 * picks a sprite under Resources plus the name and description strings before the open animation
 * plays. Clicks trigger the close animation, and Close unloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FMODUnity;

public class IlluViewer : MonoBehaviour {

	public Image BG;
	public Image Illu;
	public Animator MyAnimator;
	public GameObject Panel;
	public Text Name;
	public Text Description;

	private float m_startTime;

	// Use this for initialization
	IEnumerator Start () {
		m_startTime = Time.realtimeSinceStartup;
		// The id is a three-digit string such as 007, and it defaults to 000 when nothing was
		// stored.
		string id = PlayerPrefs.GetString ("IlluToShow", "000");
		string illuName = "Mob_Illus/Mob_" + id;
        Sprite s = Resources.Load<Sprite> (illuName);
		Illu.sprite = s;
		yield return new WaitForSeconds (0.1f);
		Panel.SetActive (true);
		yield return new WaitForSeconds (0.1f);
		SetText (id);
		MyAnimator.SetTrigger ("Open");
        RuntimeManager.PlayOneShot("event:/UI/UI_Small_Scroll");
    }

	void SetText(string id)
	{
		Name.text = "Enemy_" + id + "_Name";
		Description.text = "Enemy_" + id + "_Desc";
	}

	public void OnClic()
	{
		// Taps in the first 0.75 seconds are ignored, so the popup cannot close before it has
		// opened.
		if (Time.realtimeSinceStartup - m_startTime > 0.75f) {
			MyAnimator.SetTrigger ("Close");
		}
	}

	public void Close()
	{
		SceneManager.UnloadSceneAsync ("PresentMobs");
	}
}
