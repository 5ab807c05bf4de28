/*
 * Gives each bodysuit dress item its own stencil reference, swaps meshes when it is attached, and
 * keeps it hanging on a rack until it is grabbed. The stencil value is written to both the pattern
 * and the stencil materials so the two match each other and differ from every other bodysuit's.
 * The value is taken from a static set when the item is attached or revealed, and given back when
 * it is stashed. A bodysuit revealed under a BodysuitHanger is pinned to that hanger each frame.
 * Grabbing it rocks the hanger and drops the link.
 */
namespace JaltaRen.Dress
{
    using JaltaRen.Activity;
    using JaltaRen.BabyPuppet;
    using JaltaRen.Utils;
    using System.Collections.Generic;
    using UnityEngine;
    using SagoTouch;
    using Touch = SagoTouch.Touch;
    public class Bodysuit : DressItem
    {
        /// <summary>
        /// Stencil ref values in use by all live bodysuits, shared across instances so no two take
        /// the same value.
        /// </summary>
        private static HashSet<int> s_StencilRefValues;

        [Header("Robin Special Mesh")]
        public MeshFilter MeshFilter;
        private Mesh DefaultMesh;
        public Mesh AttachMesh;

        private BodysuitProp m_Prop;
        private BodysuitPattern m_Pattern;
        private BodysuitStencil m_Stencil;

        /// <summary>
        /// Drops the whole set; the next access through StencilRefValues starts again from an empty
        /// set.
        /// </summary>
        public static void ClearStencilRefValues()
        {
            s_StencilRefValues = null;
        }

        private static HashSet<int> StencilRefValues
        {
            get
            {
                if (s_StencilRefValues == null)
                {
                    s_StencilRefValues = new HashSet<int>();
                }
                return s_StencilRefValues;
            }
        }

        public override Camera Camera
        {
            get
            {
                return base.Camera;
            }
            // The prop's touch area is kept on the same camera as the bodysuit, and is set to use
            // unbound touches, so touching the prop reaches the bodysuit too.
            set
            {
                base.Camera = value;
                if (Prop && Prop.TouchArea)
                {
                    Prop.TouchArea.Camera = value;
                    Prop.TouchArea.UseUnboundTouches = true;
                }
            }
        }

        /// <summary>
        /// True only between OnReveal, which finds a parent hanger, and Grab, which clears it.
        /// </summary>
        public bool IsHanging
        {
            get
            {
                return Hanger;
            }
        }

        private BodysuitHanger Hanger { get; set; }

        public override bool IsTouchEnabled
        {
            get
            {
                return base.IsTouchEnabled;
            }
            // Turning touch off also turns off the prop's touch area, so the prop cannot start a
            // drag while the bodysuit cannot.
            set
            {
                base.IsTouchEnabled = value;
                if (Prop && Prop.TouchArea)
                {
                    Prop.TouchArea.enabled = value;
                }
            }
        }

        private BodysuitProp Prop
        {
            get
            {
                // Passing true also finds a prop on an inactive child; the result is cached after
                // the first lookup.
                m_Prop = m_Prop ?? GetComponentInChildren<BodysuitProp>(true);
                return m_Prop;
            }
        }

        private BodysuitPattern Pattern
        {
            get
            {
                m_Pattern = m_Pattern ?? GetComponentInChildren<BodysuitPattern>();
                return m_Pattern;
            }
        }

        private BodysuitStencil Stencil
        {
            get
            {
                m_Stencil = m_Stencil ?? GetComponentInChildren<BodysuitStencil>();
                return m_Stencil;
            }
        }

        /// <summary>
        /// Read from the pattern material only; the setter writes the same value to the stencil
        /// material as well, so the pattern draws through its own stencil. Accessing
        /// Renderer.material gives each renderer its own material instance, so the value belongs to
        /// this bodysuit alone.
        /// </summary>
        private int StencilRef
        {
            get
            {
                return Pattern.MeshRenderer.material.GetInt("_Ref");
            }
            set
            {
                Pattern.MeshRenderer.material.SetInt("_Ref", value);
                Stencil.MeshRenderer.material.SetInt("_Ref", value);
            }
        }

        private bool DidUpdateStencilRef { get; set; }

        /// <summary>
        /// Top centre of the stencil mesh's bounds, taken through the bodysuit's own Transform into
        /// world space. BodysuitHanger.Align uses it as the point that hangs from the anchor.
        /// </summary>
        public Vector2 TopPoint
        {
            get
            {
                Bounds bounds = Stencil.MeshFilter.sharedMesh.bounds;
                Vector2 localTopPoint = bounds.center + bounds.extents.y * Vector3.up;
                return Transform.TransformPoint(localTopPoint);
            }
        }

