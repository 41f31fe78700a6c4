// Stand-in for the Unity engine's 2D colliders and Rigidbody2D (shapes in world space; no forces).
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        /// <summary>The Rigidbody2D on this object or its nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public bool OverlapPoint(Vector2 point) => Physics2D.Contains(GetShape(), point);

        /// <summary>The collider's shape in world space, from its transform's position, rotation and scale.</summary>
        internal abstract Physics2D.Shape GetShape();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Physics2D.Shape GetShape()
        {
            Vector2 h = size * 0.5f;
            Vector2[] p = { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            for (int i = 0; i < 4; i++)
            {
                p[i] = transform.TransformPoint(p[i] + offset);
            }
            return new Physics2D.Shape { poly = p, center = transform.TransformPoint(offset) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Physics2D.Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            return new Physics2D.Shape { center = transform.TransformPoint(offset), radius = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) };
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>A body that is not simulated takes its colliders out of every query and contact.</summary>
        public bool simulated = true;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }
}
