// Stand-in for Unity's Rigidbody2D: a body integrated once per fixed step by Physics2D.Simulate.
using System;

namespace UnityEngine {
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] Vector2 m_CenterOfMass;
        [NonSerialized] Vector2 m_Velocity;
        [NonSerialized] float m_AngularVelocity;
        [NonSerialized] Vector2 m_Force;
        [NonSerialized] float m_Torque;

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public float mass { get { return m_Mass; } }
        public float drag { set { m_Drag = value; } }
        public float gravityScale { set { m_GravityScale = value; } }
        public bool isKinematic { set { m_IsKinematic = value; } }
        public Vector2 worldCenterOfMass { get { return transform.TransformPoint(m_CenterOfMass); } }
        public Vector2 position {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
        public float rotation {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.rotation = Quaternion.Euler(e.x, e.y, value); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
            if (mode == ForceMode2D.Impulse) m_Velocity += force / m_Mass; else m_Force += force;
        }
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) {
            Vector2 r = position - worldCenterOfMass;
            float torque = r.x * force.y - r.y * force.x;
            AddForce(force, mode);
            AddTorque(torque, mode);
        }
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) {
            if (mode == ForceMode2D.Impulse) m_AngularVelocity += torque / Inertia * Mathf.Rad2Deg; else m_Torque += torque;
        }

        float Inertia {
            get {
                Vector2 size = Vector2.one;
                var cs = GetComponentsInChildren<Collider2D>();
                if (cs.Length > 0) {
                    Bounds b = cs[0].bounds;
                    foreach (var c in cs) b.Encapsulate(c.bounds);
                    size = b.size;
                }
                return Math.Max(m_Mass * (size.x * size.x + size.y * size.y) / 12f, 0.0001f);
            }
        }

        internal void Step(float dt) {
            if (!m_IsKinematic) {
                m_Velocity += (Physics2D.gravity * m_GravityScale + m_Force / m_Mass) * dt;
                m_Velocity *= 1f / (1f + dt * m_Drag);
                m_AngularVelocity += m_Torque / Inertia * Mathf.Rad2Deg * dt;
                m_AngularVelocity *= 1f / (1f + dt * m_AngularDrag);
            }
            m_Force = Vector2.zero;
            m_Torque = 0;
            if (m_Velocity.x != 0 || m_Velocity.y != 0) position += m_Velocity * dt;
            if (m_AngularVelocity != 0) rotation += m_AngularVelocity * dt;
        }
    }
}
