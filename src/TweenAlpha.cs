using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the alpha of what the target holds: a CanvasGroup, a UI graphic (Image, Text) or a
/// sprite renderer.
/// </summary>
public class TweenAlpha : Tween<float>
{
    public static TweenAlpha AddTween(GameObject target, float from, float to, float duration, Keyframe[] curve = null)
    {
        return Add<TweenAlpha>(target, from, to, duration, curve);
    }

    protected override void Apply(float factor)
    {
        float alpha = Mathf.LerpUnclamped(From, To, factor);
        CanvasGroup group = Target.GetComponent<CanvasGroup>();
        if (group != null)
            group.alpha = alpha;
        Graphic graphic = Target.GetComponent<Graphic>();
        if (graphic != null)
            graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
        SpriteRenderer sprite = Target.GetComponent<SpriteRenderer>();
        if (sprite != null)
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
    }
}
