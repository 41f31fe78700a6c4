/*
 * Animates the wave-progress scroll. BuildWaveUiView reads the equipped skin from the Skin pref.
 * OpenCoroutine then pops the scroll in, unrolls the paper and spawns a left end, one pastille per
 * remaining step and a right end. MakePawnFall drops a monster pawn on each pastille, with the
 * boss on the rightmost one and the ninja on the leftmost. ToWave moves the ninja one pastille
 * right, kills the pawn there and fades Fader in and out around the step. m_pastiles and m_pawns
 * are filled by the opening sequence and must exist before ToWave runs.
 */
#define DEBUG
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Maps a skin ID to the FMOD event played when the ninja pawn lands, overriding the default sound
/// in MakePawnFall.
/// </summary>
[Serializable]
public class SkinToSound
{
    public int skinID;

    [EventRef]
    public string EquipSound = "event:/UI/UI_LevelStart_NinjaOnScroll";
}

/// <summary>
/// Center is the point where pawns are placed on this pastille.
/// </summary>
public class WaveUIPastille : MonoBehaviour
{
    public Transform Center;
}

public class WaveUiView : MonoBehaviour
{
    public CanvasGroup Fader;
    public Transform ViewPastileParent;
    public GameObject WaveStepLeft;
    public GameObject WaveStepPrefab;
    public GameObject WaveStepRight;

    [Header("Animation")]
    public GameObject Paper;
    public GameObject LeftRoll;
    public GameObject RightRoll;

    [Header ("Pion")]
    public GameObject PawnRoot;
    public GameObject NinjaPion;
    public GameObject NinjaVisual;
    public GameObject NinjetteVisual;
    public GameObject MonsterPawn;
    public GameObject BossPawn;

    [Header("Sounds")]
    public List<SkinToSound> SkinToSouls;

    private List<GameObject> m_pastiles;
    private int m_skinId = 0;

    private List<GameObject> m_pawns;
    public int BulletCount = 5;

    private void Start()
    {
        
    }
    public IEnumerator BuildWaveUiView(int StepCount, LevelUIRoot owner)
    {
        BulletCount = StepCount;
        NinjaPion.SetActive(false);
        string skin = ObscuredPrefs.GetString("Skin", "Skin000");
        m_skinId  = 0;
        // The characters after the first four are parsed as the skin ID, so "Skin105" gives 105
        // and a failed parse leaves 0. IDs of 100 and above show the Ninjette visual.
        Int32.TryParse(skin.Substring(4), out m_skinId);
        NinjaVisual.SetActive(m_skinId < 100);
        NinjetteVisual.SetActive(m_skinId >= 100);
        yield return OpenCoroutine();
    }

    IEnumerator OpenCoroutine()
    {
        yield return new WaitForSeconds(0.4f);
        List<Keyframe> frames = new List<Keyframe>();
        frames.Add(new Keyframe(0f, 0f));
        frames.Add(new Keyframe(0.8f, 1.4f));
        frames.Add(new Keyframe(1f, 1f));

        TweenScale.AddTween(gameObject, Vector3.zero, Vector3.one, 0.2f, frames.ToArray());

        yield return new WaitForSeconds(0.25f);
        RuntimeManager.PlayOneShot("event:/UI/UI_ScrollAppear");
        TweenScale.AddTween(Paper, new Vector3(0f, 1f, 1f), Vector3.one, 0.5f);
        // The rolls slide from ±27 to ±345 over 0.6 s while the paper scales open over 0.5 s.
        TweenPosition.AddTween(LeftRoll, new Vector3(-27f, 0, 0), new Vector3(-345f, 0, 0), 0.6f);

        TweenPosition.AddTween(RightRoll, new Vector3(27f, 0, 0), new Vector3(345f, 0, 0), 0.6f);
        yield return new WaitForSeconds(0.65f);

        // With BulletCount 5 this makes 6 pastilles: the left end, 4 middle ones and the right
        // end.
        m_pastiles = new List<GameObject>();
        GameObject pastilleL = Instantiate(WaveStepLeft, ViewPastileParent);
        pastilleL.transform.localScale = Vector3.one;
        m_pastiles.Add(pastilleL);

        for (int i = 0; i < BulletCount - 1; i++)
        {
            GameObject pastille = Instantiate(WaveStepPrefab, ViewPastileParent);
            pastille.transform.localScale = Vector3.one;
            m_pastiles.Add(pastille);
        }
        GameObject pastilleR = Instantiate(WaveStepRight, ViewPastileParent);
        pastilleR.transform.localScale = Vector3.one;
        m_pastiles.Add(pastilleR);
        foreach (GameObject pastille in m_pastiles)
        {
            // Each pastille's image starts transparent, and then its first child fades in over 0.2
            // s.
            pastille.GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 0f);
            TweenAlpha.AddTween(pastille.transform.GetChild(0).gameObject, 0f, 1f, 0.2f);
        }

        yield return new WaitForSeconds(0.2f);

        yield return MakePawnFall();

        TweenAlpha.AddTween(Fader.gameObject, 1f, 0f, 0.2f);

