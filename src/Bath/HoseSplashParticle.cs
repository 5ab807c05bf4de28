/*
 * Splash particle that grows from zero to the scale it started with, shrinks back to zero, then
 * returns itself to its pool.
 */
using SagoUtils;
using SagoTouch;
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Bath
{
	public class HoseSplashParticle : TubSplashParticle
	{
		public float TargetScale { get; set; }
		private bool ShouldRepool { get; set; }

		protected override void Init ()
		{
			base.Init();
			Velocity = Vector2.zero;
			ShouldRepool = false;
			TargetScale = BaseScale;
			BaseScale = 0f;
			ApplyScale();
		}

		protected override void UpdateScale()
		{
			UpdateBaseScale();
			base.UpdateScale();
		}

		private void UpdateBaseScale()
		{
			// Eases 20 percent per step; within 0.1 of a nonzero target the target becomes zero,
			// and within 0.1 of zero the particle is marked for repool.
			float remainingScale = TargetScale - BaseScale;
			if (Mathf.Abs(remainingScale) < ScaleTolerance) {
				if (TargetScale == 0f) {
					ShouldRepool = true;
				} else {
					TargetScale = 0f;
				}
			}
			BaseScale += ScaleResponse * (TargetScale - BaseScale);
		}
		private float ScaleTolerance {
			get { return 0.1f; }
		}

		private float ScaleResponse {
			get { return 0.2f; }
		}

		protected override void UpdateRepool()
		{
			if (ShouldRepool) {
				Pool.Repool(this);
			}
		}
	}
}
