/*
 * Handles a decoration on a bodysuit. It picks its mesh by baby on attach and holds it just in
 * front of or behind the bodysuit each frame. It also switches materials when the bodysuit is
 * picked up or shown in the closet. Touches on its TouchArea are passed to the owning Bodysuit, so
 * dragging the prop drags the bodysuit. Bodysuit drives OnAttach, OnStash, PickedUp and Appeared;
 * OnReveal and OnGrab do nothing.
 */
namespace JaltaRen.Dress
{
    using JaltaRen.BabyPuppet;
    using JaltaRen.Utils;
    using System.Collections.Generic;
    using UnityEngine;
    using SagoTouch;
    using Touch = SagoTouch.Touch;

    public class BodysuitProp : MonoBehaviour, ITouchAreaObserver
    {
        [SerializeField]
        private BodysuitPropPlacement Placement;
        [SerializeField] public Material PickupMaterial;
        [SerializeField] public Material ClosetMaterial;

        /// <summary>
        /// Filled from child BabyNameMeshPair components on first use and then cached, so pairs
        /// added later are not seen.
        /// </summary>
        private List<BabyNameMeshPair> m_BabyNameMeshPairs;
        private Bodysuit m_Bodysuit;
        private Mesh m_DefaultMesh;
        private MeshFilter m_MeshFilter;
        private TouchArea m_TouchArea;
        private Transform m_Transform;
        private MeshRenderer m_MeshRenderer;

        public Bodysuit Bodysuit
        {
            get
            {
                m_Bodysuit = m_Bodysuit ?? GetComponentInParent<Bodysuit>();
                return m_Bodysuit;
            }
        }

        private List<BabyNameMeshPair> BabyNameMeshPairs
        {
            get
            {
                m_BabyNameMeshPairs = m_BabyNameMeshPairs ?? new List<BabyNameMeshPair>(GetComponentsInChildren<BabyNameMeshPair>());
                return m_BabyNameMeshPairs;
            }
        }

        private BodyPart BodyPart
        {
            get
            {
                // Looks up the overlay above this prop on every call; nothing is cached.
                return GetComponentInParent<BodyPartOverlay>().BodyPart;
            }
        }

        private Mesh DefaultMesh
        {
            get
            {
                // Captured the first time it is read, which happens before OnAttach changes the
                // filter, so it keeps the mesh the prop started with.
                m_DefaultMesh = m_DefaultMesh ?? MeshFilter.sharedMesh;
                return m_DefaultMesh;
            }
        }

        private void Update()
        {
            UpdatePlacement();
        }

        public MeshFilter MeshFilter
        {
            get
            {
                m_MeshFilter = m_MeshFilter ?? GetComponent<MeshFilter>();
                return m_MeshFilter;
            }
        }

        public MeshRenderer MeshRenderer
        {
            get
            {
                m_MeshRenderer = m_MeshRenderer ?? GetComponent<MeshRenderer>();
                return m_MeshRenderer;
            }
        }

        public void PickedUp()
        {
            MeshRenderer.material = PickupMaterial;
        }

        public void Appeared()
        {
            MeshRenderer.material = ClosetMaterial;
        }

        public TouchArea TouchArea
        {
            get
            {
                m_TouchArea = m_TouchArea ?? GetComponent<TouchArea>();
                return m_TouchArea;
            }
        }

        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        /// <summary>
        /// Returns the mesh of the first pair whose BabyName matches the outfit applier above the
        /// body part. If no pair matches, the default mesh is used.
        /// </summary>
        private Mesh GetMeshForAttachedBaby()
        {
            Mesh mesh = DefaultMesh;
            BabyName babyName = BodyPart.GetComponentInParent<DressOutfitApplier>().BabyName;
            foreach (BabyNameMeshPair pair in BabyNameMeshPairs)
            {
                if (pair.BabyName == babyName)
                {
                    mesh = pair.Mesh;
                    break;
                }
            }
            return mesh;
        }

        private void UpdatePlacement()
        {
            // The offset is larger while the bodysuit is worn or hanging, and almost flat while it
            // is held or elsewhere.
            float distance = (Bodysuit.IsAttached || Bodysuit.IsHanging) ? 0.05f : 0.005f;
            // Raising -1 to the Placement enum's underlying value gives +1 for even values and -1
            // for odd ones. For example, value 1 while attached puts the prop 0.05 units along
            // negative z from the bodysuit.
            float direction = Mathf.Pow(-1f, (float)Placement);
            // Sets the whole world position each frame, so the prop's x and y always match the
            // bodysuit's, whatever its own local offset.
            Transform.position = Bodysuit.Transform.position + direction * distance * Vector3.forward;
        }

        public void OnReveal()
        {
        }

        public void OnGrab()
        {
        }

        public void OnAttach()
        {
            // Reading DefaultMesh inside GetMeshForAttachedBaby caches the original mesh before it
            // is replaced here.
            MeshFilter.sharedMesh = GetMeshForAttachedBaby();
        }

        public void OnStash()
        {
            MeshFilter.sharedMesh = DefaultMesh;
        }

        /// <summary>
        /// These handlers only forward to the parent Bodysuit, so its touch handling works the same
        /// whether the touch lands on the prop or on the bodysuit.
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
