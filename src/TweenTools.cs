/*
 * Supplies keyframe curves for tweens. The growth bounce dips to 0.8 at a third, overshoots to 1.2
 * at two thirds and settles at 1. The stamp rises from 0 to 1.2 at 0.75 and lands at 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class TweenTools : MonoBehaviour
{
    public static Keyframe[] GetGrowthBounceFrames()
    {
        List<Keyframe> keys = new List<Keyframe>();
        keys.Add(new Keyframe(0, 1));
        keys.Add(new Keyframe(0.33f, 0.8f));
        keys.Add(new Keyframe(0.66f, 1.2f));
        keys.Add(new Keyframe(1f, 1f));
        return keys.ToArray();
    }

    public static Keyframe[] GetStampKeys()
    {
        List<Keyframe> keys = new List<Keyframe>();
        keys.Add(new Keyframe(0, 0));
        keys.Add(new Keyframe(0.75f, 1.2f));
        keys.Add(new Keyframe(1f, 1f));
        return keys.ToArray();
    }
}
