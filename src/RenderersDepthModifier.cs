/*
 * Sets every listed renderer to the parent order plus Offset, leaving this object's own renderer
 * untouched.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderersDepthModifier : RendererDepthModifier
{
    public Renderer[] renderers;

    public override void Apply()
    {
        for(int i = 0; i < renderers.Length; i++)
            renderers[i].sortingOrder = ParentRenderer.sortingOrder + Offset;
    }
}
