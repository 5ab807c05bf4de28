/*
 * A tissue handed out by a TissueBox. While its supplied touch is held, it trails the finger and
 * wipes the stain by its per-frame speed. When the touch ends or is cancelled, it is marked tossed
 * and keeps its last velocity. With no touch, gravity adds to its velocity each frame. Leaving the
 * play area or landing in the trashcan returns it to the box.
 */
using UnityEngine;

using SagoTouch;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Diaper {

	public class Tissue : Trashable {
		[SerializeField] public StainController StainController;

		public TissueBox Box { get; set; }

		Touch Touch { get; set; }

		protected override void Update() {
			base.Update();

			if (Touch != null) {
				// Release drops the touch, so gravity applies from this same frame.
				if (Touch.IsCancelledOrEnded) {
					Touch = null;
					Tossed = true;
					CheckTrashVelocity();
				} else {
					// Trails the finger as the dirty diaper does, wiping whatever it passes over.
					var touchPosition = Camera.main.ScreenToWorldPoint(Touch.Position);
					Velocity = ((Vector2)touchPosition - (Vector2)Transform.position) * MoveResponse;
					// The speed passed in is the distance it moves this frame, which is what
					// StainController subtracts from the stain.
					StainController.Wipe(Transform.position, Velocity.magnitude);
					CheckAboveTrash();
				}
			}

			if (Touch == null) {
				Velocity += Vector2.up * Gravity;
			}

			var nextPos = Transform.position + (Vector3)Velocity;
			// Off the play area it goes back to the box's pool.
			if (nextPos.y < -3f || Mathf.Abs(nextPos.x) > 6f) {
				Box.RemoveTissue(this);
			} else {
				Transform.position = nextPos;
			}
		}

		/// <summary>
		/// Clears the touch and motion before a pooled tissue is used again.
		/// </summary>
		public void Reactivate() {
			Touch = null;
			Velocity = Vector2.zero;
		}

		public void SupplyTouch(Touch touch) {
			Touch = touch;
			// Reads Box.Trashcan, so Box must be set before this is called.
			Trashcan = Box.Trashcan;
		}

		public override void LandedInsideTrashcan() {
			DiaperSoundController.Instance.DisposeOfTissue();
			Box.RemoveTissue(this);
		}
	}
}
