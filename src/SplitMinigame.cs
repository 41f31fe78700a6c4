/*
 * Runs a splitting minigame built on a tracked list of bouncing heads. One clone of the template
 * Head is spawned at Awake and again on every reset. Heads that split register their children
 * here, and Advance drops heads once Unity has destroyed them. An empty list completes the game.
 * Unlike the base class, the chrono here drains from full as time runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplitMinigame : BaseMinigame
{
    [Header("Minigame")]
    public Camera MinigameCamera;

    [Header("Split")]
    public SplitMinigameHead Head;

    List<SplitMinigameHead> m_heads;

    override protected void Awake()
    {
        base.Awake();
        RespawnBase();
    }

    /// <summary>
    /// Destroys any tracked heads, then clones the template under the template's own parent so that
    /// exactly one active head is in play.
    /// </summary>
    private void RespawnBase()
    {
        if (m_heads != null)
        {
            for (int i = m_heads.Count - 1; i >= 0; i--)
            {
                Destroy(m_heads[i].gameObject);
                m_heads.RemoveAt(i);
            }
        }
        m_heads = new List<SplitMinigameHead>();
        var newHead = Instantiate(Head.gameObject, Head.transform.parent);
        var script = newHead.GetComponent<SplitMinigameHead>();
        newHead.SetActive(true);
        Register(script);


    }
    override public void ResetMinigame()
    {
        base.ResetMinigame();
        RespawnBase();

    }
    
    /// <summary>
    /// Gives the head its owner and camera, which it needs for its click checks and its screen
    /// bounds.
    /// </summary>
    public void Register(SplitMinigameHead head)
    {
        head.SetOwner(this, MinigameCamera);
        m_heads.Add(head);
    }

    public override void Advance(float dt)
    {
        if (State == MinigameState.WAITING)
            return;

        m_timer -= Time.deltaTime;

        for (int i = m_heads.Count - 1; i >= 0; i--)
        {
            SplitMinigameHead head = m_heads[i];
            // A destroyed Unity object compares equal to null, so destroyed heads are dropped
            // here.
            if (head == null)
                m_heads.RemoveAt(i);
        }

        if (m_heads.Count == 0)
        {
            OnCompleted();
        }
        if (m_timer < 0)
            OnEnding();

        // Runs from 1 down to 0, the opposite of the base chrono.
        ChronoImage.fillAmount = m_timer / MinigameDuration;
    }
}
