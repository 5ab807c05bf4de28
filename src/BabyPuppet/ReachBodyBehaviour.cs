/*
 * Each update runs the base update, then pulls both arms toward Puppet.Target with Strength and
 * the torso with TorsoStrength, both multiplied by the pull controller's Strength. With no target
 * it stops after the base update.
 */
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Reaches both arms, and leans the torso a little, toward Puppet.Target.
	/// </summary>
	public class ReachBodyBehaviour : BodyBehaviour
	{
		[SerializeField] public float Strength = 0.25f;
		[SerializeField] public float TorsoStrength = 0.1f;

		public override void ApplyUpdate()
		{
			base.ApplyUpdate();
			if (!Puppet.Target) return;
			Vector2 target = Puppet.Target.position;
			float strength = Strength * Puppet.PullController.Strength;
			PullPart(BodyPartKey.ArmLeft, target, strength);
			PullPart(BodyPartKey.ArmRight, target, strength);
			if (Puppet.Torso && Puppet.PullTorsoController) {
				Puppet.PullTorsoController.PullTowardPoint(target, TorsoStrength * Puppet.PullController.Strength);
			}
		}
	}
}
