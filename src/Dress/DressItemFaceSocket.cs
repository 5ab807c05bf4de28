/*
 * A socket that finds a FaceOverlay on itself or a parent, caches it, and exposes that overlay's
 * Face, or null when there is no overlay.
 */
using UnityEngine;

namespace JaltaRen.Dress
{
	using BabyPuppet;

	public class DressItemFaceSocket : DressItemSocket 
	{
		private FaceOverlay m_FaceOverlay;

		public Face Face
		{
			get { return FaceOverlay ? FaceOverlay.Face : null; }
		}

		public FaceOverlay FaceOverlay
		{
			get
			{
				m_FaceOverlay = m_FaceOverlay ?? GetComponentInParent<FaceOverlay>();
				return m_FaceOverlay;
			}
		}
	}
}
