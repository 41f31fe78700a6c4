/*
 * Shows one day of the daily gift streak and picks a locked, current or collected look by
 * comparing ConsecutifIndex with the saved streak index.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class DailyGiftCard : MonoBehaviour
{
	public Image BG;
	public Sprite LockedSprite;
	public Sprite CurrentSprite;
	public Sprite CurrentTimeLockSprite;
	public Sprite CollectedSprite;

	public GameObject CollectedMark;

	public Text FlowerCountLabel;
	public Text DayText;
	public Text TimerText;
	public int ConsecutifIndex;

	public GameObject CollectButton;

	[Header("FX")]
	[SerializeField]
	ParticleSystem[] m_collectFX;

	public Transform TargetFX;
	public Transform TargetPosition;

	/// <summary>
	/// With a saved index of 2, cards 0 and 1 show as collected and card 2 is current, with either
	/// a collect button or a timer. Cards 3 and up are locked, and day labels are 1-based.
	/// </summary>
	public void initialise(int flowercount, bool Collectable, TimeSpan delta)
	{
		FlowerCountLabel.text = "X" + flowercount;

        if (TranslationBase.Instance != null)
        {
            DayText.text = TranslationBase.Instance.GetTranslationFor("Daily_Day", (ConsecutifIndex + 1).ToString());
        }
        else
        {
            DayText.text = "Day " + (ConsecutifIndex + 1);
        }
		int consecutifIndex = SaveManager.GetConsecutiveGift();

		CollectButton.SetActive(false);
		TimerText.gameObject.SetActive(false);
		CollectedMark.SetActive(false);

		if (consecutifIndex < ConsecutifIndex)
		{
			BG.sprite = LockedSprite;
		}
		else if (consecutifIndex == ConsecutifIndex)
		{
			BG.sprite = Collectable ? CurrentSprite : CurrentTimeLockSprite;
			CollectButton.SetActive(Collectable);
			TimerText.gameObject.SetActive(!Collectable);

			// Hours is only the hour part, so a delta of one day and two hours shows 02.
			TimerText.text = string.Format("{0:d2}:{1:d2}:{2:d2}", delta.Hours, delta.Minutes, delta.Seconds);
		}
		else
		{
			BG.sprite = CollectedSprite;
			CollectedMark.SetActive(true);
		}
	}

	public void Collect()
	{
		// Moves the effect target to TargetPosition before playing the collect effects.
		TargetFX.position = TargetPosition.position;

		for (int i = 0; i < m_collectFX.Length; i++)
		{
			m_collectFX[i].Play();
		}
	}

	public void Advance(TimeSpan delta)
	{
		TimerText.text = string.Format("{0:d2}:{1:d2}:{2:d2}", delta.Hours, delta.Minutes, delta.Seconds);

	}
}
