/*
 * Moves the fixed end of the bath hose and pulls the nozzle along. Every frame the anchor eases
 * toward TargetPosition. While the nozzle is held, HoseNozzle calls Track so the anchor follows
 * the nozzle sideways within the camera view; otherwise it calls ApplyForces, a spring that pulls
 * only once the nozzle is farther than RestingLength, followed by damping.
 */
using System;
using SagoUtils;
using SagoTouch;
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Bath
{
    public class HoseAnchor : MonoBehaviour
    {
        [Range(0, 0.1f)]
        [SerializeField] public float Damping;
        [Range(0, 0.01f)]
        [SerializeField] public float Strength;
        [Range(0, 1f)]
        [SerializeField] public float RestingLength;

        /// <summary>
        /// Where the anchor should go
        /// </summary>
        public Vector2 TargetPosition { get; set; }

        /// <summary>
        /// Where the anchor is
        /// </summary>
        public Vector2 Position {
            get {
                return Transform.position;
            }
            set {
                // Keeps the current z so setting a 2D position does not move the anchor in depth.
                Transform.position = (Vector3) value + Transform.position.z * Vector3.forward;
            }
        }

        /// <summary>
        /// The main camera view extends
        /// </summary>
        private Rect m_CameraRect;
        private Rect CameraRect {
            get {
                // Computed from Camera.main on first read, while the rect is still empty, then
                // cached, so later camera moves are not picked up.
                if (m_CameraRect.size.sqrMagnitude == 0) {
                    Camera camera = Camera.main;
                    Vector3 min = camera.ViewportToWorldPoint(Vector2.zero);
                    Vector3 max = camera.ViewportToWorldPoint(Vector2.one);
                    m_CameraRect.min = min;
                    m_CameraRect.max = max;
                }
                return m_CameraRect;
            }
        }

        private Transform m_Transform;
        public Transform Transform {
            get {
                if (!m_Transform) {
                    m_Transform = GetComponent<Transform>();
                }
                return m_Transform;
            }
        }
        
        void Start()
        {
            TargetPosition = Position;
        }

        void Update()
        {
            float response = 0.2f;
            // Covers 20 percent of the remaining gap per frame: 1 unit away becomes 0.8, then
            // 0.64.
            Position += response * (TargetPosition - Position);
        }

        public void Track(HoseNozzle nozzle)
        {
            float x = Mathf.Clamp(nozzle.Position.x, CameraRect.min.x, CameraRect.max.x);
            // Height stays fixed; only x follows the nozzle.
            float y = Position.y;
            TargetPosition = new Vector2(x, y);
        }

        /// <summary>
        /// Apply to the nozzle
        /// </summary>
        public void ApplyForces(HoseNozzle nozzle)
        {
            Vector2 offset = Position - nozzle.Position;
            // E.g. distance 0.5 with RestingLength 0.3 gives stress 0.2 and adds Strength times
            // 0.2 toward the anchor; within RestingLength nothing is added.
            float stress = Mathf.Max(0, offset.magnitude - RestingLength);
            nozzle.Velocity += Strength * stress * offset.normalized;

            // Damping applies on every call, even when stress is zero.
            nozzle.Velocity *= Mathf.Clamp01(1f - Damping);
        }
    }
}
