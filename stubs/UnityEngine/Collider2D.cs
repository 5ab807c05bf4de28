// Stand-in for Unity's 2D colliders: world bounds and point tests from the transform, no contacts solver.
using System;

namespace UnityEngine {
    public class Collider2D : Behaviour {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // World AABB; 2D physics ignores z, so the box is flat at the transform's z.
        public Bounds bounds {
            get {
                Vector2 min, max;
                if (!GetWorldRect(out min, out max)) min = max = transform.position;
                var b = new Bounds();
                b.SetMinMax(new Vector3(min.x, min.y, transform.position.z), new Vector3(max.x, max.y, transform.position.z));
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point) { return ContainsPoint(point); }

        internal virtual bool GetWorldRect(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }
        internal virtual bool ContainsPoint(Vector2 p) { return false; }

        internal static void BoundingRect(Vector3[] pts, out Vector2 min, out Vector2 max) {
            min = max = pts[0];
            foreach (var p in pts) { min = Vector2.Min(min, p); max = Vector2.Max(max, p); }
        }
    }

    public class BoxCollider2D : Collider2D {
        [SerializeField] Vector2 m_Size = Vector2.one;
        /// <summary>
        /// Write-only here, while Unity's BoxCollider2D.size can also be read.
        /// </summary>
        public Vector2 size { set { m_Size = value; } }

        internal override bool GetWorldRect(out Vector2 min, out Vector2 max) {
            Vector2 h = m_Size * 0.5f, o = offset;
            var t = transform;
            BoundingRect(new[] {
                t.TransformPoint(o + new Vector2(-h.x, -h.y)), t.TransformPoint(o + new Vector2(h.x, -h.y)),
                t.TransformPoint(o + new Vector2(-h.x, h.y)), t.TransformPoint(o + new Vector2(h.x, h.y)) }, out min, out max);
            return true;
        }
        internal override bool ContainsPoint(Vector2 p) {
            var t = transform;
            Vector3 local = t.InverseTransformPoint(new Vector3(p.x, p.y, t.position.z)) - (Vector3)offset;
            return Math.Abs(local.x) <= m_Size.x * 0.5f && Math.Abs(local.y) <= m_Size.y * 0.5f;
        }
    }

    public class CircleCollider2D : Collider2D {
        [SerializeField] float m_Radius = 0.5f;
        /// <summary>
        /// Write-only here, while Unity's CircleCollider2D.radius can also be read.
        /// </summary>
        public float radius { set { m_Radius = value; } }

        float WorldRadius { get { Vector3 s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool GetWorldRect(out Vector2 min, out Vector2 max) {
            Vector2 c = transform.TransformPoint(offset);
            float r = WorldRadius;
            min = c - new Vector2(r, r); max = c + new Vector2(r, r);
            return true;
        }
        internal override bool ContainsPoint(Vector2 p) {
            float r = WorldRadius;
            return (p - (Vector2)transform.TransformPoint(offset)).sqrMagnitude <= r * r;
        }
    }

    public class EdgeCollider2D : Collider2D {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override bool GetWorldRect(out Vector2 min, out Vector2 max) {
            min = max = Vector2.zero;
            if (m_Points.Length == 0) return false;
            var pts = new Vector3[m_Points.Length];
            for (int i = 0; i < pts.Length; i++) pts[i] = transform.TransformPoint(m_Points[i] + offset);
            BoundingRect(pts, out min, out max);
            return true;
        }
    }
}
