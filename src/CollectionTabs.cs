/*
 * Handles the collection screen's tabs. The parent keeps one tab selected, and each unselected tab
 * refreshes its badge when the soul or flower counts change.
 */
using System.Collections.Generic;

using FMODUnity;

using UnityEngine;





public class CollectionTab : MonoBehaviour
{

	public GameObject SelectedSprite;
	public GameObject PanelToActivate;
	public GameObject CollectionInfo;
	public GameObject CollectionInfoEnemy;

	[Header("pastille")]
	public GameObject Pastille;

	[HideInInspector]
	public CollectionTabParent Parent;

	private bool m_selected;

	private ICollectionPanel m_panel;

	/// <summary>
	/// -1 makes the first Update of an unselected tab check the badge.
	/// </summary>
	private int m_lastSouls = -1;
	private int m_lastFolwer = -1;

	public void OnSelect(bool selected)
	{
		m_selected = selected;

		SelectedSprite.SetActive(selected);
		PanelToActivate.SetActive(selected);
	}

	private void Update()
	{
		if (!m_selected)
		{
			if (SaveManager.CurrentFlowers() != m_lastFolwer || SaveManager.CurrentScoreCount() != m_lastSouls)
			{
				if (m_panel == null)
				{
					m_panel = PanelToActivate.GetComponent<ICollectionPanel>();
				}
				if (m_panel != null)
				{
					m_panel.RecheckPastille();
					Pastille.SetActive(m_panel.NeedPastille());
				}
				m_lastFolwer = SaveManager.CurrentFlowers();
				m_lastSouls = SaveManager.CurrentScoreCount();
			}
		}
		else
		{
			// A selected tab only tracks the counts, so changes seen while it was open do not
			// trigger a recheck later.
			m_lastFolwer = SaveManager.CurrentFlowers();
			m_lastSouls = SaveManager.CurrentScoreCount();
		}
	}

	public void OnClic()
	{
		if (m_selected)
		{
			return;
		}
		RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
		ForceSelect();
	}

	/// <summary>
	/// Hides both info views, selects this tab through the parent, clears the panel's badge flag
	/// and hides the badge.
	/// </summary>
	public void ForceSelect()
	{
		CollectionInfo.SetActive(false);
		CollectionInfoEnemy.SetActive(false);

		if (Parent != null)
		{
			Parent.ChangeSelection(this);
		}

		if (m_panel == null)
		{
			m_panel = PanelToActivate.GetComponent<ICollectionPanel>();
		}
		if (m_panel != null)
		{
			m_panel.Viewed();
			Pastille.SetActive(false);
		}
	}

}



public class CollectionTabParent : MonoBehaviour
{
	public List<CollectionTab> Tabs;

	private void OnEnable()
	{
		foreach (var tab in Tabs)
		{
			tab.Parent = this;
		}

		// Tabs must hold at least one tab; the first one is selected on every enable.
		ChangeSelection(Tabs[0]);
	}

	public void ChangeSelection(CollectionTab collectionTab)
	{
		foreach (var tab in Tabs)
		{
			tab.OnSelect(false);
		}

		collectionTab.OnSelect(true);
	}
}
