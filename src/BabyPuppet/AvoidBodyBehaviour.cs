/*
 * Each update, pushes the torso end and both arm ends away from the target through the pull
 * controllers, by the pull controller's distance limit; the arms are also raised by that same
 * limit.
 */
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Leans the torso and lifts the arms away from Puppet.Target, harder with PanicLevel.
	/// </summary>
	public class AvoidBodyBehaviour : BodyBehaviour
	{
		[SerializeField] public float Strength = 0.2f;

		public override void ApplyUpdate()
		{
			base.ApplyUpdate();
			if (!Puppet.Target || !Puppet.Torso) return;
			Vector2 target = Puppet.Target.position;
			// Panic scales the pull from half to full: with Strength 0.2 and a pull strength of 1,
			// PanicLevel 0 gives 0.1 and PanicLevel 1 gives 0.2.
			float strength = Strength * Puppet.PullController.Strength * (0.5f + 0.5f * Puppet.PanicLevel);
			float limit = Puppet.PullController.DistanceLimit;
			Vector2 away = (Puppet.Torso.EndPoint - target).normalized * limit;
			if (Puppet.PullTorsoController) {
				Puppet.PullTorsoController.PullTowardPoint(Puppet.Torso.RestingEndPoint + away, strength);
			}
			foreach (BodyPartKey key in new[] { BodyPartKey.ArmLeft, BodyPartKey.ArmRight }) {
				BodyPart arm;
				if (Puppet.BodyPartsByKey.TryGetValue(key, out arm)) {
					PullPart(key, arm.RestingEndPoint + away + Vector2.up * limit, strength);
				}
			}
		}
	}
}
