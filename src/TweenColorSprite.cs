using UnityEngine;

/// <summary>
/// Tweens the color of the sprite renderer on the target.
/// </summary>
public class TweenColorSprite : Tween<Color>
{
    public static TweenColorSprite AddTween(GameObject target, Color from, Color to, float duration, Keyframe[] curve = null)
    {
        return Add<TweenColorSprite>(target, from, to, duration, curve);
    }

    protected override void Apply(float factor)
    {
        Target.GetComponent<SpriteRenderer>().color = Color.LerpUnclamped(From, To, factor);
    }
}
