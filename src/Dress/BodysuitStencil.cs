/*
 * Makes a bodysuit's stencil layer take the shape of the body part it is attached to, and restores
 * the layer's own mesh on stash. Bodysuit calls OnAttach, OnStash, OnReveal and OnGrab, and reads
 * MeshFilter and MeshRenderer for its TopPoint and its stencil ref. Touch events on this object
 * are forwarded to the parent Bodysuit.
 */
namespace JaltaRen.Dress
{
    using JaltaRen.BabyPuppet;
    using JaltaRen.Utils;
    using UnityEngine;
    using SagoTouch;
    using Touch = SagoTouch.Touch;
    public class BodysuitStencil : MonoBehaviour, ITouchAreaObserver
    {
        private Bodysuit m_Bodysuit;
        private Mesh m_DefaultMesh;
        private MeshFilter m_MeshFilter;
        private MeshRenderer m_MeshRenderer;
        private Transform m_Transform;

        [SerializeField]
        private bool m_ShouldZeroPositionOnAttach;

        private Bodysuit Bodysuit
        {
            get
            {
                if (!m_Bodysuit)
                {
                    m_Bodysuit = GetComponentInParent<Bodysuit>();
                }
                return m_Bodysuit;
            }
        }

        private Mesh DefaultMesh
        {
            get
            {
                // Captured on first read and kept, so later mesh swaps never overwrite it.
                m_DefaultMesh = m_DefaultMesh ?? MeshFilter.sharedMesh;
                return m_DefaultMesh;
            }
        }

        public MeshFilter MeshFilter
        {
            get
            {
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

        private BodyPart BodyPart
        {
            get
            {
                return GetComponentInParent<BodyPartOverlay>().BodyPart;
            }
        }

        public void OnReveal()
        {
        }

        public void OnGrab()
        {
        }

        public void OnAttach()
        {
            // Reading DefaultMesh here caches the original mesh before the next line replaces it.
            // The value assigned is overwritten right away.
            MeshFilter.sharedMesh = DefaultMesh;
            // Takes the mesh from the first MeshFilter under the body part, so the stencil matches
            // that part's outline.
            MeshFilter.sharedMesh = BodyPart.GetComponentInChildren<MeshFilter>().sharedMesh;
            if (m_ShouldZeroPositionOnAttach)
            {
                transform.localPosition = Vector3.zero;
            }
        }

        public void OnStash()
        {
            MeshFilter.sharedMesh = DefaultMesh;
        }

        /// <summary>
        /// Forwarded so that a touch on the stencil acts as a touch on the bodysuit.
        /// </summary>
        public void OnTouchCancelled(TouchArea touchArea, Touch touch)
        {
            Bodysuit.OnTouchCancelled(touchArea, touch);
        }

        public void OnTouchDown(TouchArea touchArea, Touch touch)
        {
            Bodysuit.OnTouchDown(touchArea, touch);
        }

        public void OnTouchEnter(TouchArea touchArea, Touch touch)
        {
            Bodysuit.OnTouchEnter(touchArea, touch);
        }

        public void OnTouchExit(TouchArea touchArea, Touch touch)
        {
            Bodysuit.OnTouchExit(touchArea, touch);
        }

        public void OnTouchUp(TouchArea touchArea, Touch touch)
        {
            Bodysuit.OnTouchUp(touchArea, touch);
        }
    }
}
