/*
 * Toggles a tip bubble. Each click plays a sound, flips m_open, and scales and fades Root in or
 * out over 0.15 s. Root starts at zero scale, matching m_open being false.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipsBubble : MonoBehaviour
{
    public GameObject Root;

    private bool m_open;

    private void Awake()
    {
        m_open = false;
        Root.transform.localScale = Vector3.zero;
    }

    public void OnCLic()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic", default(Vector3));
        m_open = !m_open;

        if (m_open)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    private void Open()
    {
        List<Keyframe> keys = new List<Keyframe>();
        keys.Add(new Keyframe(0f, 0f));
        // Opening overshoots to 1.2 at 80% before settling at 1.
        keys.Add(new Keyframe(0.8f, 1.2f));
        keys.Add(new Keyframe(1f, 1f));
        TweenScale.AddTween(Root, Vector3.zero, Vector3.one, 0.15f, keys.ToArray());
        TweenAlpha.AddTween(Root, 0f, 1f, 0.15f);
    }

    private void Close()
    {
        List<Keyframe> keys = new List<Keyframe>();
        keys.Add(new Keyframe(0f, 0f));
        // The closing curve first dips to -0.2 at 20% before reaching 1.
        keys.Add(new Keyframe(0.2f, -0.2f));
        keys.Add(new Keyframe(1f, 1f));
        TweenScale.AddTween(Root, Vector3.one, Vector3.zero, 0.15f, keys.ToArray());
        TweenAlpha.AddTween(Root, 1f, 0f, 0.15f);
    }
}
