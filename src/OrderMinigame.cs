/*
 * Runs an ordering minigame in which four buttons carry the shuffled labels 1 to 4 and must be
 * pressed in ascending order. A full correct sequence counts as one hit: it shrinks the boss life
 * gauge, plays the hit effects and reshuffles the labels. A wrong press also reshuffles and
 * restarts the sequence at 1. Reaching HitCountRequier hits completes the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrderMinigame : BaseMinigame
{
    [Header("order")]
    public List<OrderMinigameButton> Buttons;

    public Transform SuccessFXtransform;
    public ParticleSystem[] SuccessFX;

    public Transform FailFXtransform;
    public ParticleSystem[] FailFX;

    public int HitCountRequier = 25;
    private int CurrentHitCount;

    private int m_curentIdRequiere;

    /// <summary>
    /// Full gauge size, read once from the gauge and restored at each start.
    /// </summary>
    private Vector2 m_bossBaslifeSize;

    public override void StartMinigame()
    {
        if (m_bossBaslifeSize == Vector2.zero)
        {
            m_bossBaslifeSize = LifeGauge.rectTransform.sizeDelta;
        }
        LifeGauge.rectTransform.sizeDelta = new Vector2(m_bossBaslifeSize.x, m_bossBaslifeSize.y);

        CurrentHitCount = 0;
        Reset();
        base.StartMinigame();
    }

    public void OnButtonCliced(OrderMinigameButton button)
    {
        // Only the button carrying the next expected id advances the sequence.
        if (button.index == m_curentIdRequiere)
        {
            m_curentIdRequiere++;
            SuccessFXtransform.position = button.transform.position;
            foreach (var item in SuccessFX)
            {
                item.Play();
            }
            FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_OrderGood");

            // True after the press of 4, which completes the sequence.
            if (m_curentIdRequiere > 4)
            {
                CurrentHitCount = Mathf.Clamp(CurrentHitCount + 1, 0, HitCountRequier);
                // The gauge width shrinks linearly: with 25 required hits, 5 hits leave r = 0.8 of
                // the full width.
                float r = 1 - CurrentHitCount / (float)HitCountRequier;
                LifeGauge.rectTransform.sizeDelta = new Vector2(r * m_bossBaslifeSize.x, m_bossBaslifeSize.y);

                StopHitAnimation();
                HitCoroutineAnimation();

                PlayHitFX();

                if (CurrentHitCount >= HitCountRequier)
                {
                    OnCompleted();
                }
                Reset();
            }
        }
        else
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_OrderBad");

            FailFXtransform.position = button.transform.position;
            foreach (var item in FailFX)
            {
                item.Play();
            }
            Reset();
        }
    }

    private void Reset()
    {
        // Builds a random order of 1..4 by inserting each next id at a random slot among those
        // that exist (a Random.value of 1 takes the last slot); Buttons must hold at most four
        // entries or ids[i] goes out of range.
        List<int> ids = new List<int>();
        ids.Add(1);
        ids.Insert(Mathf.Min((int)(Random.value * 2), ids.Count), 2);
        ids.Insert(Mathf.Min((int)(Random.value * 3), ids.Count), 3);
        ids.Insert(Mathf.Min((int)(Random.value * 4), ids.Count), 4);
        for (int i = 0; i < Buttons.Count; i++)
        {
            Buttons[i].Initialise(this, ids[i]);
        }
        m_curentIdRequiere = 1;
    }
}