        private void Awake()
        {
            // Keeps the mesh the filter starts with, so OnStash can put it back after
            // AttachToSocket has swapped in AttachMesh.
            if (MeshFilter)
            {
                DefaultMesh = MeshFilter.sharedMesh;
            }
        }

        public override void AttachToSocket(DressItemSocket socket)
        {
            base.AttachToSocket(socket);
            // The stencil ref must be set before the prop and stencil react to the attach.
            UpdateStencilRef();
            if (Prop)
            {
                Prop.OnAttach();
            }
            DressMenuBaby menuBaby = GetComponentInParent<DressMenuBaby>();
            // Robin is chosen when a DressMenuBaby above this item is named Robin. When there is
            // no menu baby, the globally active baby is checked instead.
            bool isRobin = (menuBaby != null && menuBaby.BabyName == BabyPuppet.BabyName.Robin) || (menuBaby == null && ActivityBabyChooser.ActiveBaby == BabyName.Robin);
            if (isRobin && MeshFilter != null && AttachMesh != null)
            {
                MeshFilter.sharedMesh = AttachMesh;
            }
            
            Stencil.OnAttach();
        }

        public override void OnReveal()
        {
            base.OnReveal();
            // Found on every reveal, so a bodysuit revealed outside a hanger gets null here and is
            // never aligned.
            Hanger = GetComponentInParent<BodysuitHanger>();
            Hanger.Rock();
            if (Prop)
            {
                Prop.OnReveal();
            }
            Stencil.OnReveal();
            // Does nothing if AttachToSocket already assigned a ref, because DidUpdateStencilRef
            // guards it.
            UpdateStencilRef();
            // Every prop in active children gets the closet material, not only the one cached in
            // Prop.
            List<BodysuitProp> props = new List<BodysuitProp>(GetComponentsInChildren<BodysuitProp>());
            foreach (BodysuitProp prop in props)
            {
                prop.Appeared();
            }
        }

        public override void OnStash()
        {
            base.OnStash();
            if (Prop)
            {
                Prop.OnStash();
            }
            if (MeshFilter)
            {
                // Puts back the mesh captured in Awake, undoing any Robin AttachMesh swap.
                MeshFilter.sharedMesh = DefaultMesh;
            }
            Stencil.OnStash();
            // Runs last, while the material still holds this bodysuit's ref, so the right value is
            // removed from the shared set.
            RemoveStencilRef();
        }

        protected override void Update()
        {
            base.Update();
            if (Hanger)
            {
                // Re-pins the bodysuit to the swinging hanger each frame, so it follows the
                // hanger's rotation.
                Hanger.Align(this);
            }
        }

        protected override void Grab(Touch touch)
        {
            base.Grab(touch);
            if (Hanger)
            {
                // Gives the hanger a last push, then clears it so Update stops aligning and
                // IsHanging turns false.
                Hanger.Rock();
                Hanger = null;
            }
            if (Prop)
            {
                Prop.OnGrab();
            }
            Stencil.OnGrab();

            List<BodysuitProp> props = new List<BodysuitProp>(GetComponentsInChildren<BodysuitProp>());
            foreach (BodysuitProp prop in props)
            {
                // Props switch to the pickup material while held; OnReveal switches them back to
                // the closet material.
                prop.PickedUp();
            }
        }

        /// <summary>
        /// Picks the smallest free power of two starting at 16. For example, with 16 and 32 already
        /// in use, the loop tries 16, then 32, then settles on 64. The flag makes repeat calls from
        /// attach and reveal keep the first value until RemoveStencilRef clears it.
        /// </summary>
        private void UpdateStencilRef()
        {
            if (!DidUpdateStencilRef)
            {
                int power = 4;
                int value = (int)Mathf.Pow(2, power);
                while (StencilRefValues.Contains(value))
                {
                    value = (int)Mathf.Pow(2, ++power);
                }
                StencilRef = value;
                DidUpdateStencilRef = true;
                StencilRefValues.Add(StencilRef);
            }
        }

        /// <summary>
        /// Frees this bodysuit's value for the next one. The flag is cleared so that a later attach
        /// or reveal picks a new value.
        /// </summary>
        private void RemoveStencilRef()
        {
            DidUpdateStencilRef = false;
            StencilRefValues.Remove(StencilRef);
        }
    }
}
