// Stand-in for the Unity engine's Physics2D queries and trigger messages, RaycastHit2D and Ray2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Ray casts and point tests build a world-space box or circle shape for each live collider on
    /// every call and test the shape directly. StepImpl finds the overlapping trigger pairs,
    /// compares them with the pairs kept from the last step, and sends enter, stay and exit
    /// messages from that difference. Contacts are found by overlap alone, with no forces or
    /// solving.
    /// </summary>
    public struct Ray2D
    {
        Vector2 m_direction;

        public Vector2 origin;
        public Vector2 direction { get => m_direction; set => m_direction = value.normalized; }

        public Ray2D(Vector2 origin, Vector2 direction)
        {
            this.origin = origin;
            m_direction = direction.normalized;
        }

        public Vector2 GetPoint(float distance) => origin + m_direction * distance;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance, fraction;

        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        /// <summary>Every hit along the ray, nearest first; a collider holding the origin is hit at distance 0.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            Vector2 d = direction.normalized;
            float len = Math.Min(distance, 1e7f);
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Query(layerMask, minDepth, maxDepth))
            {
                float t = Cast(c.GetShape(), origin, d, len);
                if (t >= 0)
                {
                    hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, distance = t, fraction = len > 0 ? t / len : 0 });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>The collider holding the point; of several, the one with the lowest z.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            Collider2D best = null;
            foreach (Collider2D c in Query(layerMask, minDepth, maxDepth))
            {
                if (Contains(c.GetShape(), point) && (best == null || c.transform.position.z < best.transform.position.z))
                {
                    best = c;
                }
            }
            return best;
        }

        /// <summary>Colliders that take part in the simulation: enabled, on an active scene object, and with a simulated body if any.</summary>
        static List<Collider2D> Live()
        {
            List<Collider2D> l = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                Rigidbody2D rb = c.attachedRigidbody;
                if (c.isActiveAndEnabled && (rb == null || rb.simulated))
                {
                    l.Add(c);
                }
            }
            return l;
        }

        static IEnumerable<Collider2D> Query(int layerMask, float minDepth, float maxDepth)
        {
            foreach (Collider2D c in Live())
            {
                float z = c.transform.position.z;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && z >= minDepth && z <= maxDepth)
                {
                    yield return c;
                }
            }
        }

        // Trigger contacts of the last step, in the order they began.
        static List<(Collider2D a, Collider2D b)> s_contacts = new List<(Collider2D, Collider2D)>();

        /// <summary>
        /// One physics step: pairs of colliders that overlap, where one at least is a trigger and one at
        /// least has a Rigidbody2D, get OnTriggerEnter2D, then OnTriggerStay2D each step, and
        /// OnTriggerExit2D once they part or one of them is disabled or deactivated.
        /// </summary>
        static partial void StepImpl()
        {
            List<Collider2D> live = Live();
            List<(Collider2D a, Collider2D b)> now = new List<(Collider2D, Collider2D)>();
            Shape[] shapes = new Shape[live.Count];
            Rigidbody2D[] bodies = new Rigidbody2D[live.Count];
            for (int i = 0; i < live.Count; i++)
            {
                shapes[i] = live[i].GetShape();
                bodies[i] = live[i].attachedRigidbody;
            }
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if ((a.isTrigger || b.isTrigger) && (bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && Overlap(shapes[i], shapes[j]))
                    {
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) p in s_contacts)
            {
                if (!now.Contains(p))
                {
                    Send(p.a, p.b, "OnTriggerExit2D");
                    Send(p.b, p.a, "OnTriggerExit2D");
                }
            }
            List<(Collider2D a, Collider2D b)> old = s_contacts;
            s_contacts = new List<(Collider2D, Collider2D)>();
            foreach ((Collider2D a, Collider2D b) p in now)
            {
                if (p.a.isActiveAndEnabled && p.b.isActiveAndEnabled)
                {
                    s_contacts.Add(p);
                    string message = old.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Send(p.a, p.b, message);
                    Send(p.b, p.a, message);
                }
            }
        }

        /// <summary>Sends the message to the collider's object and to its body's object, disabled scripts included.</summary>
        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self == null)
            {
                return;
            }
            GameObject go = self.gameObject;
            Rigidbody2D rb = self.attachedRigidbody;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go && rb.gameObject != null)
            {
                rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>A world-space shape: a convex polygon (box corners) or, with no polygon, a circle.</summary>
        internal struct Shape
        {
            public Vector2[] poly;
            public Vector2 center;
            public float radius;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
        static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

        internal static bool Contains(Shape s, Vector2 q)
        {
            if (s.poly == null)
            {
                return (q - s.center).sqrMagnitude <= s.radius * s.radius;
            }
            int pos = 0, neg = 0;
            for (int i = 0; i < s.poly.Length; i++)
            {
                float c = Cross(s.poly[(i + 1) % s.poly.Length] - s.poly[i], q - s.poly[i]);
                if (c > 0) pos++;
                if (c < 0) neg++;
            }
            return (pos == 0 || neg == 0) && pos + neg > 0;
        }

        static float SegmentDistance(Vector2 q, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float t = e.sqrMagnitude > 0 ? Mathf.Clamp01(Dot(q - a, e) / e.sqrMagnitude) : 0;
            return (q - (a + e * t)).magnitude;
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.poly == null && b.poly == null)
            {
                return (a.center - b.center).magnitude <= a.radius + b.radius;
            }
            if (a.poly == null)
            {
                return Overlap(b, a);
            }
            if (b.poly == null)
            {
                if (Contains(a, b.center))
                {
                    return true;
                }
                for (int i = 0; i < a.poly.Length; i++)
                {
                    if (SegmentDistance(b.center, a.poly[i], a.poly[(i + 1) % a.poly.Length]) <= b.radius)
                    {
                        return true;
                    }
                }
                return false;
            }
            return !Separated(a.poly, b.poly) && !Separated(b.poly, a.poly);
        }

        // True when one edge normal of p separates the two polygons.
        static bool Separated(Vector2[] p, Vector2[] q)
        {
            for (int i = 0; i < p.Length; i++)
            {
                Vector2 e = p[(i + 1) % p.Length] - p[i], n = new Vector2(-e.y, e.x);
                float minP = float.MaxValue, maxP = float.MinValue, minQ = float.MaxValue, maxQ = float.MinValue;
                foreach (Vector2 v in p) { float d = Dot(v, n); minP = Math.Min(minP, d); maxP = Math.Max(maxP, d); }
                foreach (Vector2 v in q) { float d = Dot(v, n); minQ = Math.Min(minQ, d); maxQ = Math.Max(maxQ, d); }
                if (maxP < minQ || maxQ < minP)
                {
                    return true;
                }
            }
            return false;
        }

        // Distance along the unit direction d at which the ray from o first meets the shape, within len; -1 if never.
        static float Cast(Shape s, Vector2 o, Vector2 d, float len)
        {
            if (Contains(s, o))
            {
                return 0;
            }
            float best = -1;
            if (s.poly == null)
            {
                Vector2 m = o - s.center;
                float b = Dot(m, d), disc = b * b - (m.sqrMagnitude - s.radius * s.radius);
                if (disc >= 0)
                {
                    float t = -b - (float)Math.Sqrt(disc);
                    if (t >= 0 && t <= len) best = t;
                }
                return best;
            }
            for (int i = 0; i < s.poly.Length; i++)
            {
                Vector2 a = s.poly[i], e = s.poly[(i + 1) % s.poly.Length] - a;
                float den = Cross(d, e);
                if (Math.Abs(den) < 1e-9f)
                {
                    continue;
                }
                float t = Cross(a - o, e) / den, u = Cross(a - o, d) / den;
                if (t >= 0 && t <= len && u >= 0 && u <= 1 && (best < 0 || t < best)) best = t;
            }
            return best;
        }
    }
}
