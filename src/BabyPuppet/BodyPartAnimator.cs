/*
 * Scales -1..1 amounts by MaxSwivel degrees or by MaxStretch into its BodyPart's animation
 * offsets, so a swivel of 0.5 gives 15 degrees. With resetOnSkipped, the puppet's BodyAnimator
 * first puts every part to rest, once per frame.
 */
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Turns normalized motion amounts (-1..1) into its part's animation offsets.
	/// </summary>
	public class BodyPartAnimator : MonoBehaviour
	{
		[SerializeField] public float MaxSwivel = 30;
		[SerializeField] public float MaxStretch = 0.2f;

		private BodyPart m_BodyPart;

		public BodyPart BodyPart {
			get {
				if (!m_BodyPart) m_BodyPart = GetComponentInParent<BodyPart>();
				return m_BodyPart;
			}
		}

		public void ApplySwivel(float value, bool resetOnSkipped)
		{
			BeginPose(resetOnSkipped);
			// This overwrites AnimRotation, so the last swivel applied to a part in a frame wins.
			BodyPart.AnimRotation = value * MaxSwivel;
		}

		public void ApplyStretch(float value, bool resetOnSkipped)
		{
			BeginPose(resetOnSkipped);
			BodyPart.AnimStretch = value * MaxStretch;
		}

		private void BeginPose(bool resetOnSkipped)
		{
			if (!resetOnSkipped) return;
			Puppet puppet = GetComponentInParent<Puppet>();
			if (puppet && puppet.BodyAnimator) puppet.BodyAnimator.BeginPose();
		}
	}
}
