using UnityEngine;

namespace JaltaRen.Food {
    // A point on the face that a food splat sticks to.
    public class FacePartSocket : MonoBehaviour {
        private Transform m_Transform;

        public Transform Transform {
            get {
                if (!m_Transform) m_Transform = GetComponent<Transform>();
                return m_Transform;
            }
        }
    }
}
