/*
 * A DressItem that can hide the face's hair part while it is attached to a face socket, and shows
 * the hair again when removed.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
    using BabyPuppet;

    public class Hat : DressItem
    {
        [Header("Hair")]
        [SerializeField] public bool ShouldHideHair;

        public override void AttachToSocket(DressItemSocket socket)
        {
            // The base call sets Socket first, which Face depends on.
            base.AttachToSocket(socket);
            if (ShouldHideHair) SetHairVisible(false);
        }

        public override void RemoveFromSocket()
        {
            // Hair is restored before the base call clears Socket, because Face is derived from
            // Socket and would be null afterwards.
            SetHairVisible(true);
            base.RemoveFromSocket();
        }

        private Face Face
        {
            get { return FaceSocket ? FaceSocket.Face : null; }
        }

        private DressItemFaceSocket FaceSocket
        {
            get { return Socket as DressItemFaceSocket; }
        }

        private void SetHairVisible(bool value)
        {
            // A socket that is not a face socket gives no Face, so nothing is changed.
            if (!Face) return;

            var hair = Face.GetPart(FacePartKey.Hair);
            if (!hair) return;

            hair.Renderer.enabled = value;
        }
    }
}
