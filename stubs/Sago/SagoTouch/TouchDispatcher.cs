// Stand-in for SagoTouch's TouchDispatcher: turns the mouse (the one finger) into a live Touch and offers it by priority.
using System.Collections.Generic;
using UnityEngine;

namespace SagoTouch {
	public class TouchDispatcher : MonoBehaviour {
		private class Entry {
			public ISingleTouchObserver Observer;
			public int Priority;
			public bool Swallow;
		}

		private static TouchDispatcher s_Instance;

		[System.NonSerialized] private List<Entry> m_Entries = new List<Entry>();
		[System.NonSerialized] private List<ISingleTouchObserver> m_Bound = new List<ISingleTouchObserver>();
		[System.NonSerialized] private Touch m_Touch;

		public static TouchDispatcher Instance {
			get { return s_Instance; }
		}

		public void Add(ISingleTouchObserver observer, int priority, bool swallowTouches = true) {
			m_Entries.RemoveAll(e => e.Observer == observer);
			int index = m_Entries.FindIndex(e => e.Priority < priority);
			var entry = new Entry { Observer = observer, Priority = priority, Swallow = swallowTouches };
			if (index < 0) m_Entries.Add(entry); else m_Entries.Insert(index, entry);
		}

		public void Remove(ISingleTouchObserver observer) {
			m_Entries.RemoveAll(e => e.Observer == observer);
			m_Bound.Remove(observer);
		}

		private void Awake() {
			s_Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		private void OnDisable() {
			if (m_Touch != null) End(Touch.Phases.Cancelled);
		}

		private void Update() {
			Vector2 position = Input.mousePosition;
			if (m_Touch != null && Input.GetMouseButtonDown(0)) End(Touch.Phases.Ended);
			if (m_Touch == null && (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))) {
				Begin(position);
			} else if (m_Touch != null && position != m_Touch.Position) {
				m_Touch.Position = position;
				m_Touch.Phase = Touch.Phases.Moved;
				Dispatch(m_Touch);
			}
			if (m_Touch != null && (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))) End(Touch.Phases.Ended);
		}

		private void Begin(Vector2 position) {
			m_Touch = new Touch(position);
			m_Bound.Clear();
			foreach (var entry in m_Entries.ToArray()) {
				if (!m_Entries.Contains(entry)) continue;
				if (entry.Observer.OnTouchBegan(m_Touch)) {
					m_Bound.Add(entry.Observer);
					if (entry.Swallow) break;
				}
			}
			if (m_Bound.Count == 0) Dispatch(m_Touch);
		}

		private void End(Touch.Phases phase) {
			m_Touch.Phase = phase;
			Dispatch(m_Touch);
			m_Touch = null;
			m_Bound.Clear();
		}

		private void Dispatch(Touch touch) {
			if (m_Bound.Count > 0) {
				foreach (var observer in m_Bound.ToArray()) {
					if (!m_Bound.Contains(observer)) continue;
					if (touch.Phase == Touch.Phases.Moved) observer.OnTouchMoved(touch);
					else if (touch.Phase == Touch.Phases.Ended) observer.OnTouchEnded(touch);
					else if (touch.Phase == Touch.Phases.Cancelled) observer.OnTouchCancelled(touch);
				}
				return;
			}
			foreach (var entry in m_Entries.ToArray()) {
				var unbound = entry.Observer as IUnboundSingleTouchObserver;
				if (unbound == null || !m_Entries.Contains(entry)) continue;
				bool taken;
				if (touch.Phase == Touch.Phases.Began) taken = unbound.OnUnboundTouchBegan(touch);
				else if (touch.Phase == Touch.Phases.Moved) taken = unbound.OnUnboundTouchMoved(touch);
				else if (touch.Phase == Touch.Phases.Ended) taken = unbound.OnUnboundTouchEnded(touch);
				else taken = unbound.OnUnboundTouchCancelled(touch);
				if (taken && !touch.IsCancelledOrEnded) {
					m_Bound.Add(entry.Observer);
					if (entry.Swallow) break;
				}
			}
		}
	}
}
