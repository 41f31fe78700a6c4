/*
 * Keeps a renderer's sortingOrder a fixed Offset above ParentRenderer whenever Apply is called, in
 * edit mode too; Apply fetches the renderer itself if Awake has not run.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RendererDepthModifier : MonoBehaviour
{
    public Renderer ParentRenderer;
    public int Offset = 0;

    Renderer m_renderer;

    public void Awake()
    {
        m_renderer = GetComponent<Renderer>();
    }

    public virtual void Apply()
    {
        if(m_renderer == null)
            m_renderer = GetComponent<Renderer>();
        m_renderer.sortingOrder = ParentRenderer.sortingOrder + Offset;
    }
}
