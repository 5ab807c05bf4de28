/*
 * Moves the item by a per-frame velocity. While one touch holds it, the velocity is a DragResponse
 * fraction of the gap between the grabbed spot and the finger. Once released, the velocity shrinks
 * by Resistance each frame, and once the touch area's bounds leave the camera's view the parent
 * observer is asked to discard it. A tap notifies the observer through OnTriggerItem. PlayNotes
 * and EmitBubbles are separate calls, and PlayNotes' count can feed EmitBubbles.
 */
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Dance {
	/// <summary>
	/// An instrument: a tap triggers it; dragged, it follows the finger; let go, it glides on and is
	/// discarded once out of view.
	/// </summary>
	public class DanceItem : MonoBehaviour, ITouchAreaObserver {
		[SerializeField] public AudioClip[] Notes = new AudioClip[0];
		/// <summary>
		/// Fraction of the gap to the finger covered each frame while held; at 0 a held item stays
		/// still.
		/// </summary>
		[SerializeField, Range(0f, 1f)] public float DragResponse;
		/// <summary>
		/// Fraction of speed lost each released frame: 0.1 keeps 90% per frame, and 1 stops the
		/// item at once.
		/// </summary>
		[SerializeField, Range(0f, 1f)] public float Resistance;
		[SerializeField, Range(0f, 0.1f)] public float BubbleSpeed;

		private IDanceItemObserver m_Observer;
		private DanceItemStash m_Stash;
		private TouchArea m_TouchArea;
		private Touch m_Touch;
		private Vector2 m_GrabOffset;
		private Vector2 m_Velocity;

		public DanceItemStash Stash {
			get {
				if (!m_Stash) m_Stash = GetComponentInParent<DanceItemStash>();
				return m_Stash;
			}
		}

		public int PlayNotes() {
			int count = 0;
			foreach (var note in Notes) {
				// Counts only clips the audio manager reports as played, so the result can be
				// below Notes.Length.
				if (SagoAudio.AudioManager.Instance.Play(note)) count++;
			}
			return count;
		}

		// One bubble per note, from the emitters in turn; velocity is per frame.
		public void EmitBubbles(int count) {
			var emitters = GetComponentsInChildren<DanceBubbleEmitter>();
			var controller = FindObjectOfType<DanceBubbleController>();
			// Emitters are used in turn: 5 bubbles over 2 emitters go 0, 1, 0, 1, 0. With no
			// emitters the loop does not run.
			for (int i = 0; i < count && emitters.Length > 0; i++) {
				var emitter = emitters[i % emitters.Length];
				controller.CreateBubble(emitter.Position, BubbleSpeed * emitter.Direction);
			}
		}

		IDanceItemObserver Observer {
			get {
				// The search includes this GameObject and its parents, and the result is kept once
				// found.
				if (m_Observer == null) m_Observer = GetComponentInParent(typeof(IDanceItemObserver)) as IDanceItemObserver;
				return m_Observer;
			}
		}

		TouchArea TouchArea {
			get {
				if (!m_TouchArea) m_TouchArea = GetComponent<TouchArea>();
				return m_TouchArea;
			}
		}

		bool IsInView {
			get {
				Vector2 min = TouchArea.Camera.ViewportToWorldPoint(Vector2.zero);
				Vector2 max = TouchArea.Camera.ViewportToWorldPoint(Vector2.one);
				var bounds = TouchArea.Bounds;
				// The item counts as in view while any part of its touch area's bounds overlaps
				// the camera's world rectangle.
				return Rect.MinMaxRect(min.x, min.y, max.x, max.y).Overlaps(Rect.MinMaxRect(bounds.min.x, bounds.min.y, bounds.max.x, bounds.max.y));
			}
		}

		void Update() {
			if (m_Touch != null) {
				// The velocity is recomputed each frame, so the gap closes geometrically: with
				// DragResponse 0.5 and a 1 unit gap, the item moves 0.5, then 0.25, and so on.
				m_Velocity = DragResponse * (WorldPoint(m_Touch) - m_GrabOffset - (Vector2)transform.position);
			} else {
				m_Velocity *= Mathf.Clamp01(1f - Resistance);
			}
			transform.position += (Vector3)m_Velocity;
			// The item is only discarded while no touch holds it.
			if (m_Touch == null && !IsInView) Observer.OnDiscardItem(this);
		}

		void OnDisable() {
			// Clearing both fields means a reactivated item starts ungrabbed and still.
			m_Touch = null;
			m_Velocity = Vector2.zero;
		}

		Vector2 WorldPoint(Touch touch) {
			return TouchArea.Camera.ScreenToWorldPoint(touch.Position);
		}

		public void OnTouchDown(TouchArea touchArea, Touch touch) {
			// A second finger is ignored while one already holds the item.
			if (m_Touch != null) return;
			m_Touch = touch;
			// The offset keeps the grabbed spot under the finger instead of snapping the pivot to
			// it.
			m_GrabOffset = WorldPoint(touch) - (Vector2)transform.position;
		}

		public void OnTouchEnter(TouchArea touchArea, Touch touch) {
		}

		public void OnTouchExit(TouchArea touchArea, Touch touch) {
		}

		public void OnTouchUp(TouchArea touchArea, Touch touch) {
			if (touch != m_Touch) return;
			m_Touch = null;
			// The last drag velocity is kept, so a released item glides on. Only a tap triggers
			// it.
			if (touch.IsTap) Observer.OnTriggerItem(this);
		}

		public void OnTouchCancelled(TouchArea touchArea, Touch touch) {
			// A cancelled touch lets go without triggering.
			if (touch == m_Touch) m_Touch = null;
		}
	}
}
