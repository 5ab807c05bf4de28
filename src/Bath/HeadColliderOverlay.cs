/*
 * Body part overlay that lazily caches its own 2D collider and exposes the inherited Align through
 * the inspector's context menu.
 */
using SagoUtils;
using SagoTouch;
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Bath
{
	public class HeadColliderOverlay : BodyPartOverlay
	{
		private Collider2D m_Collider;

		public Collider2D Collider {
			get {
				if (!m_Collider) {
					m_Collider = GetComponent<Collider2D>();
				}
				return m_Collider;
			}
		}

		[ContextMenu("Align")]
		public override void Align()
		{
			base.Align();
		}
	}
}
