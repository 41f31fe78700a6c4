/*
 * Runs one skin button in a skin collection. It shows whether its skin is equipped, level-locked,
 * affordable or owned, shows the price, and reports clicks. The equipped skin is read from and
 * written to saved prefs under "Skin", the same key NinjaVisual reads, and selecting a skin clears
 * the selection mark on every button in Others. A real-money skin the player doesn't own stays
 * uninitialised, ignoring clicks, until Update gets a store price from the purchaser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class NinjaVisualUI : MonoBehaviour
{
    public delegate void SelectSkinButton(NinjaVisualUI value);

    [HideInInspector] public List<NinjaVisualUI> Others;
    [HideInInspector] public CollectionSkinStatus Status;

    public int Price = 1000;

    [SerializeField] public Sprite NinjaSprite;
    public GameObject SelectedSprite;
    public Image Renderer;

    public Image BGImage;

    public GameObject PriceArea;

    [Header("Locked")]
    public Sprite LockedBG;


    public GameObject Lock;
    public int LevelUnlockTreshold;

    [Header("Unlockeable")]
    public Sprite UnlockableBG;
    public GameObject Pastille;

    [Header("Unlocked")]
    public Sprite UnlockedBG;

   

    [Header("informations")]
    public string SkinName;
    public MoneyType MoneyType;
    public string RealCurencyId;
    public Text PriceLabel;

    [Header("Sound")]
    [FMODUnity.EventRef]
    public string EquipSound = "event:/UI/UI_LevelStart_NinjaOnScroll";

    /// <summary>
    /// Tint parsed in Refresh for unlockable skins whose currency is neither Facebook nor Real.
    /// </summary>
    string hexaColor = "#4d3b20";

    public event SelectSkinButton OnSkinButtonClicked;


    private bool m_selected;

    private float m_currentStateTimer;
    private float m_currentAnimTimer;
    private int m_animationId;
    private int m_framId;
    private bool Selected;

    private Vector3 m_defaultPosition;
    private bool m_initialised;

    /// <summary>
    /// Marks the button as selected when SkinName matches the saved skin. An unowned real-money
    /// skin shows "-" and blocks clicks until Update fills in the store price; every other skin is
    /// clickable at once.
    /// </summary>
    private void Awake()
    {
        string saveSkin = ObscuredPrefs.GetString("Skin", "Skin000");
        m_selected = saveSkin == SkinName;
        SelectedSprite.SetActive(m_selected);
        m_defaultPosition = transform.localPosition;

        if (MoneyType == MoneyType.Real && !SaveManager.HasSkin(SkinName))
        {
            PriceLabel.text = "-";
            m_initialised = false;
        }
        else
        {
            m_initialised = true;
        }
    }

    /// <summary>
    /// Status is set from outside, except that the level lock below can override it. The lock and
    /// Pastille are hidden first, so only the matching branch of the switch shows them again.
    /// </summary>
    public void Refresh()
    {
        Lock.SetActive(false);
        Pastille.SetActive(false);

        // Only ever forces LOCKED; a skin past its level threshold keeps whatever Status it was
        // given.
        if (IsSkinLocked())
        {
            Status = CollectionSkinStatus.LOCKED;
        }

        // An owned real-money skin skips this branch and falls through to the plain Price text.
        if (MoneyType == MoneyType.Real && !SaveManager.HasSkin(SkinName))
        {
            PriceLabel.text = "-";
            m_initialised = false;
        }
        else if (MoneyType == MoneyType.Facebook)
        {
            if(TranslationBase.Instance != null)
            {
                PriceLabel.text = TranslationBase.Instance.GetTranslationFor("FB_SHARE");
            }
        }
        else
        {
            PriceLabel.text = Price.ToString();
        }

        switch (Status)
        {
            case CollectionSkinStatus.LOCKED:
                Lock.SetActive(true);
                BGImage.sprite = LockedBG;


                break;

            case CollectionSkinStatus.UNLOCKABLE:

                // Pastille shows when the skin can be paid for right now, and always for Facebook;
                // for example, a Flower skin with Price 1000 shows it at 1200 flowers but not at
                // 900.
                Pastille.SetActive( (MoneyType == MoneyType.Score && SaveManager.CurrentScoreCount() >= Price)
                                        || (MoneyType == MoneyType.Facebook)
                                            ||  (MoneyType == MoneyType.Flower && SaveManager.CurrentFlowers() >= Price));//Point clicable

                BGImage.sprite = LockedBG;
                Color idleColor = Color.white;
                if (MoneyType != MoneyType.Facebook && MoneyType != MoneyType.Real)
                {
                    ColorUtility.TryParseHtmlString(hexaColor, out idleColor);
                }

                // Level-gated skins (threshold above 0) keep their renderer colour here.
                if (LevelUnlockTreshold == 0)
                {
                    Renderer.color = idleColor;
                }
                PriceArea.SetActive(true);
                break;

            case CollectionSkinStatus.UNLOCKED:
                BGImage.sprite = UnlockedBG;
                BGImage.color = Color.white;
                Renderer.color = Color.white;
                PriceArea.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// A threshold of 0 or less never locks. Otherwise the skin is locked while the last unlocked
    /// level is below the threshold; threshold 5 with level 4 unlocked is locked.
    /// </summary>
    public bool IsSkinLocked()
    {
        int levelUnlock = SaveManager.GetLastLevelUnocked();
        return levelUnlock < LevelUnlockTreshold && LevelUnlockTreshold > 0;

    }

    /// <summary>
    /// Polls every frame until the purchaser exists and is ready, then fetches the store price for
    /// RealCurencyId once and sets m_initialised, which enables clicks and stops further fetches.
    /// </summary>
    public void Update()
    {
        if (MoneyType != MoneyType.Real)
        {//Don't need to update if it's not a real currency
            return;
        }
        if (Purchaser.instance == null)
        {
            return;
        }

        if (!m_initialised && Purchaser.instance.IsReady())
        {
            m_initialised = true;
            PriceLabel.text = Purchaser.instance.GetPricefor(RealCurencyId);
        }
    }
    public void UnSelect()
    {
        m_selected = false;
        SelectedSprite.SetActive(false);
    }

    /// <summary>
    /// Once initialised, plays the click sound and raises OnSkinButtonClicked with this button.
    /// </summary>
    public void OnClic()
    {
        if (!m_initialised)
        {
            return;
        }
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
        OnSkinButtonClicked(this);
    }

    /// <summary>
    /// Clears the mark on all Others and saves SkinName, which NinjaVisual.CheckChangeSkin compares
    /// against. It then plays the equip sound and marks this button.
    /// </summary>
    public void skinSelected()
    {
        foreach (NinjaVisualUI other in Others)
        {
            other.UnSelect();
        }
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("Skin", SkinName);


        FMODUnity.RuntimeManager.PlayOneShot(EquipSound);

        m_selected = true;
        SelectedSprite.SetActive(true);
    }
}
