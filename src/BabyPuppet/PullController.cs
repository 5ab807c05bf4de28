using System.Collections.Generic;
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// The touch side of the puppet. A touch that begins on a body part grabs it (OnGrabPuppet) and
	/// drags it toward the finger while held; the end of the touch releases it (OnReleasePuppet),
	/// and a tap also pokes (OnPokePuppet). Each frame every part's pull offsets spring back to rest.
	/// </summary>
	public class PullController : MonoBehaviour, ISingleTouchObserver
	{
		private const int TouchPriority = 50;
		private const float TouchPadding = 0.1f;

		[SerializeField] public float Strength = 1;
		[SerializeField] public float DistanceLimit = 0.5f;
		[SerializeField] public float Stiffness = 8;

		private Puppet m_Puppet;
		private Touch m_Touch;
		private BodyPart m_Part;
		private Vector3 m_LocalGrabPoint;

		private Puppet Puppet {
			get {
				if (!m_Puppet) m_Puppet = GetComponentInParent<Puppet>();
				return m_Puppet;
			}
		}

		/// <summary>
		/// The part under the touch, the front-most (nearest the camera, then last in the hierarchy);
		/// padded widens each part's bounds by a finger's margin.
		/// </summary>
		public BodyPart HitTest(Touch touch, bool padded)
		{
			Vector2 point = TouchPoint(touch);
			float pad = padded ? TouchPadding : 0;
			BodyPart hit = null;
			float hitZ = float.PositiveInfinity;
			foreach (Renderer renderer in Puppet.GetComponentsInChildren<Renderer>()) {
				BodyPart part = renderer.GetComponentInParent<BodyPart>();
				if (!part || !renderer.enabled) continue;
				Bounds bounds = renderer.bounds;
				if (point.x < bounds.min.x - pad || point.x > bounds.max.x + pad || point.y < bounds.min.y - pad || point.y > bounds.max.y + pad) continue;
				float z = renderer.transform.position.z;
				if (z <= hitZ) {
					hit = part;
					hitZ = z;
				}
			}
			return hit;
		}

		public void ApplyUpdate()
		{
			float keep = Mathf.Exp(-Stiffness * Time.deltaTime);
			foreach (BodyPart part in Puppet.BodyParts) {
				part.PullRotation *= keep;
				part.PullStretch *= keep;
			}
			if (m_Touch != null && m_Part) {
				Puppet.PullBodyPartController.PullPartTowardPoint(m_Part, m_Part.transform.TransformPoint(m_LocalGrabPoint), TouchPoint(m_Touch), Strength);
			}
		}

		public bool OnTouchBegan(Touch touch)
		{
			if (m_Touch != null) return false;
			BodyPart part = HitTest(touch, true);
			if (!part) return false;
			m_Touch = touch;
			m_Part = part;
			m_LocalGrabPoint = part.transform.InverseTransformPoint(TouchPoint(touch));
			foreach (IPuppetObserver observer in Observers) observer.OnGrabPuppet(Puppet, touch);
			return true;
		}

		public void OnTouchMoved(Touch touch)
		{
		}

		public void OnTouchEnded(Touch touch)
		{
			if (touch != m_Touch) return;
			m_Touch = null;
			m_Part = null;
			foreach (IPuppetObserver observer in Observers) observer.OnReleasePuppet(Puppet, touch);
			if (touch.IsTap) {
				foreach (IPuppetObserver observer in Observers) observer.OnPokePuppet(Puppet);
			}
		}

		public void OnTouchCancelled(Touch touch)
		{
			if (touch != m_Touch) return;
			m_Touch = null;
			m_Part = null;
			foreach (IPuppetObserver observer in Observers) observer.OnReleasePuppet(Puppet, touch);
		}

		private List<IPuppetObserver> Observers {
			get { return new List<IPuppetObserver>(Puppet.Observers); }
		}

		private static Vector2 TouchPoint(Touch touch)
		{
			return Camera.main.ScreenToWorldPoint(touch.Position);
		}

		private void OnEnable()
		{
			if (TouchDispatcher.Instance) TouchDispatcher.Instance.Add(this, TouchPriority, true);
		}

		private void OnDisable()
		{
			if (TouchDispatcher.Instance) TouchDispatcher.Instance.Remove(this);
			m_Touch = null;
			m_Part = null;
		}
	}
}
