/*
 * Shows one achievement as a card and lets the player collect its current step. Initialise stores
 * the achievement, the effect target and the owning panel, then draws the card with CreateView.
 * OnCollect moves to the next step and works out the new state, then tells AchievementManager,
 * plays effects and sound, and redraws. Every other member reads the stored achievement, so
 * Initialise must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class AchievementCard : MonoBehaviour
{
	public Text Title;

	[Header("progression")]
	public Image ProgressionImage;
	public Text ProgressionText;
	public Text PageLabel;
	public Text ProgressionValueText;
	public Text NextGain;
	public Transform Target;

	[Header("interaction")]
	public GameObject progressionRoot;
	public GameObject CollectRoot;

	[Header("Sprites")]
	public Image			BG;
	public Sprite			CollectableSprite;
	public Sprite			LockedSprite;

	[SerializeField] ParticleSystem[]	m_ButtonEquipFX;

	Transform m_fxTarget;
	AchievementCollectionPanel AchievementPanel;
	Achievement m_achievement;

	/// <summary>
	/// This reads through the stored achievement, so it only works after Initialise has run.
	/// </summary>
	public int AchievementID => m_achievement.Datas.id;

	public void Initialise(Achievement ach, Transform fxtarget, AchievementCollectionPanel panel)
	{
		m_achievement = ach;
		m_fxTarget = fxtarget;
		AchievementPanel = panel;

		CreateView();
	}

	public void OnCollect()
	{
		AchievementPanel.CollectionRoot.SetCompletion();

		// next step
		m_achievement.CurrentStep += 1;

		// check if we reach the end of the achievement scale
		var step = m_achievement.CurrentStep;
		// With 3 steps and CurrentStep now 3, the state becomes Collected. With CurrentStep 1 it
		// goes back to Lock, and the check below may raise it to Collectable.
		m_achievement.CurrentState = step >= m_achievement.Datas.Steps.Count ? AchievementStats.Collected : AchievementStats.Lock;

		if (m_achievement.CurrentState == AchievementStats.Lock)
		{
			// The index guard keeps Steps[step] in range. If the current value already meets the
			// next threshold, the card can be collected again straight away.
			if (m_achievement.CurrentStep < m_achievement.Datas.Steps.Count
			    && m_achievement.CurentValue >= m_achievement.Datas.Steps[step])
			{
				m_achievement.CurrentState = AchievementStats.Collectable;
			}
		}

		// The effect anchor is moved to the target given to Initialise before the effects play.
		Target.position = m_fxTarget.position;
		AchievementManager.CollectAchievement(m_achievement.Datas.id);

		for (int i = 0; i < m_ButtonEquipFX.Length; i++)
		{
			m_ButtonEquipFX[i].Play();
		}

		RuntimeManager.PlayOneShot("event:/UI/UI_CharacterUnlock");

		CreateView();
	}
	void CreateView()
	{
		if(m_achievement.CurrentState == AchievementStats.Collectable)
		{
			// Collectable cards move to the top of their parent, so they are listed first.
			transform.SetSiblingIndex(0);
		}

		CollectRoot.SetActive(m_achievement.CurrentState == AchievementStats.Collectable);
		BG.sprite = m_achievement.CurrentState == AchievementStats.Collectable ? CollectableSprite : LockedSprite;

		progressionRoot.SetActive(m_achievement.CurrentState != AchievementStats.Collectable);

		Title.text = "Ach_title_" + string.Format("{0:D2}", m_achievement.Datas.id);
		PageLabel.text = m_achievement.CurrentStep + "/" + m_achievement.Datas.Steps.Count;

		var progress = 0f;
		var currentStepValue = string.Empty;
		var flowerstep = string.Empty;

		if (m_achievement.CurrentState != AchievementStats.Collected)
		{
			// Collected cards skip this branch because CurrentStep equals Steps.Count there and
			// would index past the end. For example, a value of 30 toward a step of 50 gives a
			// fill of 0.6.
			progress = m_achievement.CurentValue / (1.0f * m_achievement.Datas.Steps[m_achievement.CurrentStep]);

			currentStepValue = m_achievement.CurentValue + " / " + m_achievement.Datas.Steps[m_achievement.CurrentStep];
			flowerstep = "X" + m_achievement.Datas.Flower[m_achievement.CurrentStep];
		}
		else
		{
			progress = 1f;
		}

		ProgressionValueText.text = currentStepValue;
		ProgressionImage.fillAmount = progress;
		NextGain.text = flowerstep;
		// The cast truncates, so a progress of 0.666 shows as 66.
		ProgressionText.text = ((int)(progress * 100f)).ToString();
	}
}
