/*
 * Runs the end-of-level panel. Activate stores the result and shows the panel at once, except
 * after a loss with an ad available and no revive yet, where it opens an ad offer whose outcome
 * calls OnAddViewed or OnAddSkipped. PrivateActivate saves the reward count and starts
 * PanelRoutine, which plays the panel, hearts, score count and final text in order. Each step
 * raises the Animator's Shuriken integer when a reward is earned, and a click after 0.75 seconds
 * sets m_skiped, which drops the remaining waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChainLevelRoot : MonoBehaviour
{
	[Header("References")]
	public GameObject Root;
	public GameObject PanelRoot;
	public Animator Animator;
	public GameObject ButtonsRoot;
	public Text VictoryText;
	public GameObject LevelRoot;
	public Text LevelTextId;
	public GameObject EndlessText;
	public GameObject ScoreRoot;
	public Text ScoreLabel;

	[Header("Heart")]
	public Image Heart01;
	public Image Heart02;

	[Header("Animation")]
	public GameObject PanelBump;

	[Header("Button")]
	public LoadScene NextButton;
	public LoadScene RetryButton;
	public Image NextPicto;
	public Sprite HomePicto;

	[Header("Adds")]
	public GameObject AdRoot;

	private bool m_loadStarted = false;
	private bool m_endlessMode = false;
	private bool m_win = false;
	private int m_remainingLife = 0;
	/// <summary>
	/// Counts rewards as they are revealed and feeds the Animator; it is separate from the count
	/// PrivateActivate saves, though both follow the same three rules.
	/// </summary>
	private int m_shurikenCount;
	private int m_totalLife = 0;
	private int m_score = 250;
	private int m_scoreTreshold = 25;
	/// <summary>
	/// Checked before the waits here; once it is set, those waits are skipped and the score count
	/// jumps to its end.
	/// </summary>
	private bool m_skiped = false;
	private float m_startTime = 0.0f;

	private System.Action m_continueAction;

	public void OnClic()
	{
		// m_startTime is set when the panel shows, so taps in its first 0.75 seconds cannot skip
		// the sequence.
		if (Time.realtimeSinceStartup - m_startTime > 0.75f) {
			m_skiped = true;
		}
	}

	void Start()
	{
		AdRoot.SetActive (false);
		EndlessText.SetActive (false);
		Heart01.transform.localScale = Vector3.one * 0.5f;
		Heart02.transform.localScale = Vector3.one * 0.5f;
		Heart01.color = new Color (1, 1, 1, 0.0f);
		Heart02.color = new Color (1, 1, 1, 0.0f);
		LevelRoot.GetComponent<Text> ().color = new Color (0.2f, 0.2f, 0.2f, 0.0f);
		LevelTextId.color = new Color (0.2f, 0.2f, 0.2f, 0.0f);
		VictoryText.color = new Color (1.0f, 0, 0, 0.0f);
		PanelRoot.transform.localScale = Vector3.one * 0.5f;
		ScoreLabel.text = string.Empty;
		ButtonsRoot.SetActive (false);
		Root.SetActive (false);
		LevelRoot.SetActive (false);
		VictoryText.gameObject.SetActive (false);
		ScoreRoot.SetActive (false);
	}

	IEnumerator StartCoroutine()
	{
		yield return new WaitForSeconds (0.1f);
		Activate (false, 250, 25, 2, 2, false);
	}

	public void SetText ( string from, string to)
	{
		// Keeps only the first non-empty piece of the scene name, as split by
		// NindashTools.LevelNameSplitters.
		LevelTextId.text = from.Split(NindashTools.LevelNameSplitters, System.StringSplitOptions.RemoveEmptyEntries)[0];
		NextButton.SceneToLoad = to;
		// The retry target is also the key PrivateActivate saves the result under.
		RetryButton.SceneToLoad = from;
	}

	public void SetContinueMethod(System.Action continueAction)
	{
		m_continueAction = continueAction;
	}

	public void Activate(bool victory, int score, int scoreTreshold, int totalLife, int remainingLife, bool alreadyRevived)
	{
		m_score = score;
		m_scoreTreshold = scoreTreshold;
		m_remainingLife = remainingLife;
		m_totalLife = totalLife;
		m_win = victory;
		// A total of one life means endless mode, which shows one heart and the endless text
		// instead of the level id.
		if (totalLife == 1) {
			m_endlessMode = true;
			Heart02.gameObject.SetActive (false);
		}

		// The revive ad is offered only after a loss, only if the player has not already been
		// revived, and only if an ad is available.
		if (victory || alreadyRevived || !AdManager.Instance.IsAdAvailable ()) {

			PrivateActivate (victory);
		}
		else {
			AdRoot.SetActive (true);
			StartCoroutine (OpenAddRoot ());
		}
	}

	IEnumerator OpenAddRoot()
	{
		if (!m_skiped) {
			yield return new WaitForSeconds (0.3f);
		}
		AdRoot.GetComponentInChildren<Animator> ().SetTrigger("Open");
	}

	public void OnAddViewed()
	{
		// Unloads this result scene and resumes play through the action from SetContinueMethod,
		// which must be set before the ad finishes.
		SceneManager.UnloadSceneAsync ("ChainLevel");
		m_continueAction.Invoke ();

	}

	public void OnAddSkipped()
	{
		PrivateActivate (m_win);
		AdRoot.SetActive (false);
	}

	private void PrivateActivate(bool victory)
	{
		if (!victory) {
			NextPicto.sprite = HomePicto;
		}
		if (m_endlessMode) {
			LevelRoot.SetActive (false);
			EndlessText.SetActive (true);
		}
		Root.SetActive (true);
		m_startTime = Time.realtimeSinceStartup;
		VictoryText.text = victory ? "Succes" : "Fail";
		StartCoroutine (PanelRoutine ());
		int shurikenCount = 0;
		// Rewards saved on a win: 1 for winning, 1 for ending with every life, and 1 for reaching
		// the threshold. For example, a win with 2 of 2 lives and a score of 200 against a
		// threshold of 250 saves 2. A loss saves nothing.
		if (m_win){
			shurikenCount++;
			if (m_remainingLife == m_totalLife)
				shurikenCount++;
			if (m_score >= m_scoreTreshold)
				shurikenCount++;

			SaveManager.Save (RetryButton.SceneToLoad, shurikenCount, m_score, false);
		}
	}

	IEnumerator PanelRoutine()
	{
		if (!m_skiped) {
			yield return new WaitForSeconds (0.3f);
		}
		Animator.SetTrigger ("Open");
		
		yield return new WaitForSeconds (0.7f);
		
		if (!m_endlessMode) {
			LevelRoot.SetActive (true);

			if (!m_skiped) {
				yield return new WaitForSeconds (1.05f);
			}
		}
        yield return HeartCoroutine();
		yield return ScoreCoroutine ();
		if (!m_endlessMode)
		{
			yield return PlayFinalText ();
		}

		yield return new WaitForSeconds (0.5f);
		ButtonsRoot.SetActive (true);
	}

	IEnumerator HeartCoroutine()
	{
		List<Keyframe> frames = new List<Keyframe> ();
		frames.Add (new Keyframe (0.0f, 0.0f));
		frames.Add (new Keyframe (0.8f, 1.1f));
		frames.Add (new Keyframe (1.0f, 1.0f));
		// Each heart is white if that life remains and black if it was lost; with 1 life left of
		// 2, the first heart is white and the second black.
		Heart01.color = m_remainingLife > 0 ? Color.white : Color.black;
		TweenScale.AddTween (Heart01.gameObject, Vector3.one * 0.5f, Vector3.one, 0.1f, frames.ToArray ());
		if (m_totalLife > 1) {
			if (!m_skiped) {
				yield return new WaitForSeconds (0.15f);
			}
			Heart02.color = m_remainingLife > 1 ? Color.white : Color.black;
			TweenScale.AddTween (Heart02.gameObject, Vector3.one * 0.5f, Vector3.one, 0.1f, frames.ToArray ());
		}
		if (m_remainingLife == m_totalLife){
			m_shurikenCount++;
			Animator.SetInteger("Shuriken", m_shurikenCount);
		}
		if (!m_skiped) {
			yield return new WaitForSeconds (0.95f);
		}
	}

	IEnumerator ScoreCoroutine()
	{
		ScoreRoot.SetActive (true);
		int previousScore = 0;
		int score = 0;
		// The count runs over 60 frames. With a score of 600 that is 10 per frame, so with a
		// threshold of 100 the reward fires at i = 10, where the shown value goes from 90 to 100.
		float scorePerFrame = m_score / 60.0f;
		if (!m_skiped) {
			for (int i = 0; i < 60; i++) {
                if (m_skiped)
                    break;
				score = (int)(i * scorePerFrame);
				score = System.Math.Max (score, 0);
				previousScore = (int)((i - 1) * scorePerFrame);
				previousScore = System.Math.Max (previousScore, 0);
				ScoreLabel.text = score.ToString ();
				if (m_win && previousScore < m_scoreTreshold && score >= m_scoreTreshold) {
					m_shurikenCount += 1;
					Animator.SetInteger ("Shuriken", m_shurikenCount);
				}
				yield return new WaitForEndOfFrame ();
			}
		}
		// Catches a threshold the loop never crossed on screen. The loop stops at 59/60 of the
		// score, so with a score of 600 and a threshold of 600 the last shown value is 590 and the
		// reward is given here. It also covers a skip made before the loop starts.
		if (m_win && score < m_scoreTreshold && m_score >= m_scoreTreshold) {
			m_shurikenCount += 1;
			Animator.SetInteger ("Shuriken", m_shurikenCount);
		}
		ScoreLabel.text = m_score.ToString();
		yield return new WaitForSeconds(0.3f);
	}

	IEnumerator PlayFinalText()
	{
		VictoryText.gameObject.SetActive (true);
		yield return new WaitForSeconds (0.25f);
		// The win reward comes half a second after the victory text, just after the panel bump.
		PanelBump.SetActive (true);
		yield return new WaitForSeconds (0.25f);
		if (m_win) 
		{
			m_shurikenCount++;
			Animator.SetInteger("Shuriken", m_shurikenCount);
		}
	}

	void Update()
	{
	}
}
