/*
 * Gives cached access to the mesh filter, renderer and transform of the patterned layer of a
 * bodysuit. Bodysuit reads and writes the "_Ref" stencil value on this renderer's material.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
    public class BodysuitPattern : MonoBehaviour
    {
        private MeshFilter m_MeshFilter;
        private MeshRenderer m_MeshRenderer;
        private Transform m_Transform;

        public MeshFilter MeshFilter
        {
            get
            {
                // Each getter looks up its component once and caches it; it looks again only if
                // the cached one reads as destroyed or missing.
                if (!m_MeshFilter)
                {
                    m_MeshFilter = GetComponent<MeshFilter>();
                }
                return m_MeshFilter;
            }
        }

        public MeshRenderer MeshRenderer
        {
            get
            {
                if (!m_MeshRenderer)
                {
                    m_MeshRenderer = GetComponent<MeshRenderer>();
                }
                return m_MeshRenderer;
            }
        }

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
    }
}
