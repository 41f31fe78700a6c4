using UnityEngine;

/// <summary>
/// Moves the local position, or the world position when WorldPosition is set.
/// </summary>
public class TweenPosition : Tween<Vector3>
{
    public bool WorldPosition;

    public static TweenPosition AddTween(GameObject target, Vector3 from, Vector3 to, float duration, Keyframe[] curve = null)
    {
        TweenPosition tween = Add<TweenPosition>(target, from, to, duration, curve);
        tween.WorldPosition = false;
        return tween;
    }

    protected override void Apply(float factor)
    {
        Vector3 position = Vector3.LerpUnclamped(From, To, factor);
        if (WorldPosition)
            Target.transform.position = position;
        else
            Target.transform.localPosition = position;
    }
}
