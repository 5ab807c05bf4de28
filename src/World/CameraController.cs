/*
 * Moves the rig only along x, because HeroPosition keeps the camera's own y and z. LateUpdate
 * eases toward the hero each frame, and SnapToHero jumps there at once. Wrap shifts the rig by
 * whole Game sizes, so the view looks the same after the world loops.
 */
using System;
using UnityEngine;

namespace JaltaRen.World {
    // The world camera rig: follows the hero's displayed x and jumps by whole world sizes on a hard wrap.
    public class CameraController : MonoBehaviour {
        /// <summary>
        /// With 0.1, a 10 m gap shrinks to 9 m after one frame and 8.1 m after two, so the speed
        /// depends on the frame rate.
        /// </summary>
        [Tooltip("Fraction of the gap to the hero closed each frame")]
        [SerializeField]
        protected float m_Follow = 0.1f;

        [NonSerialized]
        protected Transform m_Transform;

        public Transform Transform {
            get {
                if (!m_Transform) m_Transform = GetComponent<Transform>();
                return m_Transform;
            }
        }

        protected Vector3 HeroPosition {
            // Reads Hero without a check, so callers test Hero first.
            get { return new Vector3(WorldBaby.Hero.transform.position.x, Transform.position.y, Transform.position.z); }
        }

        public void SnapToHero() {
            if (WorldBaby.Hero) Transform.position = HeroPosition;
        }

        public Vector3 CalculateWrappedPosition(int dx, int dy) {
            // For example, dx = -1 moves the camera 40 m left, and each step of dy moves it 10 m.
            return Transform.position + new Vector3(dx * Game.WidthInMeters, dy * Game.HeightInMeters, 0f);
        }

        public void Wrap(int dx, int dy) {
            Transform.position = CalculateWrappedPosition(dx, dy);
        }

        /// <summary>
        /// LateUpdate runs after every Update, so the camera follows the hero's position for this
        /// frame.
        /// </summary>
        protected virtual void LateUpdate() {
            if (WorldBaby.Hero) Transform.position = Vector3.Lerp(Transform.position, HeroPosition, m_Follow);
        }
    }
}
