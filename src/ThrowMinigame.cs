/*
 * Runs a kunai minigame that keeps up to three kunai alive on six spawn slots and counts hits
 * against the boss. StartMinigame resets the count and the gauge and destroys any kunai left from
 * a previous run. While the game is not WAITING, Advance adds one kunai per frame into a free slot
 * until three exist, then runs the base timer. Each OnHit call shrinks the life gauge, and
 * reaching HitCountRequier hits completes the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThrowMinigame : BaseMinigame
{
    [Header("Kunai")]
    public List<Transform> Spawn;
    public ThrowMinigameKunai KunaiPrefab;
    public Camera minigameCamera;
    public int HitCountRequier;

    private Vector2 m_bossBaslifeSize;
    private int CurrentHitCount;

    List<ThrowMinigameKunai> m_kunais;
    
    override public void StartMinigame()
    {
        CurrentHitCount = 0;
        if (m_bossBaslifeSize == Vector2.zero)
        {
            m_bossBaslifeSize = LifeGauge.rectTransform.sizeDelta;
        }

        LifeGauge.rectTransform.sizeDelta = new Vector2(m_bossBaslifeSize.x, m_bossBaslifeSize.y);

        if (m_kunais != null)
        {
            foreach (var item in m_kunais)
            {
                if (item != null)
                    Destroy(item.gameObject);
            }
        }
        m_kunais = new List<ThrowMinigameKunai>();
        base.StartMinigame();
    }


    public override void Advance(float dt)
    {
        if (State == MinigameState.WAITING)
            return;

        // Slot ids 0 to 5, so Spawn must hold at least six transforms.
        List<int> idAvaliabled = new List<int>() {
            0,1,2,3,4,5
        };

        for (int i = m_kunais.Count - 1; i >= 0; i--)
        {
            // Each slot already used by a kunai is removed from the free list.
            idAvaliabled.Remove(m_kunais[i].SpawnID);
            if (m_kunais[i] == null)
                m_kunais.RemoveAt(i);

        }
        if (m_kunais.Count < 3)
        {
            // Picks a random free slot. The Min keeps a Random.value of 1 inside the list.
            int availableId = idAvaliabled[Mathf.Min((int)(Random.value * idAvaliabled.Count), idAvaliabled.Count - 1)];

            // Passing false places the kunai at its spawn transform's local origin instead of
            // keeping the prefab's world position.
            var kunai = Instantiate(KunaiPrefab, Spawn[availableId], false);
            kunai.gameObject.SetActive(true);
            kunai.SpawnID = availableId;
            kunai.Initialise(this, minigameCamera);
            m_kunais.Add(kunai);
        }
            

        base.Advance(dt);
    }

    public void OnHit()
    {
        CurrentHitCount = Mathf.Clamp(CurrentHitCount + 1, 0, HitCountRequier);
        // With HitCountRequier at 10, each hit removes a tenth of the gauge width.
        float x = 1 - CurrentHitCount / (float)HitCountRequier;
        LifeGauge.rectTransform.sizeDelta = new Vector2(x * m_bossBaslifeSize.x, m_bossBaslifeSize.y);

        StopHitAnimation();
        HitCoroutineAnimation();

        PlayHitFX();

        if (CurrentHitCount >= HitCountRequier)
        {
            OnCompleted();
        }
    }

}