        yield return new WaitForSeconds(0.4f);

    }

    IEnumerator MakePawnFall()
    {
        List<Keyframe> frames = new List<Keyframe>();
        frames.Add(new Keyframe(0f,0f));
        frames.Add(new Keyframe(0.7f, 1));
        frames.Add(new Keyframe(0.85f, 0.8f));
        frames.Add(new Keyframe(1f, 1));

        m_pawns = new List<GameObject>();
        // The loop walks from the right end down to index 1, leaving index 0 for the ninja, and
        // the highest index gets the boss. Inserting at the front keeps m_pawns in left-to-right
        // order, so m_pawns[k] sits on pastille k + 1.
        for (int i = m_pastiles.Count  - 1; i > 0; i--)
        {

            GameObject pastile = m_pastiles[i];
            GameObject pawn = null;

            if (i == m_pastiles.Count - 1)
                pawn = Instantiate(BossPawn, PawnRoot.transform);
            else
                pawn = Instantiate(MonsterPawn, PawnRoot.transform);

            pawn.transform.localScale = Vector3.one;
            // Each pawn starts 50 units above the centre, is shown after a frame, and falls to the
            // centre along the bounce curve.
            pawn.transform.position = pastile.GetComponent<WaveUIPastille>().Center.position + Vector3.up * 50;
            yield return new WaitForEndOfFrame();
            pawn.SetActive(true);
            TweenPosition tween = TweenPosition.AddTween(pawn, pawn.transform.position, pastile.GetComponent<WaveUIPastille>().Center.position, 0.3f, frames.ToArray());
            RuntimeManager.PlayOneShot("event:/UI/UI_LevelStart_SkeletonOnScroll");

            tween.WorldPosition = true;

            yield return new WaitForSeconds(0.2f);

            m_pawns.Insert(0, pawn);
        }
        yield return new WaitForSeconds(0.2f);
        NinjaPion.transform.position = m_pastiles[0].GetComponent<WaveUIPastille>().Center.position;
        TweenPosition tweener = TweenPosition.AddTween(NinjaPion, NinjaPion.transform.position + Vector3.up * 50f, m_pastiles[0].GetComponent<WaveUIPastille>().Center.position, 0.3f, frames.ToArray());
        tweener.WorldPosition = true;

        yield return new WaitForEndOfFrame();
        NinjaPion.SetActive(true);
        string SoundName = m_skinId < 100 ? "event:/UI/UI_LevelStart_NinjaOnScroll" : "event:/UI/UI_LevelStart_KunoichiOnScroll";
        // A matching SkinToSouls entry replaces the default sound, and the last match wins.
        foreach (SkinToSound skinP in SkinToSouls)
        {
            if (m_skinId == skinP.skinID)
                SoundName = skinP.EquipSound;
        }
        RuntimeManager.PlayOneShot(SoundName);

        foreach (Image image in NinjaPion.GetComponentsInChildren<Image>())
        {
            image.color = new Color(1f, 1f, 1f, 0f);
            TweenAlpha.AddTween(image.gameObject, 0f, 1f, 0.5f);
        }

        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Wave i targets pawn i - 1. For example, ToWave(1) moves the ninja to pastille 1 and destroys
    /// m_pawns[0].
    /// </summary>
    public IEnumerator ToWave(int i)
    {
        return ToNextPawn(i - 1);
    }

    IEnumerator ToNextPawn(int i)
    {
        TweenAlpha.AddTween(Fader.gameObject, 0f, 1f, 0.2f);

        yield return new WaitForSeconds(0.45f);
        NinjaPion.GetComponentInChildren<Animator>().SetTrigger("Strike");

        yield return new WaitForSeconds(0.1f);

        TweenPosition tweener = TweenPosition.AddTween(NinjaPion, NinjaPion.transform.position, m_pastiles[i + 1].GetComponent<WaveUIPastille>().Center.position, 0.3f);
        RuntimeManager.PlayOneShot("event:/UI/UI_PawnKill");
        tweener.WorldPosition = true;

        yield return new WaitForSeconds(0.1f);

        // When i is below zero, as with ToWave(0), the ninja still moves but no pawn is killed.
        if(i >= 0 && m_pawns[i] != null)
        {
            m_pawns[i].GetComponent<Animator>().SetTrigger("Hit");
            yield return new WaitForSeconds(0.1f);
            Destroy(m_pawns[i]);
        }

        yield return new WaitForSeconds(0.1f);

        // Reaching the last pawn, the boss, adds three 15-unit hops of 0.2 s each.
        if(i == m_pawns.Count -1)
        {
            List<Keyframe> frames = new List<Keyframe>();
            frames.Add(new Keyframe(0f, 0f));
            frames.Add(new Keyframe(0.5f, 1));
            frames.Add(new Keyframe(1f, 0f));

            for (int j = 0; j < 3; j++)
            {
                TweenPosition.AddTween(NinjaPion, NinjaPion.transform.localPosition, NinjaPion.transform.localPosition + Vector3.up * 15, 0.2f, frames.ToArray());
                yield return new WaitForSeconds(0.2f);
            }
        }

        yield return new WaitForSeconds(0.5f);

        TweenAlpha.AddTween(Fader.gameObject, 1f, 0f, 0.2f);

        yield return new WaitForSeconds(0.5f);
    }


}
