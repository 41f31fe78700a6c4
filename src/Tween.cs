using UnityEngine;

/// <summary>
/// Base of the tweens: while enabled, moves its value on Target from From to To over Duration, the
/// curve's value at the elapsed fraction (the fraction itself without a curve) being the lerp
/// factor, then disables itself; enabling it again replays it.
/// </summary>
public abstract class Tween<T> : MonoBehaviour
{
    public GameObject Target;
    public T From;
    public T To;
    public float Duration;
    public AnimationCurve Curve;

    float m_time;

    /// <summary>
    /// Sets up and restarts the target's tween of this type, adding one if it has none.
    /// </summary>
    protected static TTween Add<TTween>(GameObject target, T from, T to, float duration, Keyframe[] curve) where TTween : Tween<T>
    {
        TTween tween = target.GetComponent<TTween>();
        if (tween == null)
            tween = target.AddComponent<TTween>();
        tween.Target = target;
        tween.From = from;
        tween.To = to;
        tween.Duration = duration;
        tween.Curve = curve == null ? null : new AnimationCurve(curve);
        tween.m_time = 0;
        tween.enabled = true;
        return tween;
    }

    protected void OnEnable()
    {
        m_time = 0;
    }

    protected void Update()
    {
        m_time += Time.deltaTime;
        float t = Duration > 0 ? Mathf.Clamp01(m_time / Duration) : 1;
        Apply(Curve == null ? t : Curve.Evaluate(t));
        if (t >= 1)
            enabled = false;
    }

    protected abstract void Apply(float factor);
}
