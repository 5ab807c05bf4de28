/*
 * Hose nozzle bath item whose Update does nothing; an outside caller must call ApplyUpdate each
 * frame, which runs drag, gravity, hose force and velocity in that order, then redraws the rope.
 */
using SagoUtils;
using SagoTouch;
using JaltaRen.BabyPuppet;
using JaltaRen.Utils;
using UnityEngine;

namespace JaltaRen.Bath
{
	public class HoseNozzle : BathItem
	{
		[Header("Hose")]
		[SerializeField] public HoseAnchor Anchor;
		[SerializeField] public RopeDrawer Rope;

		public void ApplyUpdate()
		{
			UpdateDrag();
			ApplyGravity();
			ApplyHoseForce();
			ApplyVelocity();
			Rope.UpdateRope();
		}

		protected override void Update()
		{
			// noop, updates happen in ApplyUpdate
		}
		private void ApplyHoseForce()
		{
			if (IsGrabbed) {
				Anchor.Track(this);
			} else {
				Anchor.ApplyForces(this);
			}
		}
	}
}
