/*
 * A hat that switches to a masked material once attached and copies the head's stencil reference
 * into it. On removal it goes back to the unmasked material.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
    using BabyPuppet;

    public class MaskedHat : Hat
    {
        [SerializeField] public MeshRenderer MeshRenderer;
        public Material UnmaskedMaterial;
        public Material MaskedMaterial;

        public override void AttachToSocket(DressItemSocket socket)
        {
            base.AttachToSocket(socket);
            UpdateStencilRef(socket);
        }

        public override void RemoveFromSocket()
        {
            base.RemoveFromSocket();
            MeshRenderer.sharedMaterial = UnmaskedMaterial;
        }

		private void UpdateStencilRef(DressItemSocket socket) {
			// The head is found under the DressOutfitApplier above the socket, and its material's
			// _Ref value is read.
			DressOutfitApplier outfitApplier = socket.GetComponentInParent<DressOutfitApplier>();
			Head head = outfitApplier.GetComponentInChildren<Head>();
			MeshRenderer headRenderer = head.GetComponentInChildren<MeshRenderer> ();
			int maskID = headRenderer.material.GetInt ("_Ref");
			// The shared material is swapped first, so the per-renderer copy made by material
			// starts from the masked one. That copy then gets the head's value as ref, write mask
			// and read mask.
			MeshRenderer.sharedMaterial = MaskedMaterial;
			MeshRenderer.material.SetInt ("_Ref", maskID);
			MeshRenderer.material.SetInt ("_WriteMask", maskID);
			MeshRenderer.material.SetInt ("_ReadMask", maskID);
		}
    }
}
