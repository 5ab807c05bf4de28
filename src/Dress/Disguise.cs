/*
 * Hides chosen facial features while this item is worn on a face socket and shows them again when
 * it is removed. The face comes from the socket, so on any socket that is not a
 * DressItemFaceSocket every show and hide call does nothing. For Robin, the mouth also follows the
 * nose.
 */
namespace JaltaRen.Dress
{
    using JaltaRen.BabyPuppet;
    using UnityEngine;
    public class Disguise : DressItem
    {
        [SerializeField, Header("Hiding")] public bool ShouldHideNose;
        [SerializeField] public bool ShouldHideMouth;
        [SerializeField] public bool ShouldHideEyes;

        /// <summary>
        /// Only the features flagged in the inspector are hidden; the others keep their current
        /// visibility.
        /// </summary>
        public override void AttachToSocket(DressItemSocket socket)
        {
            base.AttachToSocket(socket);
            if (ShouldHideNose)
            {
                SetNoseVisible(false);
            }
            if (ShouldHideMouth)
            {
                SetMouthVisible(false);
            }
            if (ShouldHideEyes)
            {
                SetEyesVisible(false);
            }
        }

        /// <summary>
        /// All three features are shown again whatever the flags say. This happens before the base
        /// removal, while Socket still gives the face the item was worn on.
        /// </summary>
        public override void RemoveFromSocket()
        {
            SetNoseVisible(true);
            SetMouthVisible(true);
            SetEyesVisible(true);
            
            base.RemoveFromSocket();
        }

        private Face Face
        {
            get 
            {
                // Null when the socket is missing or not a face socket, which turns every
                // Set...Visible call into a no-op.
                return FaceSocket ? FaceSocket.Face : null; 
            }
        }

        private DressItemFaceSocket FaceSocket
        {
            get 
            { 
                return Socket as DressItemFaceSocket; 
            }
        }

        private void SetNoseVisible(bool value)
        {
            if (Face)
            {
                FacePart Nose = Face.GetPart(FacePartKey.Nose);
                if (Nose)
                {
                    Nose.Renderer.enabled = value;
                }
                // Special case for Robin, the mouth follows the nose
                DressOutfitApplier outfitApplier = GetComponentInParent<DressOutfitApplier>();
                if (outfitApplier != null)
                {
                    BabyName babyName = outfitApplier.BabyName;
                    if (babyName == BabyName.Robin)
                    {
                        SetMouthVisible(value);
                    }
                }
            }
        }

        private void SetMouthVisible(bool value)
        {
            if (Face)
            {
                FacePart Mouth = Face.GetPart(FacePartKey.Mouth);
                if (Mouth)
                {
                    Mouth.Renderer.enabled = value;
                }
            }
        }

        private void SetEyesVisible(bool value)
        {
            if (Face)
            {
                FacePart EyeLeft = Face.GetPart(FacePartKey.EyeLeft);
                if (EyeLeft)
                {
                    EyeLeft.Renderer.enabled = value;
                }
                FacePart EyeRight = Face.GetPart(FacePartKey.EyeRight);
                if (EyeRight)
                {
                    EyeRight.Renderer.enabled = value;
                }
            }
        }
    }
}
