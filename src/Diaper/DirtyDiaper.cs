/*
 * A discarded diaper that follows a touch and otherwise falls. While held, its velocity is the gap
 * to the finger times MoveResponse, and trash alignment is rechecked. When released, Gravity is
 * added to its velocity each frame. Leaving the screen limits or landing in the trashcan reports
 * disposal to the scene controller and deactivates it. The mesh stretches with vertical motion and
 * tilts with horizontal speed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SagoTouch;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Diaper {

	public class DirtyDiaper : Trashable, ISingleTouchObserver {
		[SerializeField] public Material RegularMaterial;
		[SerializeField] public Material MaskedMaterial;
		[SerializeField] public DiaperSceneController SceneController;
		[SerializeField] public Transform LeftBound;
		[SerializeField] public Transform RightBound;
		[SerializeField] public Transform MeshContainer;
		[SerializeField] public Transform DiaperRenderer;

		private Touch Touch { get; set; }
		float Squash { get; set; }
		bool ChangedMaterial { get; set; }

		protected void OnEnable () {
			if (TouchDispatcher.Instance != null) {
				TouchDispatcher.Instance.Add(this, 100, true);
			}
		}

		protected void OnDisable() {
			if (TouchDispatcher.Instance != null) {
				TouchDispatcher.Instance.Remove(this);
			}
		}

		protected override void Start () {
			base.Start();
			
			ChangedMaterial = false;

			Transform.position -= Vector3.forward;
			this.StartCoroutine(ScaleUpAsync());

			Velocity = Vector2.zero;
			Trashcan = SceneController.Trashcan;
			// Seeds the squash tracker with the current height, so the first frame has no stretch.
			Squash = MeshContainer.position.y;
			DiaperRenderer.GetComponent<MeshRenderer>().material = RegularMaterial;
		}

		protected override void Update() {
			base.Update();

			if (Touch != null) {
				if (Touch.IsCancelledOrEnded) {
					EndTouch();
				} else {
					var touchPosition = Camera.main.ScreenToWorldPoint(Touch.Position);
					Velocity = ((Vector2)touchPosition - (Vector2)Transform.position) * MoveResponse;
				
					CheckAboveTrash();
				}
			}

			if (Touch == null) {
				Velocity += Vector2.up * Gravity;
			}

			var nextPos = Transform.position + (Vector3)Velocity;
			// Falling below y -3 or past x ±6 counts as disposal just like the trash, and the
			// position is then left unchanged.
			if (nextPos.y < -3f || Mathf.Abs(nextPos.x) > 6f) {
				SceneController.DisposedOfDiaper();
				this.gameObject.SetActive(false);
			} else {
				Transform.position = nextPos;
			}

			UpdateSquash();

			// Switches once, and only after the diaper is heading for the trash and has risen
			// above the throw height.
			if (IsGoingInTrash && !ChangedMaterial) {
				if (Transform.position.y > Trashcan.ThrowHeight.position.y) {
					Transform.position = new Vector3 (Transform.position.x, Transform.position.y, -0.05f);
					DiaperRenderer.GetComponent<MeshRenderer>().material = MaskedMaterial;
					ChangedMaterial = true;
				}
			}
		}

		public bool OnTouchBegan(Touch touch) {
			// A diaper already bound for the trash, or already held, ignores new touches.
			if (IsGoingInTrash) return false;
			if (Touch != null) return false;

			var touchPosition = Camera.main.ScreenToWorldPoint(touch.Position);
			// Only touches within 0.8 world units of its centre pick it up.
			if (Vector2.Distance(touchPosition, Transform.position) < 0.8f) {

				SceneController.PuppetMaster.OnDirtyDiaperRemove(Transform);

				Touch = touch;
				Transform.position = new Vector3(Transform.position.x, Transform.position.y, -1.05f);

				// Grabbing again cancels a pending throw: the trashcan stops expecting it, and
				// alignment is rechecked.
				Tossed = false;
				IsGoingInTrash = false;
				Trashcan.RemoveFromIncoming(this);
				CheckAboveTrash();
				return true;
			} else
				return false;
		}

		public void OnTouchMoved(Touch touch) {
		}

		public void OnTouchEnded(Touch touch) {
			EndTouch(touch);
		}

		public void OnTouchCancelled(Touch touch) {
			EndTouch(touch);
		}

		protected void EndTouch(Touch touch) {
			if (Touch == touch) {
				EndTouch();
			}
		}

		public void SupplyTouch(Touch touch) {
			Touch = touch;
		}

		public void EndTouch() {
			Touch = null;
			Tossed = true;
			CheckTrashVelocity();
		}

		public override void LandedInsideTrashcan() {
			DiaperSoundController.Instance.DisposeOfDirtyDiaper();
			SceneController.DisposedOfDiaper();
			this.gameObject.SetActive(false);
		}

		bool InBounds(Vector2 pos) {
			if (pos.x > SceneController.FloorLeft.position.x) {
				if (pos.x < SceneController.FloorRight.position.x) {
					return true;
				}
			}

			return false;
		}

		void UpdateSquash() {
			var height = MeshContainer.position.y;

			// Catch up to the height we expect at the end of this
			var diff = height - Squash;
			// Squash closes a quarter of the gap each frame, so a sudden rise of 0.4 first gives a
			// stretch of 1.3 (x scale about 0.77); falling gives less than 1, which is clamped at
			// 0.9.
			Squash += diff * 0.25f; // Magic value depends on frame rate
			var stretch = 1f + (height - Squash);

			stretch = Mathf.Clamp(stretch, 0.9f, 2.6f);

			// Apply the deformation
			MeshContainer.localScale = new Vector3(1.0f / stretch, stretch, 1f);

			// Little bit of rotation
			MeshContainer.eulerAngles = new Vector3 (0f, 0f, Velocity.x * -200f);
		}

		IEnumerator ScaleUpAsync() {
			float scaleTime = 0.5f;
			float timer = Mathf.Epsilon;
			while (timer <= scaleTime) {
				timer += Time.deltaTime;
				// The Back ease-out overshoots full size before settling at 1.
				var scale = SagoEasing.Back.EaseOut(0f, 1f, timer / scaleTime);
				Transform.localScale = new Vector3 (scale, scale, 1f);
				yield return null;
			}
		}
	}
}
