/*
 * Runs the skin list of the collection screen and turns clicks on its entries into unlock,
 * purchase and equip actions. OnEnable sets each entry's status from the save, subscribes
 * OpenInformation to its click event and reorders owned entries; OnDisable unsubscribes.
 * OpenInformation gives the entry to the info panel with OnClic as its click action, so the
 * panel's animations decide when currency is spent. HasSkinBuyable sets the badge flag kept by the
 * base panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using com.adjust.sdk;

using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class CollectionNinjaPanel : ICollectionPanel
{
	[Header("Editor")]
	public bool RefreshList;

	[Header("Gameplay")]
	public GameObject NinjaScrollRoot;
	public GameObject CollectionInformationRoot;
	public GameObject OtherInformationRoot;

	public CollectionInfoPanel InfoPanel;

	public List<NinjaVisualUI> Visuals;

	private NinjaVisualUI m_selectedVisual;

	private void Awake()
	{
		// Matches the hierarchy order to the list order before OnEnable moves owned entries
		// forward.
		for (int k = 0; k < Visuals.Count; k++)
		{
			NinjaVisualUI visual = Visuals[k];
			visual.transform.SetSiblingIndex(k);
		}
	}

	public override void RecheckPastille()
	{
		HasSkinBuyable();
	}

	private void OnEnable()
	{
		InfoPanel.OnInformationClose = OnInformationClosed;
		CollectionInformationRoot.SetActive(false);

        // Skin000 is used when no skin has been saved.
        string skin = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("Skin", "Skin000");

		for (int i = Visuals.Count - 1; i >= 0; i--)
		{
			NinjaVisualUI visualUi = Visuals[i];
			visualUi.Status = SaveManager.HasSkin(visualUi.SkinName) ? CollectionSkinStatus.UNLOCKED : CollectionSkinStatus.UNLOCKABLE;
			visualUi.OnSkinButtonClicked += OpenInformation;
			visualUi.Others = new List<NinjaVisualUI>();
			for (int j = 0; j < Visuals.Count; j++)
			{
				if (i == j)
				{
					continue;
				}

				NinjaVisualUI otherUi = Visuals[j];

				visualUi.Others.Add(otherUi);
			}

			// The equipped skin goes to the first slot, and other owned or Facebook skins are
			// moved to the second slot.
			if (SaveManager.HasSkin(visualUi.SkinName) || visualUi.MoneyType == MoneyType.Facebook)
			{
				if (skin == visualUi.SkinName)
				{
					visualUi.transform.SetSiblingIndex(0);
				}
				else
				{
					visualUi.transform.SetSiblingIndex(1);
				}
			}
			visualUi.Refresh();
		}
	}

	private void OnDisable()
	{
		for (int i = 0; i < Visuals.Count; i++)
		{
			NinjaVisualUI visualUi = Visuals[i];
			visualUi.OnSkinButtonClicked -= OpenInformation;
		}
	}

	public void Update()
	{
		// Works only in edit mode. Listed entries are pushed to the end in list order, so entries
		// newly added under NinjaScrollRoot come first when the list is re-read in hierarchy
		// order.
		if (!Application.isPlaying)
		{
			if (RefreshList)
			{
				for (int i = 0; i < Visuals.Count; i++)
				{
					Visuals[i].transform.SetAsLastSibling();
				}
				Visuals = NinjaScrollRoot.GetComponentsInChildren<NinjaVisualUI>().ToList(); 
				RefreshList = false;
			}
		}
	}

	/// <summary>
	/// True when an unowned, not-locked Souls skin costs no more than current souls, for example
	/// price 400 with 500 souls. Flower skins do not affect the result.
	/// </summary>
	public bool HasSkinBuyable()
	{
		int currentSouls = SaveManager.CurrentScoreCount();
		for (int i = Visuals.Count - 1; i >= 0; i--)
		{
			NinjaVisualUI visualUi = Visuals[i];
			if (!SaveManager.HasSkin(visualUi.SkinName) && !visualUi.IsSkinLocked() && visualUi.MoneyType == MoneyType.Souls && visualUi.Price <= currentSouls)
			{
				m_needPastille = true;
				return true;
			}
		}

		m_needPastille = false;

		return false;
	}

	public void OpenInformation(NinjaVisualUI visualUi)
	{
		CollectionInformationRoot.SetActive(true);

		m_selectedVisual = visualUi;

		InfoPanel.OnClicAction = OnClic;

		InfoButtonState state = InfoButtonState.OK;

		if (m_selectedVisual.Status == CollectionSkinStatus.UNLOCKABLE)
		{
			state = InfoButtonState.UNLOCK;
		}
		if (m_selectedVisual.Status == CollectionSkinStatus.UNLOCKED)
		{
			state = InfoButtonState.EQUIP;
		}

		InfoPanel.Open(m_selectedVisual);
	}

	/// <summary>
	/// Called from the info panel's click path. A skin unlocked here is marked UNLOCKED in the same
	/// call, so the UNLOCKED check below also equips it.
	/// </summary>
	public void OnClic()
	{
		if (m_selectedVisual.Status == CollectionSkinStatus.LOCKED)
		{
			OnInformationClosed();
		}

		if (m_selectedVisual.Status == CollectionSkinStatus.UNLOCKABLE)
		{
			if (m_selectedVisual.MoneyType == MoneyType.Real)
			{
				UnityEvent unityEvent = new UnityEvent();
				unityEvent.AddListener(OnPurchaseComplete);
				// This listener replaces any earlier one; OnPurchaseComplete finishes the flow and
				// closes the panel.
				Purchaser.instance.OnPurchaseCompleteAction = unityEvent;
				Purchaser.instance.BuyProductID(m_selectedVisual.RealCurencyId);
			}
			else
			{
				bool hasMoney = false;

				if (m_selectedVisual.MoneyType == MoneyType.Souls)
				{
					hasMoney = SaveManager.CurrentScoreCount() >= m_selectedVisual.Price;
				}
				if (m_selectedVisual.MoneyType == MoneyType.Flower)
				{
					hasMoney = SaveManager.CurrentFlowers() >= m_selectedVisual.Price;
				}
				if (m_selectedVisual.MoneyType == MoneyType.Facebook)
				{
					// Facebook skins reach this point after a share, so they unlock at no cost.
					hasMoney = true;
				}


				if (hasMoney)
				{
					switch (m_selectedVisual.MoneyType)
					{
						case MoneyType.Souls:
							SaveManager.AddScore(-m_selectedVisual.Price);
							break;
						case MoneyType.Flower:
							SaveManager.AddFlowers(-m_selectedVisual.Price);
							break;
					}

					SaveManager.UnlockSkin(m_selectedVisual.SkinName);
					m_selectedVisual.Status = CollectionSkinStatus.UNLOCKED;
					m_selectedVisual.Refresh();

					AdjustEvent adjustEvent = new AdjustEvent("5fq1zz");
					Adjust.trackEvent(adjustEvent);
				}
			}

			CollectionRoot.SetCompletion();

        }

        if (m_selectedVisual.Status == CollectionSkinStatus.UNLOCKED)
        {
            InfoPanel.SetVisualSprite(m_selectedVisual.NinjaSprite);
            m_selectedVisual.skinSelected();
		}

		StartCoroutine(EndBumpCoroutine());
	}

    /// <summary>
    /// Marks the skin unlocked and equipped, re-reads the entries from the hierarchy, refreshes
    /// them all and closes the info panel.
    /// </summary>
    public void OnPurchaseComplete()
	{
		m_selectedVisual.Status = CollectionSkinStatus.UNLOCKED;
		InfoPanel.SetVisualSprite(m_selectedVisual.NinjaSprite);
		m_selectedVisual.skinSelected();

		Visuals = NinjaScrollRoot.GetComponentsInChildren<NinjaVisualUI>().ToList();
		foreach (var ninjaVisualUi in Visuals)
		{
			        ninjaVisualUi.Refresh();
		}

		m_selectedVisual.Refresh();

		InfoPanel.Close();
	}

	private IEnumerator EndBumpCoroutine()
	{
		yield return new WaitForSeconds(0.2f);
		InfoPanel.SetVisualSprite(m_selectedVisual.NinjaSprite);
	}

	public void OnInformationClosed()
	{
		CollectionInformationRoot.SetActive(false);
		OtherInformationRoot.SetActive(false);
	}

	/// <summary>
	/// Returns the cheapest unowned Souls skin that costs more than current souls, or null if there
	/// is none. With 100 souls and prices 50, 150 and 300, it returns the 150 skin; an affordable
	/// price or one equal to the souls is skipped.
	/// </summary>
	public NinjaVisualUI GetFirstReachableSkin()
	{
		int minCost = Int32.MaxValue;
		NinjaVisualUI cheapestNinja = null;
		Visuals.ForEach(delegate (NinjaVisualUI v)
		{
			if (SaveManager.HasSkin(v.SkinName))
			{
				return;
			}
			if (v.MoneyType == MoneyType.Souls && v.Price < minCost && v.Price > SaveManager.CurrentScoreCount())
			{
				minCost = v.Price;
				cheapestNinja = v;
			}
		});
		return cheapestNinja;
	}
}
