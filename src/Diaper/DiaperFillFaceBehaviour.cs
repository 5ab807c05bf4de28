/*
 * Face behaviour for a filling diaper: after activation a timer climbs from 0 to 2 at one unit per
 * second. As it climbs, it widens a 3 Hz horizontal shake of the target point and raises the torso
 * pull strength, while the puppet looks at the target point mirrored through its face.
 */
using SagoTouch;

using UnityEngine;

using JaltaRen.BabyPuppet;

namespace JaltaRen.Diaper {
	public class DiaperFillFaceBehaviour : AvoidFaceBehaviour {

		bool IsFillingDiaper {
			get;
			set;
		}

		float DiaperTimer {
			get;
			set;
		}

		float MaxTime {
			get {
				return 2f;
			}
		}

		float MaxShake {
			get {
				return 2f;
			}
		}

		public override void OnActivate() {
			base.OnActivate();
			DiaperTimer = 0f;
		}

		protected override Vector2 TargetPointOffset {
			get {
				return Vector2.one * 0.2f + DiaperTimer * Mathf.Sin(ShakeFrequency * 2f * Mathf.PI * Time.time) * Vector2.right;
			}
		}

		float ShakeFrequency {
			get {
				return 3f;
			}
		}

		public override void ApplyUpdate() {
			DiaperTimer = Mathf.MoveTowards(DiaperTimer, MaxShake, Time.deltaTime);

			SquishBody();
			ShakeHead();

			base.ApplyUpdate();
		}

		void SquishBody() {
			float strength = Puppet.PullController.Strength * (DiaperTimer / MaxShake);
			Puppet.PullTorsoController.PullTowardPoint(Torso.EndPoint - Vector2.up * 0.65f, strength);
		}

		void ShakeHead() {
			// Reflecting the target point through the face position aims the look at the opposite
			// side of the face.
			Vector2 lookPoint = 2 * Face.Position - TargetPoint;
			Puppet.LookController.LookAt(lookPoint);
		}
	}
}
