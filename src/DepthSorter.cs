using UnityEngine;

/// <summary>
/// Draws lower objects in front of higher ones: after each frame's moves, the renderers under this
/// object get their own sortingOrder less the object's height in whole world units.
/// </summary>
public class DepthSorter : MonoBehaviour
{
    Renderer[] m_renderers;
    int[] m_orders;

    void Awake()
    {
        m_renderers = GetComponentsInChildren<Renderer>();
        m_orders = new int[m_renderers.Length];
        for (int i = 0; i < m_renderers.Length; i++)
            m_orders[i] = m_renderers[i].sortingOrder;
    }

    void LateUpdate()
    {
        int depth = (int)transform.position.y;
        for (int i = 0; i < m_renderers.Length; i++)
            m_renderers[i].sortingOrder = m_orders[i] - depth;
    }
}
