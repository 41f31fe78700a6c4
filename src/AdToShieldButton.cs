/*
 * A button that lets the player watch a rewarded ad to get a shield. Update keeps it usable only
 * while Activable is set, no shield is held and an ad is ready. A click plays a press tween, shows
 * the fader, stops the music and asks AdManager for the video. Both outcomes end in AddEnd, which
 * restarts the music and hides the fader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdToShieldButton : MonoBehaviour
{
	[Header("Adds")]
	public Image	Fader;

	public GameObject ShieldButton;

	public Button	GoButton;
	public GameObject AdFX;
	public bool Activable = false;

	private void Update()
	{
		// This runs every frame, so the button follows the shield flag and ad availability without
		// any other calls.
		GetComponent<Button>().interactable = Activable && !GlobalsVariables.NeedShield && AdManager.Instance != null && AdManager.Instance.IsAdAvailable();
		ShieldButton.SetActive(GlobalsVariables.NeedShield);
	}
	
	public void OnClic()
	{
		GoButton.interactable = false;

		FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
		StartCoroutine(ToSceneCoroutine());
	}

	protected IEnumerator ToSceneCoroutine()
	{
		TweenScale.AddTween(this.gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
		yield return new WaitForSeconds(0.2f);

		Fader.gameObject.SetActive(true);
		Fader.color = new Color(0f, 0f, 0f, 0f);
		
		GameObject MusicGO = GameObject.FindGameObjectWithTag("MusicControler");
		AudioGlobalControler audioControler = null;
		if (MusicGO != null)
		{
			audioControler = MusicGO.GetComponent<AudioGlobalControler>();
			audioControler.StopMusic();

		}

		// GiveReward runs after a completed view, and AddEnd after a failed or skipped one.
		AdManager.Instance.ShowRewardedVideo(GiveReward,AddEnd, null);
		
	}

	private IEnumerator AutoUnlock()
	{
		yield return new WaitForSeconds(5.0F);
			GoButton.interactable = true;
		
	}
	public void GiveReward()
	{
		GoButton.interactable = true;				
		
		GlobalsVariables.NeedShield = true;
		ShieldButton.SetActive(true);
		AdFX.SetActive(false);
		
		AddEnd();
	}

	public void AddEnd()
	{
		GoButton.interactable = true;		
		GameObject MusicGO = GameObject.FindGameObjectWithTag("MusicControler");
		AudioGlobalControler audioControler = null;
		if (MusicGO != null)
		{
			audioControler = MusicGO.GetComponent<AudioGlobalControler>();
			audioControler.RestartMusic();
		}
		// Update sets interactable again on the next frame, so this only lasts until then.
		GetComponent<Button>().interactable = false;		
		Fader.gameObject.SetActive(false);
	}
	
	
}
