/*
 * Represents one enemy entry in the collection. Initialise marks it locked or unlocked from save
 * progress and tints a locked visual, and a click raises OnButtonClicked with the button itself so
 * a panel can show its details.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionEnemyButton : MonoBehaviour
{
    public Image Visual;
    public Image BG;

    public string ID;
    public Sprite LockedBG;
    public int LevelUnlockTreshold;
    [HideInInspector]
    public CollectionSkinStatus Status;

    public delegate void SelectCollectionEnemyButton(CollectionEnemyButton value);
    public event SelectCollectionEnemyButton OnButtonClicked;

    public void OnClic()
    {
        OnButtonClicked(this);
    }

    public void Initialise()
    {
        int levelUnlocked = SaveManager.GetLastLevelUnocked();
        // A threshold of zero or less never locks. Otherwise the entry stays locked until the last
        // unlocked level passes the threshold: with threshold 5 it is locked at level 5 and
        // unlocked at level 6.
        if (levelUnlocked <= LevelUnlockTreshold && LevelUnlockTreshold > 0)
        {
            Status = CollectionSkinStatus.LOCKED;
            Color c = Color.black;
            ColorUtility.TryParseHtmlString("#4d3b20", out c);
            Visual.color = c;
        }
        else
        {
            Status = CollectionSkinStatus.UNLOCKED;
        }
    }
}
