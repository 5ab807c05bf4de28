/*
 * Jiggles the puppet from the device gyro's user acceleration every frame: each body part is
 * pulled toward its end point shifted by the clamped acceleration, the torso through the torso
 * controller and legs at half strength.
 */
using UnityEngine;
using JaltaRen.BabyPuppet;

namespace JaltaRen.Activity
{
	public class BabyShaker : MonoBehaviour
	{
		private Puppet m_Puppet;

		public Puppet Puppet {
			get {
				m_Puppet = m_Puppet ?? GetComponentInChildren<Puppet>();
				return m_Puppet;
			}
		}

		protected virtual void Update()
		{
			ShakeBaby();
		}

		protected void ShakeBaby()
		{
			float strengthScaler = 0.2f * Puppet.PullController.Strength;
			float offsetLimit = 0.66f * Puppet.PullController.DistanceLimit;
			float maxMagnitude = 1f;
			Vector2 accel = Vector2.ClampMagnitude(Input.gyro.userAcceleration, maxMagnitude);
			foreach (var part in Puppet.BodyParts) {
				Vector2 endPoint = part.EndPoint + accel;
				Vector2 offset = endPoint - part.RestingEndPoint;
				if (offset.magnitude > offsetLimit) {
					// Past 0.66 of the pull distance limit the excess is added again along the
					// acceleration, e.g. offset 0.8 with limit 0.66 pushes a further 0.14.
					endPoint += accel.normalized * (offset.magnitude - offsetLimit);
				}
				if (part is Torso) {
					Puppet.PullTorsoController.PullTowardPoint(endPoint, strengthScaler);
				} else if (part is Leg) {
					Puppet.PullBodyPartController.PullPartTowardPoint(part, endPoint, strengthScaler * 0.5f);
				} else {
					Puppet.PullBodyPartController.PullPartTowardPoint(part, endPoint, strengthScaler);
				}
			}
		}
	}
}
