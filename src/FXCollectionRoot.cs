/*
 * Manages the aura and hit FX cards of the collection. In the editor, toggling RefreshList fills
 * CardList from the child cards. In play, Awake registers each card with this root, and a card
 * click opens InfoPanel and stores the card. Confirming buys the card with flowers if it is not
 * owned and is affordable, equips it, redraws the cards of its group and refreshes the completion
 * gauge.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class FXCollectionRoot : ICollectionPanel {

    [Header("Editor")]
    public bool RefreshList;
    public List<FXCollectionUI> CardList;

    public CollectionInfoPanel InfoPanel;

    /// <summary>
    /// True when any priced card that is not yet owned in its group is affordable with current
    /// flowers.
    /// </summary>
    public override bool NeedPastille()
    {
        foreach (FXCollectionUI card in CardList)
        {
            bool has = (card.Group == FxCollectionGroup.AURA && SaveManagerFX.HasAura(card.FXID)) ||
                        (card.Group == FxCollectionGroup.FX && SaveManagerFX.HasFX(card.FXID));

            if (SaveManager.CurrentFlowers() >= card.FlowerPrice && !has && card.FlowerPrice > 0)
            {
                return true;
            }
        }
        return false;
    }

    private FXCollectionUI m_curentCollection;

    /// <summary>
    /// In play mode, registering each card gives it this root and draws its first view.
    /// </summary>
    void Awake()
    {
        if (Application.isPlaying)
        {
            foreach (FXCollectionUI card in CardList)
            {
                card.Register(this);
            }
        }
    }

    public void Update()
    {
        if (!Application.isPlaying)
        {
            if (RefreshList)
            {
                CardList = GetComponentsInChildren<FXCollectionUI>().ToList();
                RefreshList = false;
            }
        }
    }

    /// <summary>
    /// Remembers the card for OnValidateInfo and sets OnClicAction so the panel's button runs one
    /// validation.
    /// </summary>
    public void ClicOnCard(FXCollectionUI cardUI)
    {
        m_curentCollection = cardUI;
        InfoPanel.gameObject.SetActive(true);
        InfoPanel.Visual.sprite = cardUI.Visual;
        
        InfoButtonState state = GetState(cardUI);
        string descPref = "Aura";
        if (cardUI.Group == FxCollectionGroup.FX)
            descPref = "Hit";
        
        // The button shows the state name, or the price when unlocking. For example, FXID 3 in the
        // FX group gives the keys Hit03_Desc and Hit03_Name.
        string text = state.ToString();
        if (state == InfoButtonState.UNLOCK)
        {
            text = cardUI.FlowerPrice.ToString();
        }

        InfoPanel.Open(cardUI.Visual, descPref + string.Format("{0:D2}", cardUI.FXID) + "_Desc", descPref + string.Format("{0:D2}", cardUI.FXID) + "_Name", state, MoneyType.Flower, text, Color.white);
        InfoPanel.OnClicAction = OnClic;
    }

    /// <summary>
    /// Clearing the action after one run means the panel does nothing on its button until a card is
    /// clicked again.
    /// </summary>
    void OnClic()
    {
        OnValidateInfo();
        InfoPanel.OnClicAction = null;
    }

    /// <summary>
    /// Owned gives EQUIP, affordable gives UNLOCK, and anything else gives OK. An unowned card
    /// priced 0 counts as affordable.
    /// </summary>
    InfoButtonState GetState(FXCollectionUI cardUi)
    {
        if (cardUi.Group == FxCollectionGroup.FX && SaveManagerFX.HasFX(cardUi.FXID))
            return InfoButtonState.EQUIP;
        if (cardUi.Group == FxCollectionGroup.AURA && SaveManagerFX.HasAura(cardUi.FXID))
            return InfoButtonState.EQUIP;

        if (SaveManager.CurrentFlowers() >= cardUi.FlowerPrice)
        {
            return InfoButtonState.UNLOCK;
        }

        return InfoButtonState.OK;
    }

    /// <summary>
    /// Buying deducts FlowerPrice through AddFlowers with a negative amount, and the card is
    /// equipped only once it is owned.
    /// </summary>
    public void OnValidateInfo()
    {
        bool validate = false;
        if (m_curentCollection.Group == FxCollectionGroup.FX)
            validate = SaveManagerFX.HasFX(m_curentCollection.FXID);
        if (m_curentCollection.Group == FxCollectionGroup.AURA)
            validate = SaveManagerFX.HasAura(m_curentCollection.FXID);

        if (!validate)
        {
            if (SaveManager.CurrentFlowers() >= m_curentCollection.FlowerPrice)
            {
                if (m_curentCollection.Group == FxCollectionGroup.FX)
                    SaveManagerFX.AddFX(m_curentCollection.FXID);
                else
                    SaveManagerFX.AddAura(m_curentCollection.FXID);
                SaveManager.AddFlowers(-m_curentCollection.FlowerPrice);
                validate = true;
            }
        }

        if (validate && m_curentCollection != null)
        {
            if (m_curentCollection.Group == FxCollectionGroup.FX)
                SaveManagerFX.SetCurent(m_curentCollection.FXID);
            else
                SaveManagerFX.SetCurentAura(m_curentCollection.FXID);

            // SetSelected redraws from save state, so after SetCurent or SetCurentAura every card
            // of that group reflects the new current one.
            foreach (FXCollectionUI card in CardList)
            {
                if (m_curentCollection.Group == card.Group)
                    card.SetSelected(card == m_curentCollection);
            }
        }

        CollectionRoot.SetCompletion();
    }
}
