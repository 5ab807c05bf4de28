/*
 * Swings a hanger like a pendulum and keeps the bodysuits hung on it pinned to an anchor point.
 * Each frame, Update adds a restoring force toward world down and a force from the device's gyro
 * acceleration. It then damps the velocity and adds it to the z rotation. Bodysuit calls Align
 * every frame while it hangs, and calls Rock when it is revealed or grabbed.
 */
namespace JaltaRen.Dress
{
    using UnityEngine;
    public class BodysuitHanger : MonoBehaviour
    {
        [SerializeField, Header("Align")] public Transform Anchor;

        [SerializeField, Range(0.0f, 1.0f), Header("Motion")] public float Gravity;
        [SerializeField, Range(0.0f, 1.0f)] public float SwingDamping;
        [SerializeField, Range(0.0f, 2.0f)] public float RockForce;

        private Transform m_Anchor;
        private Transform m_Transform;
    
        public float SwingAngle
        {
            get
            {
                return Transform.localEulerAngles.z;
            }
            set
            {
                // Replaces the whole local rotation with a z-only rotation, so any x or y tilt on
                // the hanger is cleared.
                Transform.localEulerAngles = value * Vector3.forward;
            }
        }

        public float SwingVelocity { get; set; }

        public Transform Transform
        {
            get
            {
                if (!m_Transform)
                {
                    m_Transform = GetComponent<Transform>();
                }
                return m_Transform;
            }
        }

        /// <summary>
        /// Acts only on a bodysuit that is a direct child of this hanger. It moves the bodysuit in
        /// local x and y until its TopPoint sits on the anchor; z is left unchanged.
        /// </summary>
        public void Align(Bodysuit bodysuit)
        {
            if (bodysuit.Transform.parent == Transform)
            {
                Vector2 bodysuitTopPoint = Transform.InverseTransformPoint(bodysuit.TopPoint);
                Vector2 delta = LocalAnchorPoint - bodysuitTopPoint;
                bodysuit.Transform.localPosition += (Vector3)delta;
            }
        }

        public void Rock()
        {
            // Pushes harder in the direction the hanger is already swinging. For example, velocity
            // -0.5 with RockForce 1 becomes -1.5. Mathf.Sign(0) is 1, so a hanger at rest is
            // pushed toward positive angles.
            SwingVelocity += Mathf.Sign(SwingVelocity) * RockForce;
        }

        private Vector3 Down
        {
            get
            {
                return Transform.TransformDirection(Vector3.down);
            }
        }

        private Vector2 LocalAnchorPoint
        {
            get
            {
                return Anchor.localPosition;
            }
        }

        private float ShakeForce
        {
            get
            {
                // Only the part of the gyro's user acceleration across the hanger's down axis
                // turns it. The xy acceleration is clamped to length 1 first, so the force is at
                // most 0.3.
                return 0.3f * Vector3.Cross(Down, Vector3.ClampMagnitude((Vector2)Input.gyro.userAcceleration, 1)).z;
            }
        }

        private float SwingForce
        {
            get
            {
                // With the hanger turned by angle θ, its down is (sin θ, -cos θ), and the cross
                // product's z is -sin θ. The force therefore always pulls back toward hanging
                // straight, and is strongest at 90 degrees.
                return Gravity * Vector3.Cross(Down, Vector3.down).z;
            }
        }

        private void Update()
        {
            SwingVelocity += ShakeForce + SwingForce;
            // A SwingDamping of 0.1 keeps 90% of the velocity each frame; at 1 the swing stops at
            // once.
            SwingVelocity *= Mathf.Clamp01(1f - SwingDamping);
            SwingAngle += SwingVelocity;
        }
    }
}
