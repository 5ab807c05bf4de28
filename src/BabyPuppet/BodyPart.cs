/*
 * Captures the part's pose once as its rest, then rebuilds rotation and y scale from that rest
 * every LateUpdate. Because of this, the offset fields are absolute values for each frame rather
 * than amounts that accumulate.
 */
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// A segment of the puppet: pivot at the transform, end along its local up. Each LateUpdate it
	/// poses its transform from the resting rotation and scale plus the animation, pull and look offsets.
	/// </summary>
	public class BodyPart : MonoBehaviour
	{
		[SerializeField] public BodyPartKey Key;
		[SerializeField] public float LocalLength = 0.5f;

		public float AnimRotation;
		public float PullRotation;
		public float LookRotation;
		public float AnimStretch;
		public float PullStretch;

		private bool m_HasRest;
		private float m_LocalRestingRotation;
		private Vector3 m_RestingPosition;
		private Vector3 m_RestingScale;
		private Transform m_Transform;

		public Transform Transform {
			get {
				if (!m_Transform) m_Transform = GetComponent<Transform>();
				return m_Transform;
			}
		}

		/// <summary>
		/// Setting it captures the rest first, so a later Rest call cannot overwrite the new value.
		/// </summary>
		public float LocalRestingRotation {
			get { Rest(); return m_LocalRestingRotation; }
			set { Rest(); m_LocalRestingRotation = value; }
		}

		public Vector2 EndPoint {
			get { return Transform.TransformPoint(Vector3.up * LocalLength); }
		}

		public Vector2 RestingEndPoint {
			get {
				Rest();
				// This uses the captured rest values, not the current transform, so animation and
				// pull do not move it; the parent's current transform maps it to world space.
				Vector3 end = m_RestingPosition + Quaternion.Euler(0, 0, m_LocalRestingRotation) * (Vector3.up * LocalLength * m_RestingScale.y);
				Transform parent = Transform.parent;
				return parent ? parent.TransformPoint(end) : end;
			}
		}

		private void Rest()
		{
			if (m_HasRest) return;
			m_HasRest = true;
			// DeltaAngle maps the 0..360 euler z into -180..180, so 350 becomes -10 and the
			// offsets add to a signed angle.
			m_LocalRestingRotation = Mathf.DeltaAngle(0, Transform.localEulerAngles.z);
			m_RestingPosition = Transform.localPosition;
			m_RestingScale = Transform.localScale;
		}

		protected virtual void Awake()
		{
			Rest();
		}

		protected virtual void LateUpdate()
		{
			Rest();
			Transform.localRotation = Quaternion.Euler(0, 0, m_LocalRestingRotation + AnimRotation + PullRotation + LookRotation);
			Vector3 scale = m_RestingScale;
			// Stretch scales only y: AnimStretch 0.1 plus PullStretch 0.1 makes y 1.2 times its
			// rest, and a sum of -1 gives zero height.
			scale.y *= 1 + AnimStretch + PullStretch;
			Transform.localScale = scale;
		}
	}
}
