/*
 * A level button on the story map. Initialise sets clickability and visuals from the pentacle,
 * locked and star-lock flags. OnClic records the level, dips the lid, spawns an effect and raises
 * OnOpenPopup 0.3 s later, or raises it at once when the lid or effect is missing. Both
 * sceneInformation and OnOpenPopup must be assigned before a click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryButton : MonoBehaviour
{
    [HeaderAttribute("GameDesign")]
    public int ShurikenRequiere;
    public bool IsBossButton;

    [HeaderAttribute("References")]
    public Sprite Top_normal;
    public Sprite Top_Pentacle;
    public Sprite Top_Locked;

    [HeaderAttribute("Visual")]
    public GameObject StarLock;
    public SpriteRenderer Couvercle;
    public GameObject ShurikenRoot;
    public SpriteRenderer Shuriken1;
    public SpriteRenderer Shuriken2;
    public SpriteRenderer Shuriken3;
    public GameObject Skeleton;
    public GameObject SkeletonDead;
    public GameObject OpenFX;
    public Text Label;
    public Text StarLabel;

    [HideInInspector]
    public LevelInformation sceneInformation;

    public delegate void OpenPopup(LevelInformation information);
    public OpenPopup OnOpenPopup;

    private bool m_clicable;
    private Vector3 m_topPosition;

    public void Initialise(bool Pentacle, bool Locked, bool starLocked)
    {
        m_clicable = false;

        // Buttons with no requirement skip this block. Star-locked buttons end here unclickable.
        // Boss buttons also end here, and are clickable only when neither flag is set.
        if (ShurikenRequiere > 0)
        {
            m_clicable = !starLocked && !Locked;
            StarLock.SetActive(starLocked);
            StarLabel.gameObject.SetActive(starLocked);
            StarLabel.text = ShurikenRequiere.ToString();

            if (starLocked || IsBossButton)
            {
                return;
            }
        }

        // A locked button hides its skeletons and shurikens, shows the locked lid and stays
        // unclickable.
        if (Locked)
        {
            Skeleton.SetActive(false);
            SkeletonDead.SetActive(false);
            ShurikenRoot.SetActive(false);
            Couvercle.sprite = Top_Locked;
            return;
        }

        m_clicable = true;

        if (Pentacle)
        {
            Couvercle.sprite = Top_Pentacle;
        }

        // The saved rest position is the start point of the lid dip in OnClic.
        m_topPosition = Couvercle.transform.localPosition;
    }

    public bool IsAvailable()
    {
        return m_clicable;
    }

    public void OnClic()
    {
        // Recorded first, so it is set on both the direct path and the animated path.
        StorySelection.LastLevelFinished = sceneInformation.LevelName;

        if (Couvercle == null || OpenFX == null)
        {
            OnOpenPopup(sceneInformation);
            return;
        }
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_LevelSelect", default(Vector3));
        List<Keyframe> keys = new List<Keyframe>();
        keys.Add(new Keyframe(0f, 0f));
        keys.Add(new Keyframe(0.2f, 1f));
        keys.Add(new Keyframe(1f, 0f));

        // The curve keys run 0, then 1 at 0.2, then 0 again, across a 0.2 s tween toward a point 2
        // units below the rest position.
        TweenPosition.AddTween(Couvercle.gameObject, m_topPosition, m_topPosition - new Vector3(0f,2f,0f), 0.2f, keys.ToArray());
        Instantiate(OpenFX, Couvercle.transform.position, Quaternion.identity);

        StartCoroutine(ClicCoroutine());
    }

    private IEnumerator ClicCoroutine()
    {
        yield return new WaitForSeconds(0.3f);
        OnOpenPopup(sceneInformation);
    }
}
