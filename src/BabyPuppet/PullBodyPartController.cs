using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Pulls a body part's end toward a point: strength is the fraction (0..1) of the way its pull
	/// rotation and stretch move this frame; the point is kept within PullController.DistanceLimit
	/// of the part's resting end. The pull controller lets the part spring back afterwards.
	/// </summary>
	public class PullBodyPartController : MonoBehaviour
	{
		private const float MaxStretch = 0.5f;

		private Puppet m_Puppet;

		private Puppet Puppet {
			get {
				if (!m_Puppet) m_Puppet = GetComponentInParent<Puppet>();
				return m_Puppet;
			}
		}

		public void PullPartTowardPoint(BodyPart part, Vector2 point, float strength)
		{
			Pull(part, point, strength, Puppet.PullController.DistanceLimit);
		}

		/// <summary>
		/// Pulls the part as if held at grabPoint and dragged to target.
		/// </summary>
		public void PullPartTowardPoint(BodyPart part, Vector2 grabPoint, Vector2 target, float strength)
		{
			Vector2 pivot = part.transform.position;
			Vector2 grab = grabPoint - pivot;
			if (grab.sqrMagnitude < 1e-6f) return;
			Vector2 to = target - pivot;
			Vector2 end = (Vector2)(Quaternion.Euler(0, 0, Angle(grab, to)) * (part.EndPoint - pivot)) * (to.magnitude / grab.magnitude);
			Pull(part, pivot + end, strength, Puppet.PullController.DistanceLimit);
		}

		internal static void Pull(BodyPart part, Vector2 point, float strength, float distanceLimit)
		{
			Vector2 pivot = part.transform.position;
			Vector2 rest = part.RestingEndPoint;
			Vector2 restEnd = rest - pivot;
			float length = restEnd.magnitude;
			if (length < 1e-4f) return;
			Vector2 end = rest + Vector2.ClampMagnitude(point - rest, distanceLimit) - pivot;
			float rotation = Angle(restEnd, end) - part.AnimRotation - part.LookRotation;
			float stretch = Mathf.Clamp(end.magnitude / length - 1 - part.AnimStretch, -MaxStretch, MaxStretch);
			float t = Mathf.Clamp01(strength);
			part.PullRotation += t * Mathf.DeltaAngle(part.PullRotation, rotation);
			part.PullStretch += t * (stretch - part.PullStretch);
		}

		private static float Angle(Vector2 from, Vector2 to)
		{
			return Mathf.Atan2(from.x * to.y - from.y * to.x, Vector2.Dot(from, to)) * Mathf.Rad2Deg;
		}
	}
}
