/*
 * Sets the target's local scale from the lerp factor that the base tween computes.
 */
using UnityEngine;

/// <summary>
/// Tweens the local scale.
/// </summary>
public class TweenScale : Tween<Vector3>
{
    public static TweenScale AddTween(GameObject target, Vector3 from, Vector3 to, float duration, Keyframe[] curve = null)
    {
        return Add<TweenScale>(target, from, to, duration, curve);
    }

    protected override void Apply(float factor)
    {
        // The lerp is unclamped, so a curve above 1 overshoots: From (1,1,1), To (2,2,2) and
        // factor 1.2 give (2.2,2.2,2.2).
        Target.transform.localScale = Vector3.LerpUnclamped(From, To, factor);
    }
}
