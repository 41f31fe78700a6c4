// Stand-in for the Unity engine's AnimationCurve, Keyframe and Gradient (evaluated for real).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_keys;
        public AnimationCurve(params Keyframe[] keys) { m_keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone(); Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time)); }

        public float Evaluate(float time)
        {
            int n = m_keys.Length;
            if (n == 0) return 0;
            if (time <= m_keys[0].time) return m_keys[0].value;
            if (time >= m_keys[n - 1].time) return m_keys[n - 1].value;
            int i = 1;
            while (m_keys[i].time < time) i++;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time;
            if (dt <= 0) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }

    [Serializable]
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
    [Serializable]
    public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }
    public enum GradientMode { Blend, Fixed }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public GradientMode mode = GradientMode.Blend;
        /// <summary>
        /// The arrays are kept as given, so changing an element of an array passed here, or read
        /// from colorKeys or alphaKeys, changes what Evaluate returns; Unity keeps its own copy of
        /// the keys, so such edits there have no effect until the keys are set again.
        /// </summary>
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            Func<int, Color> col = i => colorKeys[i].color;
            return new Color(Sample(colorKeys.Length, i => colorKeys[i].time, i => col(i).r, time, 1), Sample(colorKeys.Length, i => colorKeys[i].time, i => col(i).g, time, 1),
                Sample(colorKeys.Length, i => colorKeys[i].time, i => col(i).b, time, 1), Sample(alphaKeys.Length, i => alphaKeys[i].time, i => alphaKeys[i].alpha, time, 1));
        }

        float Sample(int n, Func<int, float> timeOf, Func<int, float> valueOf, float time, float none)
        {
            if (n == 0) return none;
            int[] order = new int[n];
            for (int i = 0; i < n; i++) order[i] = i;
            Array.Sort(order, (x, y) => timeOf(x).CompareTo(timeOf(y)));
            if (time <= timeOf(order[0])) return valueOf(order[0]);
            for (int i = 1; i < n; i++)
            {
                float ta = timeOf(order[i - 1]), tb = timeOf(order[i]);
                if (time > tb) continue;
                if (mode == GradientMode.Fixed) return valueOf(order[i]);
                return tb <= ta ? valueOf(order[i]) : Mathf.LerpUnclamped(valueOf(order[i - 1]), valueOf(order[i]), (time - ta) / (tb - ta));
            }
            return valueOf(order[n - 1]);
        }
    }
}
