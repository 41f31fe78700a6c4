/*
 * Popup shown before a story level. Open reads the level number from its name, picks a paper
 * background for the world, shows the skeleton, door or pentacle view by level type, lights the
 * preview parts and switches the level lists, wires the play button and pops the panel in.
 * OnCancel reverses this, and m_isOpen is cleared only after 0.3 s. IsOpen also reports true while
 * IsReserved is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartLevelPopup : MonoBehaviour
{
    public LoadSceneStory Button;
    public Text LevelName;
    public Image Grey;
    public CanvasGroup Group;
    public GameObject shieldButtonFX;
    public AdToShieldButton adToShield;
    public GameObject adButtonFX;

    [HeaderAttribute("LevelMode")]
    public GameObject SkeletonRoot;
    public GameObject Door;
    public GameObject Pentacle;

    [HeaderAttribute("SkeletonSwitch")]
    public List<SkeletonSwitch> Switcher;
    public List<SkeletonPreview_Part> Parts;
    public SkeletonSwitch KunaiPart0;
    public SkeletonSwitch KunaiPart2;

    [HeaderAttribute("WorldPaper")]
    public Image PaperBG;
    public List<Sprite> WorldPaper;

    [HideInInspector]
    public bool IsReserved;

    private bool m_isOpen;

    private void Awake()
    {
        // Starts collapsed; Open scales the popup up from 0.4.
        transform.localScale = Vector3.zero;

        foreach (SkeletonSwitch skeleton in Switcher)
        {
            if (skeleton != null)
            {
                skeleton.Switch(false);
            }
        }
    }

    public void Open(LevelInformation levelToLoad)
    {
        // Repeat Opens are ignored until OnClosed has finished.
        if (m_isOpen)
        {
            return;
        }

        int realLevel = 0;
        // Parses the first non-empty token of the name as an int. If parsing fails, realLevel is 0
        // and the first paper is used.
        int.TryParse(levelToLoad.LevelName.Split(NindashTools.LevelNameSplitters, System.StringSplitOptions.RemoveEmptyEntries)[0], out realLevel);

        // The checks run from high to low, so the last matching one wins. For example, level 40
        // passes the checks for 91, 76, 61 and 46 and ends on WorldPaper[2]. Level 95 matches none
        // and keeps the previous sprite.
        if(realLevel < 91)
        {
            PaperBG.sprite = WorldPaper[5];
        }

        if (realLevel < 76)
        {
            PaperBG.sprite = WorldPaper[4];
        }

        if (realLevel < 61)
        {
            PaperBG.sprite = WorldPaper[3];
        }

        if (realLevel < 46)
        {
            PaperBG.sprite = WorldPaper[2];
        }

        if (realLevel < 31)
        {
            PaperBG.sprite = WorldPaper[1];
        }

        if (realLevel < 17)
        {
            PaperBG.sprite = WorldPaper[0];
        }


        IsReserved = false;
        // The skeleton root shows for default-type and Pentacle levels; the door shows only for
        // Boss levels.
        SkeletonRoot.SetActive(levelToLoad.Type == default(LevelType) || levelToLoad.Type == LevelType.Pentacle);
        Door.SetActive(levelToLoad.Type == LevelType.Boss);
        Pentacle.SetActive(levelToLoad.Type == LevelType.Pentacle);

        // Reset separately, because Switcher[8] may point at KunaiPart2 from a previous Open, in
        // which case the loop below would skip KunaiPart0.
        KunaiPart0.Switch(false);

        foreach (SkeletonPreview_Part item in Parts)
        {
            item.gameObject.SetActive(false);
            item.transform.localPosition = new Vector3(0f, 0f, 0f);
        }

        foreach (SkeletonSwitch skeleton in Switcher)
        {
            if (skeleton != null)
            {
                skeleton.Switch(false);
            }
        }

        // Part 0 is always shown. Every other part shows only if one of its SkeletonInside ids is
        // listed by the level.
        Parts[0].gameObject.SetActive(true);

        foreach (int sk in levelToLoad.SkeletonInside)
        {
            foreach (SkeletonPreview_Part item in Parts)
            {
                if (item.SkeletonInside.Contains(sk))
                {
                    item.gameObject.SetActive(true);
                }
            }
        }

        // When part 2 is hidden and part 1 is shown, parts 0 and 1 shift 20 units left. Slot 8 is
        // re-pointed so that id 8 lights the kunai matching whether part 2 shows. This overwrite
        // persists in the list.
        if (!Parts[2].gameObject.activeInHierarchy)
        {            
            if (Parts[1].gameObject.activeInHierarchy)
            {
                Parts[0].transform.localPosition = new Vector3(-20f, 0f, 0f);
                Parts[1].transform.localPosition = new Vector3(-20f, 0f, 0f);
            }

            Switcher[8] = KunaiPart0;
        }
        else
        {
            Switcher[8] = KunaiPart2;
        }

        foreach (int sk in levelToLoad.SkeletonInside)
        {
            // Each level id indexes Switcher directly, so ids must be valid indices. Null slots
            // are skipped.
            if (Switcher[sk] != null)
            {
                Switcher[sk].Switch(true);
            }
        }
        Button.GetComponent<Button>().interactable = true;
        Button.SceneToLoad = levelToLoad.LevelName;
        // Pads to two digits, so 7 becomes "07".
        LevelName.text = string.Format("{0:D2}", realLevel);
        List<Keyframe> keys = new List<Keyframe>();
        keys.Add(new Keyframe(0f,0f));
        // The scale curve overshoots to 1.2 at 80% before settling at 1.
        keys.Add(new Keyframe(0.8f, 1.2f));
        keys.Add(new Keyframe(1f, 1f));
        Group.alpha = 1f;
        TweenScale.AddTween(this.gameObject, Vector3.one * 0.4f, Vector3.one, 0.2f, keys.ToArray());
        Grey.gameObject.SetActive(true);
        TweenAlpha.AddTween(Grey.gameObject, 0f, 0.5f, 0.2f);
        shieldButtonFX.SetActive(true);
        // The ad button effect shows only when NeedShield is false.
        adButtonFX.SetActive(!GlobalsVariables.NeedShield);
        m_isOpen = true;
        StartCoroutine(ActivateButton());
    }

    private IEnumerator ActivateButton()
    {
        yield return new WaitForSeconds(0.3f);
        adToShield.Activable = true;
    }

    public void OnCancel()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Gen_NO_Clic", default(Vector3));
        List<Keyframe> keys = new List<Keyframe>();
        keys.Add(new Keyframe(0f, 0f));
        keys.Add(new Keyframe(0.2f, 1.2f));
        keys.Add(new Keyframe(1f, 1f));

        TweenScale.AddTween(this.gameObject, Vector3.one, Vector3.one * 0.4f, 0.2f, keys.ToArray());
        Grey.gameObject.SetActive(true);
        shieldButtonFX.SetActive(false);
        adButtonFX.SetActive(false);
        Button.GetComponent<Button>().interactable = false;
        TweenAlpha.AddTween(Grey.gameObject, 0.3f, 0f, 0.2f);
        TweenAlpha.AddTween(Group.gameObject, 1f, 0f, 0.2f);
        // Stops a pending ActivateButton, so it cannot make adToShield activable after the close.
        StopAllCoroutines();
        StartCoroutine(OnClosed());
    }

    public bool IsOpen()
    {
        // True while the popup is open, while it is closing, or while it is reserved.
        return m_isOpen || IsReserved;
    }

    private IEnumerator OnClosed()
    {
        adToShield.Activable = false;
        yield return new WaitForSeconds(0.3f);
        Grey.gameObject.SetActive(false);
        m_isOpen = false;
    }
}
