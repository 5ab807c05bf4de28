/*
 * Lets a touch pull a full diaper off the puppet. A grab records the touch only while the scene
 * reports the diaper full. The next Update then hides the worn diaper, asks the scene controller
 * to spawn a dirty diaper carrying that touch, and marks the diaper as pulled off. Releasing the
 * recorded touch tells the scene to throw, and ResetDiaper restores the worn diaper for the next
 * cycle.
 */
using System.Collections;

using UnityEngine;


using SagoTouch;
using SagoMesh;

using JaltaRen.BabyPuppet;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Diaper {
	public class DiaperOverlay : BodyPartOverlay, ITouchAreaObserver {
		[SerializeField] public DiaperSceneController SceneController;
		[SerializeField] public Transform DiaperCenter;
		[SerializeField] public Transform DiaperStretchMesh;
		[SerializeField] public MeshAnimator DiaperAnimator;
		[SerializeField] public MeshAnimator ParticleAnimator;

		public bool DirtyDiaperOnPuppet { get; set; }

		Vector2 Velocity { get; set; }
		Touch Touch { get; set; }
		bool PulledDiaperOff { get; set; }

		public void OnTouchDown(TouchArea touchArea, Touch touch) {
			GrabDiaper(touch);
		}

		public void OnTouchEnter(TouchArea touchArea, Touch touch) {
			GrabDiaper(touch);
		}

		/// <summary>
		/// Leaving the area keeps the grab, and only an up or a cancel releases it.
		/// </summary>
		public void OnTouchExit(TouchArea touchArea, Touch touch) {
		}

		public void OnTouchUp(TouchArea touchArea, Touch touch) {
			ReleaseDiaper(touch);
		}

		public void OnTouchCancelled(TouchArea touchArea, Touch touch) {
			ReleaseDiaper(touch);
		}

		void Start() {
			DirtyDiaperOnPuppet = true;
			PulledDiaperOff = false;
		}

		protected override void Update () {
			base.Update();

			if (!DirtyDiaperOnPuppet) {
				return;
			}

			// Together with the early return above, this spawns one dirty diaper per worn diaper
			// until ResetDiaper sets both flags back.
			if (Touch != null && !PulledDiaperOff) {

				DiaperAnimator.gameObject.SetActive(false);
				DiaperStretchMesh.gameObject.SetActive(false);
				DirtyDiaperOnPuppet = false;

				SceneController.CreateDirtyDiaper(DiaperCenter.position, Touch);
				PulledDiaperOff = true;

			}
		}

		public void ResetDiaper() {
			// Rewinds the fill animation to its first frame and stops it, so the new diaper shows
			// unfilled.
			DiaperAnimator.Jump(0);
			DiaperAnimator.Stop();
			DiaperAnimator.gameObject.transform.localScale = Vector3.one;
			DiaperAnimator.gameObject.SetActive(true);
			DiaperStretchMesh.gameObject.SetActive(true);

			PulledDiaperOff = false;
			DirtyDiaperOnPuppet = true;
		}

		public void FillDiaper() {
			DiaperAnimator.Play();
			ParticleAnimator.Play();
		}

		void GrabDiaper (Touch touch) {
			if (SceneController.IsDiaperFull) {
				Touch = touch;
			}
		}

		void ReleaseDiaper (Touch touch) {
			// Only the touch that grabbed can release, and other touches ending here are ignored.
			if (Touch != null && touch == Touch) {
				Touch = null;
				SceneController.ThrowDiaper();
			}
		}

		IEnumerator ResetDiaperAsync() {
			DiaperAnimator.Jump(0);
			DiaperAnimator.Stop();

			// New diaper emerges
			float scaleTime = 0.65f;
			float timer = Mathf.Epsilon;
			DiaperAnimator.gameObject.transform.localScale = Vector3.zero;
			DiaperAnimator.gameObject.SetActive(true);
			DiaperStretchMesh.gameObject.SetActive(true);
			while (timer <= scaleTime) {
				timer += Time.deltaTime;
				yield return null;
			}
			DiaperAnimator.gameObject.transform.localScale = Vector3.one * SagoEasing.Back.EaseInOut(0f, 1f, timer/scaleTime, 2f);
			PulledDiaperOff = false;
			DirtyDiaperOnPuppet = true;
		}
	}
}
