/*
 * Runs the button that opens the collection screen and the popup that reveals a newly earned skin.
 * Awake starts loading the collection scene additively, so Update and the click coroutine both
 * look up its CollectionRoot by tag until it appears. Once the root is found, Update keeps the
 * badge in step with whether a skin can be unlocked. A click hides the Pause object inherited from
 * Options and opens the collection, while OpenPopup and HidePopup scale the reveal popup in and
 * out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CollectionScrollButton : Options
{
	public Button BgButton;

	[Header("Collection")]
	public GameObject Popup;
	public Image SkinSprite;

	public Sprite Yokai;
	public Sprite Yokaiette;
	public Sprite BossSprite01;
	public Sprite BossSprite02;
	public Sprite BossSprite03;
	public Sprite BossSprite04;
	public Sprite BossSprite05;
	public Sprite BossSprite06;

	[Header("Pastille")]
	public GameObject Pastille;

	/// <summary>
	/// Set on click and cleared one second after the collection opens, so repeated taps in that
	/// window start only one ClicCoroutine.
	/// </summary>
	private bool m_clicked = false;
	private CollectionRoot m_Root;

	public string SceneToLoad = "Collection";

	void Awake()
	{
		SceneManager.LoadSceneAsync (SceneToLoad, LoadSceneMode.Additive);
	}

	public void Update()
	{
		if (m_Root != null) {
			Pastille.SetActive (m_Root.HasUnlockableSkin ());
		} else {
			GameObject rootOb = GameObject.FindWithTag ("CollectionRoot");
			if (rootOb != null) 
			{
				m_Root = rootOb.GetComponent<CollectionRoot> ();
			}
		}
	}

	public override void OnClic()
	{
		if (m_clicked) { return; }
		m_clicked = true;

		TweenScale.AddTween (gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
		RuntimeManager.PlayOneShot ("event:/UI/UI_Gen_Clic");
		StartCoroutine (ClicCoroutine ());
	}

	public IEnumerator ClicCoroutine()
	{
		// Polls once per frame until the additively loaded scene has a tagged root, so a click
		// made before that scene finishes loading still opens it.
		while (m_Root == null) {
			GameObject rootOb = GameObject.FindWithTag ("CollectionRoot");
			if (rootOb != null) 
			{
				m_Root = rootOb.GetComponent<CollectionRoot> ();
			}
			yield return new WaitForEndOfFrame ();
		}
		Pause.SetActive (false);

		yield return new WaitForSeconds (0.1f);
		m_Root.Open ();

		yield return new WaitForSeconds (1.0f);
		m_clicked = false;
	}

	public void HideAndOpenPopup()
	{
		HidePopup ();
		OnClic ();
	}

	public void HidePopup()
	{
		List<Keyframe> frames = new List<Keyframe> ();
		frames.Add (new Keyframe (0.0f, 1.0f));
		frames.Add (new Keyframe (0.2f, 1.2f));
		frames.Add (new Keyframe (1.0f, 0.0f));
		// The curve runs 1, up to 1.2 at 20%, then down to 0, so the popup swells slightly before
		// shrinking away.
		TweenScale.AddTween (Popup, Vector3.zero, Vector3.one, 0.2f, frames.ToArray());
	}

	public void OpenPopup(int levelID, float delay = 0.0f)
	{
		StartCoroutine (OpenCoroutine (levelID, delay));
	}

	IEnumerator OpenCoroutine(int levelID, float delay = 0.0f)
	{
		yield return new WaitForSeconds (delay + 0.5f);

		// Only the listed level ids change the sprite; any other id keeps whatever sprite was set
		// last.
		if (levelID == 3)
			SkinSprite.sprite = Yokai;
		if (levelID == 4)
			SkinSprite.sprite = Yokaiette;
		if (levelID == 16)
			SkinSprite.sprite = BossSprite01;
		if (levelID == 30)
			SkinSprite.sprite = BossSprite02;
		if (levelID == 45)
			SkinSprite.sprite = BossSprite03;
		if (levelID == 60)
			SkinSprite.sprite = BossSprite04;
		if (levelID == 75)
			SkinSprite.sprite = BossSprite05;
		if (levelID == 90)
			SkinSprite.sprite = BossSprite06;

		// The background button stays disabled during the pop-in, and it is re-enabled after one
		// second only if the Shin100 skin is owned.
		BgButton.interactable = false;
		List<Keyframe> frames = new List<Keyframe> ();
		frames.Add (new Keyframe (0.0f, 0.0f));
		frames.Add (new Keyframe (0.8f, 1.2f));
		frames.Add (new Keyframe (1.0f, 1.0f));
		Vector3 TargetScale = Vector3.one;
		if (NindashTools.IsIPad ())
			TargetScale = Vector3.one * 0.75f;
		TweenScale.AddTween (Popup, Vector3.zero, TargetScale, 0.2f, frames.ToArray());
		yield return new WaitForSeconds (1.0f);

		if (SaveManager.HasSkin ("Shin100"))
			BgButton.interactable = true;
	}

	public bool IsOpen()
	{
		// Half scale is the cut-off, so a popup partway through its tween already counts as open
		// or closed.
		return Popup.transform.localScale.x > 0.5f;
	}
}
