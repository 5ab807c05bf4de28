/*
 * Splash particle variant that, after TubSplashParticle's own Init, starts moving straight down at
 * StartSpeed.
 */
namespace JaltaRen.Bath {
	using UnityEngine;

	public class HoseSprayParticle : TubSplashParticle {

		[SerializeField, Range(0f, 0.1f), Header("Spray")]
		public float StartSpeed;

		public Vector2 StartVelocity {
			get {
				return StartSpeed * Vector3.down;
			}
		}

		protected override void Init() {
			base.Init();
			Velocity = StartVelocity;
		}

	}

}
