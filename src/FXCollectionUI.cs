/*
 * Draws one FX or aura card from save state: its ownership, whether it is the current pick, its
 * price and an affordability badge. Register links it to its FXCollectionRoot, to which clicks are
 * forwarded.
 */
using UnityEngine;
using UnityEngine.UI;

public class FXCollectionUI : MonoBehaviour {

    public int FXID;
    public FxCollectionGroup Group;
    public Sprite Visual;

    [Header("CardFond")]
    public Sprite LockedBG;
    public Sprite UnlockBG;
    public Image CardBG;

    [Header("References")]
    public GameObject SelectedSprite;
    public GameObject PriceRoot;
    public Text PriceLabel;
    public GameObject Pastille;
    public Color LockedColor;
    public Image EffectPreview;


    [Header("Price")]
    public int FlowerPrice = 0;
    public MoneyType MoneyGroup = MoneyType.Flower;

    FXCollectionRoot m_collectionRoot;

    public void Register(FXCollectionRoot root)
    {
        m_collectionRoot = root;
        CreateView();
    }

    public void CreateView()
    {
        // A price of 0 counts as owned, so free cards never show a price or a badge.
        bool has = (Group == FxCollectionGroup.FX && SaveManagerFX.HasFX(FXID)) ||
            (Group == FxCollectionGroup.AURA && SaveManagerFX.HasAura(FXID)) ||
            FlowerPrice == 0;

        bool curentFX = Group == FxCollectionGroup.FX && SaveManagerFX.IsCurentFX(FXID) ||
                        Group == FxCollectionGroup.AURA && SaveManagerFX.IsCurentAura(FXID);

        SelectedSprite.SetActive(curentFX);
        PriceRoot.SetActive(!has && FlowerPrice > 0);
        PriceLabel.text = FlowerPrice.ToString();
        
        // The badge shows when the card is not owned but affordable, the same test NeedPastille
        // applies in FXCollectionRoot.
        Pastille.SetActive(!has && SaveManager.CurrentFlowers() >= FlowerPrice && FlowerPrice > 0);
        CardBG.sprite = (has ? UnlockBG : LockedBG);

        EffectPreview.color = has ? Color.white : LockedColor;
    }

    public void OnClic()
    {
        m_collectionRoot.ClicOnCard(this);
    }
	
    /// <summary>
    /// The flag is ignored, and the view is rebuilt from the saved current FX or aura.
    /// </summary>
    public void SetSelected(bool select)
    {
        CreateView();
    }
}
