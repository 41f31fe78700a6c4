using UnityEngine;

/// <summary>
/// Tweens the local rotation, given as Euler angles.
/// </summary>
public class TweenRotation : Tween<Vector3>
{
    public static TweenRotation AddTween(GameObject target, Vector3 from, Vector3 to, float duration, Keyframe[] curve = null)
    {
        return Add<TweenRotation>(target, from, to, duration, curve);
    }

    protected override void Apply(float factor)
    {
        Target.transform.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(From, To, factor));
    }
}
