using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the color of the UI graphic (Image, Text) on the target.
/// </summary>
public class TweenColor : Tween<Color>
{
    public static TweenColor AddTween(GameObject target, Color from, Color to, float duration, Keyframe[] curve = null)
    {
        return Add<TweenColor>(target, from, to, duration, curve);
    }

    protected override void Apply(float factor)
    {
        Target.GetComponent<Graphic>().color = Color.LerpUnclamped(From, To, factor);
    }
}
