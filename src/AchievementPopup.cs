/*
 * Queues achievement texts and shows them one at a time. Update starts the first queued text
 * whenever no popup is active. ShowPopup plays a sound and slides the root down 150 units.
 * ClosePopup waits 3 seconds, slides it back, then frees the slot 0.4 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public class AchievementPopup : MonoBehaviour {

	public TranslatedText SuccesLabel;

	public GameObject Root;

	public List<string> TextToShow;

	/// <summary>
	/// Blocks Update from starting a second popup while one is on screen.
	/// </summary>
	bool m_isFree = true;

	public void Update() {
		if (m_isFree && TextToShow.Count > 0) {
			ShowPopup(TextToShow[0]);
		}
	}

	public void AddAchievement(string Text) {
		TextToShow.Add(Text);
	}

    public void ShowPopup(string text) {
		m_isFree = false;
		RuntimeManager.PlayOneShot("event:/UI/UI_AchievementUnlocked");
        SuccesLabel.text = text;
        TweenPosition.AddTween(Root, transform.localPosition, transform.localPosition - new Vector3(0, 150, 0), 0.2f);
        StartCoroutine(ClosePopup());
    }

    IEnumerator ClosePopup() {
		yield return new WaitForSeconds(3f);
        TweenPosition.AddTween(Root, transform.localPosition, transform.localPosition + new Vector3(0, 150,0), 0.2f);
		yield return new WaitForSeconds(0.4f);
		// The entry is removed only after closing, so Update does not show it again meanwhile.
		TextToShow.RemoveAt(0);
		m_isFree = true;
    }
}
