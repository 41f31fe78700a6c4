/*
 * A button that plays a rewarded ad once and runs AdViewedAction or AdSkippedAction depending on
 * the result. A click marks it used, disables every button in OtherButtons, plays a press tween
 * and asks AdManager for the video 0.2 seconds later.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class PlayAddButton : MonoBehaviour
{
	public List<Button> OtherButtons;
	public bool AlreadyUsed;
	public Action AdSkippedAction;
	public Action AdViewedAction;

	void Update()
	{
		// Once AlreadyUsed is set, this keeps the button disabled on every frame.
		GetComponent<Button>().interactable = AdManager.Instance != null && AdManager.Instance.IsAdAvailable() && !AlreadyUsed;
	}

	public void OnClic()
	{
		RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
		StartCoroutine(PLayAddCoroutine());
		AlreadyUsed = true;
		
		foreach (var button in OtherButtons)
		{
			button.interactable = false;
		}
	}
	
	IEnumerator PLayAddCoroutine()
	{
		TweenScale.AddTween(this.gameObject, 0.85f * Vector3.one, Vector3.one, 0.15f);
		yield return new WaitForSeconds(0.2f);
		AdManager.Instance.ShowRewardedVideo(AdViewedAction, AdSkippedAction,null);
	}
}
