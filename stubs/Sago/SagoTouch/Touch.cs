// Stand-in for SagoTouch's Touch, its observer interfaces and CameraUtils: one live Touch per press.
using UnityEngine;

namespace SagoTouch {
	public class Touch {
		internal enum Phases { Began, Moved, Ended, Cancelled }

		internal Phases Phase;
		internal Vector2 StartPosition;
		internal bool HasMoved;
		private Vector2 m_Position;

		internal Touch(Vector2 position) {
			StartPosition = m_Position = position;
		}

		public Vector2 Position {
			get { return m_Position; }
			internal set {
				m_Position = value;
				if ((value - StartPosition).magnitude > 20f) HasMoved = true;
			}
		}

		public bool IsTap {
			get { return Phase == Phases.Ended && !HasMoved; }
		}

		public bool IsCancelledOrEnded {
			get { return Phase == Phases.Ended || Phase == Phases.Cancelled; }
		}
	}

	public interface ISingleTouchObserver {
		bool OnTouchBegan(Touch touch);
		void OnTouchMoved(Touch touch);
		void OnTouchEnded(Touch touch);
		void OnTouchCancelled(Touch touch);
	}

	public interface IUnboundSingleTouchObserver {
		bool OnUnboundTouchBegan(Touch touch);
		bool OnUnboundTouchMoved(Touch touch);
		bool OnUnboundTouchEnded(Touch touch);
		bool OnUnboundTouchCancelled(Touch touch);
	}

	public static class CameraUtils {
		public static Vector3 TouchToWorldPoint(Touch touch, Transform transform, UnityEngine.Camera camera) {
			Vector3 point = touch.Position;
			point.z = transform.position.z - camera.transform.position.z;
			return camera.ScreenToWorldPoint(point);
		}
	}
}
