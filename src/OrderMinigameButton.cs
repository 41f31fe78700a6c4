/*
 * Acts as one numbered button of the order minigame. OrderMinigame assigns its label and id
 * through Initialise, which also scales it in. While the minigame is running, a click plays a bump
 * tween and reports the button back to its owner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrderMinigameButton : MonoBehaviour
{
    public int index;
    public Text Label;

    private TweenScale m_bump;
    private List<Keyframe> m_frames;
    private OrderMinigame m_minigame;

    public void Awake()
    {
        // Bump curve: 0, up to 0.2, back to 0, then to 1 at the end.
        m_frames = new List<Keyframe>();
        m_frames.Add(new Keyframe(0f, 0f));
        m_frames.Add(new Keyframe(0.1f, 0.2f));
        m_frames.Add(new Keyframe(0.5f, 0f));
        m_frames.Add(new Keyframe(1f, 1f));
    }
    /// <summary>
    /// Called on every reshuffle; it also destroys the previous bump tween.
    /// </summary>
    public void Initialise(OrderMinigame minigame, int id)
    {
        m_minigame = minigame;
        index = id;
        StopCoroutine("OnClic");
        Label.text = id.ToString();
        TweenScale.AddTween(this.gameObject, Vector3.zero, Vector3.one, 0.2f);
        Destroy(m_bump);
    }

    /// <summary>
    /// Clicks are ignored unless the owning minigame is RUNNING.
    /// </summary>
    public void OnClic()
    {
        if (m_minigame.State == MinigameState.RUNNING)
        {
            m_bump = TweenScale.AddTween(this.gameObject, Vector3.one, Vector3.zero, 0.2f, m_frames.ToArray());
            m_minigame.OnButtonCliced(this);
        }
    }
}
