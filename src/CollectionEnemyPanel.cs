/*
 * Connects the enemy buttons found under EnemiesScrollRoot to an info panel. Each enable collects
 * the buttons again, initialises their lock state and hooks their clicks. A click shows
 * CollectionInformationRoot filled from the button's ID and status, and closing the info hides
 * that root and OtherInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CollectionEnemyPanel : ICollectionPanel {

    public GameObject EnemiesScrollRoot;
    public GameObject CollectionInformationRoot;
    public GameObject OtherInfo;

    private List<CollectionEnemyButton> m_buttons;
    public CollectionInfoPanel InfoPanel;

    /// <summary>
    /// Runs on every enable; each button's handler is removed before it is added, so it never stacks.
    /// </summary>
    void OnEnable()
    {
        // Assigning rather than adding keeps a single close handler however often the panel is
        // enabled.
        InfoPanel.OnInformationClose = OnInformationClosed;
        CollectionInformationRoot.SetActive(false);

        m_buttons = EnemiesScrollRoot.GetComponentsInChildren<CollectionEnemyButton>().ToList();
        for (int i =0; i< m_buttons.Count; i++)
        {
            CollectionEnemyButton button = m_buttons[i];
            button.OnButtonClicked -= OpenInformation;
            button.OnButtonClicked += OpenInformation;
            m_buttons[i].Initialise();
        }
    }

    public void OpenInformation(CollectionEnemyButton button)
    {
        CollectionInformationRoot.SetActive(true);
        // Clears any click action set earlier, since enemy entries have nothing to buy.
        InfoPanel.OnClicAction = null;
        // Unlocked entries pass a translation key built from the ID, while locked ones pass text
        // already translated with the unlock level filled in.
        string desc = button.Status == CollectionSkinStatus.UNLOCKED ? "Enemy_" + button.ID + "_Desc" : TranslationBase.Instance.GetTranslationFor("Skin_Not_Available", button.LevelUnlockTreshold.ToString());
        // Locked entries tint the illustration black.
        Color c = button.Status == CollectionSkinStatus.UNLOCKED ? Color.white : Color.black;

        string path = "Mob_Illus/Mob_" + button.ID;
        Sprite spr = Resources.Load<Sprite>(path);
        InfoPanel.Open(spr, desc, "Enemy_" + button.ID + "_Name", InfoButtonState.OK, MoneyType.Souls, InfoButtonState.OK.ToString(), c);
    }

    public void OnInformationClosed()
    {
        CollectionInformationRoot.SetActive(false);
        OtherInfo.SetActive(false);
    }
}
