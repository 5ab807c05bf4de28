/*
 * Holds a splat's cached Transform and MeshRenderer, plus a flag and two materials that other code
 * sets and reads. It has no behaviour of its own.
 */
using UnityEngine;

namespace JaltaRen.Food {
    // Food stuck to the face; FoodSplatsController gives it its mesh and wipes it away.
    public class FoodSplat : MonoBehaviour {
        private Transform m_Transform;
        private MeshRenderer m_MeshRenderer;

        public Transform Transform {
            get {
                if (!m_Transform) m_Transform = GetComponent<Transform>();
                return m_Transform;
            }
        }

        public MeshRenderer MeshRenderer {
            get {
                if (!m_MeshRenderer) m_MeshRenderer = GetComponent<MeshRenderer>();
                // Adds a MeshRenderer when the GameObject has none, so callers always get one
                // back.
                if (!m_MeshRenderer) m_MeshRenderer = gameObject.AddComponent<MeshRenderer>();
                return m_MeshRenderer;
            }
        }

        public bool IsBeingCleaned { get; set; }
        public Material SplatMaterial { get; set; }
        public Material SprayMaterial { get; set; }
    }
}
