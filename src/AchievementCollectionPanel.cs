/*
 * Lists the saved achievements as cards and reports whether any of them is ready to collect. The
 * first enable creates one card per achievement. Later enables match the existing cards by id and
 * initialise them again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementCollectionPanel : ICollectionPanel
{
	public AchievementCard CardPrefab;
	public Transform ScrollRoot;
	public Transform Target;

	List<AchievementCard> m_cards;

	bool m_initialised;

	void Awake()
	{
		m_cards = new List<AchievementCard>();
	}

	public override void RecheckPastille()
	{
		// The search stops at the first Collectable achievement; with no achievements the flag is
		// cleared.
		foreach (var pair in SaveManager.GetAchievements())
		{
			if (pair.Value.CurrentState == AchievementStats.Collectable)
			{
				m_needPastille = true;
				return;
			}
		}

		m_needPastille = false;
	}

	void OnEnable()
	{
		foreach (var pair in SaveManager.GetAchievements())
		{
			var achievement = pair.Value;

			AchievementCard card = null;

			if (!m_initialised)
			{
				card = GameObject.Instantiate(CardPrefab, ScrollRoot);
				m_cards.Add(card);
			}
			else
			{
				foreach (var c in m_cards)
				{
					if (c.AchievementID == achievement.Datas.id)
					{
						card = c;
					}
				}
			}

			card.Initialise(achievement, Target, this);
		}

		m_initialised = true;
	}
}
