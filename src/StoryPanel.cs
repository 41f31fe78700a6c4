/*
 * One world panel on the story map. Buttons are handed out in order by GetButton, and
 * HasButtonAvaillable tells whether any remain. Start sets fullStar and reports the world
 * achievement when every button's saved level has 3 stars. The padlock (Cadena) follows SetY and
 * is destroyed after 3.5 s if the boss level is saved, or is animated open by RemoveCadena.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryPanel : MonoBehaviour
{
    public Transform Center;
    public bool ForceActivate;

    [HeaderAttribute("Button")]
    public List<StoryButton> Buttons;
    public GameObject Cadena;

    [HideInInspector]
    public bool fullStar;

    public int LevelTresohld;

    private int m_buttonUsed;

    /// <summary>
    /// -1 when unset; it is passed as is to UpdateStaticAchievement.
    /// </summary>
    [HeaderAttribute("Achievement")] public int worldFullAchievementID = -1;

    public void Awake()
    {
        StartCoroutine(AwakeCoroutine());
    }

    private IEnumerator AwakeCoroutine()
    {
        // There is no zero padding: a threshold of 15 gives "Niveau0015_boss", but 5 gives
        // "Niveau005_boss".
        if (SaveManager.GetInformation("Niveau00"+LevelTresohld+"_boss") != null)
        {
            yield return new WaitForSeconds(3.5f);
            Destroy(Cadena);
        }
    }

    private void Start()
    {
        bool worldFull = true;
        foreach (StoryButton button in Buttons)
        {
            // Any button with no save or fewer than 3 stars clears worldFull. An empty Buttons
            // list leaves it true.
            LevelSaveInformation save = SaveManager.GetInformation(button.sceneInformation.LevelName);
            if (save == null || save.StarCount < 3)
            {
                worldFull = false;
            }
        }

        if (worldFull)
        {
            AchievementManager.UpdateStaticAchievement(worldFullAchievementID, 1);
        }

        fullStar = worldFull;
    }

    public bool HasButtonAvaillable()
    {
        return m_buttonUsed < Buttons.Count;
    }

    /// <summary>
    /// Callers check HasButtonAvaillable first; past the end, the list indexer throws.
    /// </summary>
    public StoryButton GetButton()
    {
        m_buttonUsed++;
        return Buttons[m_buttonUsed - 1];
    }

    public void SetY(float y)
    {
        // Breaks the padlock once, on the first SetY call after ForceActivate is set.
        if (ForceActivate)
        {
            RemoveCadena();
            ForceActivate = false;
        }

        if (Cadena != null)
        {
            // The padlock keeps the panel center's x and takes the given y, with z at 0.
            Cadena.transform.position = new Vector3(Center.transform.position.x, y, 0f);
        }
    }
    public void RemoveCadena()
    {
        if(Cadena != null)
        {
            StartCoroutine(BrekCadenaCoroutine());
        }
    }

    private IEnumerator BrekCadenaCoroutine()
    {
        yield return new WaitForSeconds(0.35f);
        Cadena.GetComponent<Animator>().enabled = true;
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_WorldUnlock", default(Vector3));
    }
}
