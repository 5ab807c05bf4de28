// Stand-in for SagoTouch's TouchArea, ITouchAreaObserver and TouchAreaObserver: hit-tests mesh bounds through a camera.
using System;
using UnityEngine;

namespace SagoTouch {
	public interface ITouchAreaObserver {
		void OnTouchDown(TouchArea touchArea, Touch touch);
		void OnTouchEnter(TouchArea touchArea, Touch touch);
		void OnTouchExit(TouchArea touchArea, Touch touch);
		void OnTouchUp(TouchArea touchArea, Touch touch);
		void OnTouchCancelled(TouchArea touchArea, Touch touch);
	}

	public class TouchArea : MonoBehaviour, ISingleTouchObserver, IUnboundSingleTouchObserver {
		[SerializeField] private UnityEngine.Camera m_Camera;
		[SerializeField] private int m_Priority;
		[SerializeField] private bool m_TouchAnywhere;
		[SerializeField] private bool m_PassTouchesThrough;
		[SerializeField] private bool m_UseUnboundTouches;

		[NonSerialized] private Touch m_Touch;
		[NonSerialized] private bool m_IsInside;
		[NonSerialized] private bool m_IsRegistered;

		// World bounds of the meshes on this object and its active children, else of its 2D collider.
		public Bounds Bounds {
			get { return SagoMesh.MeshBounds.Of(gameObject); }
		}

		public UnityEngine.Camera Camera {
			get { return m_Camera ? m_Camera : UnityEngine.Camera.main; }
			set { m_Camera = value; }
		}

		public int Priority {
			get { return m_Priority; }
			set { m_Priority = value; Register(); }
		}

		public bool TouchAnywhere {
			get { return m_TouchAnywhere; }
			set { m_TouchAnywhere = value; }
		}

		public bool PassTouchesThrough {
			get { return m_PassTouchesThrough; }
			set { m_PassTouchesThrough = value; Register(); }
		}

		public bool UseUnboundTouches {
			get { return m_UseUnboundTouches; }
			set { m_UseUnboundTouches = value; }
		}

		private void OnEnable() {
			m_IsRegistered = true;
			Register();
		}

		private void OnDisable() {
			m_IsRegistered = false;
			if (TouchDispatcher.Instance) TouchDispatcher.Instance.Remove(this);
			m_Touch = null;
		}

		private void Register() {
			if (m_IsRegistered && TouchDispatcher.Instance) TouchDispatcher.Instance.Add(this, m_Priority, !m_PassTouchesThrough);
		}

		private bool HitTest(Touch touch) {
			if (m_TouchAnywhere) return true;
			var camera = Camera;
			if (!camera) return false;
			Vector3 point = camera.ScreenToWorldPoint(touch.Position);
			var bounds = Bounds;
			return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
		}

		private void Notify(Action<ITouchAreaObserver> call) {
			foreach (var observer in GetComponents<ITouchAreaObserver>()) call(observer);
		}

		public bool OnTouchBegan(Touch touch) {
			if (m_Touch != null || !HitTest(touch)) return false;
			m_Touch = touch;
			m_IsInside = true;
			Notify(o => o.OnTouchDown(this, touch));
			return true;
		}

		public void OnTouchMoved(Touch touch) {
			if (touch != m_Touch) return;
			bool inside = HitTest(touch);
			if (inside == m_IsInside) return;
			m_IsInside = inside;
			if (inside) Notify(o => o.OnTouchEnter(this, touch));
			else Notify(o => o.OnTouchExit(this, touch));
		}

		public void OnTouchEnded(Touch touch) {
			if (touch != m_Touch) return;
			m_Touch = null;
			Notify(o => o.OnTouchUp(this, touch));
		}

		public void OnTouchCancelled(Touch touch) {
			if (touch != m_Touch) return;
			m_Touch = null;
			Notify(o => o.OnTouchCancelled(this, touch));
		}

		public bool OnUnboundTouchBegan(Touch touch) {
			return false;
		}

		public bool OnUnboundTouchMoved(Touch touch) {
			if (!m_UseUnboundTouches || m_Touch != null || !HitTest(touch)) return false;
			m_Touch = touch;
			m_IsInside = true;
			Notify(o => o.OnTouchEnter(this, touch));
			return true;
		}

		public bool OnUnboundTouchEnded(Touch touch) {
			return false;
		}

		public bool OnUnboundTouchCancelled(Touch touch) {
			return false;
		}
	}

	public class TouchAreaObserver : MonoBehaviour, ITouchAreaObserver {
		public Action<TouchArea, Touch> TouchDownDelegate { get; set; }
		public Action<TouchArea, Touch> TouchUpDelegate { get; set; }

		public void OnTouchDown(TouchArea touchArea, Touch touch) {
			if (TouchDownDelegate != null) TouchDownDelegate(touchArea, touch);
		}

		public void OnTouchEnter(TouchArea touchArea, Touch touch) {
		}

		public void OnTouchExit(TouchArea touchArea, Touch touch) {
		}

		public void OnTouchUp(TouchArea touchArea, Touch touch) {
			if (TouchUpDelegate != null) TouchUpDelegate(touchArea, touch);
		}

		public void OnTouchCancelled(TouchArea touchArea, Touch touch) {
		}
	}
}
