using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Turns the head a little and shifts the face parts toward the look point: the last LookAt
	/// (held for LookAtHoldTime), else Puppet.Target, else straight ahead. The reach is the distance
	/// to the point over Puppet.TargetDistanceLimit, capped at 1 and scaled down by the expression's
	/// ClampRotation.
	/// </summary>
	public class LookController : MonoBehaviour
	{
		[SerializeField] public float MaxHeadRotation = 10;
		[SerializeField] public float MaxFaceOffset = 0.1f;
		[SerializeField] public float Speed = 8;
		[SerializeField] public float LookAtHoldTime = 0.5f;

		private Puppet m_Puppet;
		private Vector2 m_LookPoint;
		private float m_LookAtTime = float.NegativeInfinity;
		private Vector2 m_Look;

		private Puppet Puppet {
			get {
				if (!m_Puppet) m_Puppet = GetComponentInParent<Puppet>();
				return m_Puppet;
			}
		}

		public void LookAt(Vector2 point)
		{
			m_LookPoint = point;
			m_LookAtTime = Time.time;
		}

		public void ApplyUpdate()
		{
			Face face = Puppet.Face;
			if (!face) return;
			Vector2 look = Vector2.zero;
			bool hasPoint = Time.time - m_LookAtTime <= LookAtHoldTime;
			Vector2 point = m_LookPoint;
			if (!hasPoint && Puppet.Target) {
				point = Puppet.Target.position;
				hasPoint = true;
			}
			if (hasPoint) {
				float limit = Mathf.Max(Puppet.TargetDistanceLimit, 0.01f);
				float clamp = face.Expression ? Mathf.Clamp01(1 - face.Expression.ClampRotation) : 1;
				look = Vector2.ClampMagnitude((point - face.Position) / limit, 1) * clamp;
			}
			m_Look = Vector2.Lerp(m_Look, look, Mathf.Clamp01(Speed * Time.deltaTime));
			face.LookOffset = (Vector2)face.Transform.InverseTransformDirection(m_Look) * MaxFaceOffset;
			BodyPart head;
			if (Puppet.BodyPartsByKey.TryGetValue(BodyPartKey.Head, out head)) {
				head.LookRotation = -m_Look.x * MaxHeadRotation;
			}
		}
	}
}
