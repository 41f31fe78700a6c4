/*
 * On enable, sets the trail's sorting layer and order, then fades its alpha from 1 to 0 over the
 * trail's time through a property block, keeping the material's own RGB. When the fade ends, the
 * object is destroyed or only deactivated, as destroyTrailOnEnd selects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrailNinjaGround : MonoBehaviour
{
    [SerializeField] private TrailRenderer trailRenderer;
    [SerializeField] private bool destroyTrailOnEnd;
    [SerializeField] private string sortingLayer;
    [SerializeField] private int sortingOrder;


    MaterialPropertyBlock materialPropertyBlock;

    private void OnEnable()
    {
        StartCoroutine(FadeTrailCoroutine());
    }

    IEnumerator FadeTrailCoroutine()
    {
        trailRenderer.sortingLayerName = sortingLayer;
        trailRenderer.sortingOrder = sortingOrder;

        materialPropertyBlock = new MaterialPropertyBlock();
        trailRenderer.GetPropertyBlock(materialPropertyBlock);
        Color color = trailRenderer.material.GetColor("_Color");
        materialPropertyBlock.SetColor("_Color", new Color(color.r, color.g, color.b,1));
        trailRenderer.SetPropertyBlock(materialPropertyBlock);
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // Alpha is t divided by the trail time, so with a time of 0.5 the alpha is 0.5 after 0.25
        // seconds.
        float t = trailRenderer.time;
        while (t > 0)
        {
            t -= Time.deltaTime;
            materialPropertyBlock.SetColor("_Color", new Color(color.r, color.g, color.b, t / trailRenderer.time));
            trailRenderer.SetPropertyBlock(materialPropertyBlock);
            yield return wait;
        }
        // The last loop step can leave alpha below 0, so it is set to exactly 0 here.
        materialPropertyBlock.SetColor("_Color", new Color(color.r, color.g, color.b, 0));
        trailRenderer.SetPropertyBlock(materialPropertyBlock);

        if (destroyTrailOnEnd)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
