using System.Collections.Generic;
using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Plays a BodyAnimation on the puppet's BodyPartAnimators and puts the parts back to rest.
	/// </summary>
	public class BodyAnimator : MonoBehaviour
	{
		private Puppet m_Puppet;
		private Dictionary<BodyPartKey, BodyPartAnimator> m_Animators;
		private BodyAnimation m_Animation;
		private bool m_IsPlaying;
		private float m_Time;
		private float m_BatchTime = -1;

		private Puppet Puppet {
			get {
				if (!m_Puppet) m_Puppet = GetComponentInParent<Puppet>();
				return m_Puppet;
			}
		}

		private Dictionary<BodyPartKey, BodyPartAnimator> Animators {
			get {
				if (m_Animators == null) {
					m_Animators = new Dictionary<BodyPartKey, BodyPartAnimator>();
					foreach (BodyPartAnimator animator in Puppet.GetComponentsInChildren<BodyPartAnimator>(true)) {
						m_Animators[animator.BodyPart.Key] = animator;
					}
				}
				return m_Animators;
			}
		}

		public void SetAnimation(BodyAnimation animation)
		{
			m_Animation = animation;
			m_Time = 0;
		}

		public void Play()
		{
			m_Time = 0;
			m_IsPlaying = true;
		}

		public void Stop()
		{
			m_IsPlaying = false;
		}

		public void ApplyUpdate()
		{
			if (!m_IsPlaying || !m_Animation) return;
			m_Time += Time.deltaTime;
			float duration = Mathf.Max(m_Animation.Duration, 0.0001f);
			float t = m_Animation.Loop ? Mathf.Repeat(m_Time, duration) : Mathf.Min(m_Time, duration);
			foreach (BodyAnimation.Track track in m_Animation.Tracks) {
				BodyPartAnimator animator;
				if (track.Curve == null || !Animators.TryGetValue(track.PartKey, out animator)) continue;
				if (track.MotionKey == BodyPartMotionKey.Swivel) {
					animator.ApplySwivel(track.Curve.Evaluate(t), false);
				} else {
					animator.ApplyStretch(track.Curve.Evaluate(t), false);
				}
			}
			if (!m_Animation.Loop && m_Time >= duration) m_IsPlaying = false;
		}

		public void ResetRestingState()
		{
			foreach (BodyPart part in Puppet.BodyParts) {
				part.AnimRotation = 0;
				part.AnimStretch = 0;
			}
		}

		/// <summary>
		/// The first motion applied with resetOnSkipped in a frame puts every part to rest, so motions
		/// that the frame's pose skips do not keep an old value.
		/// </summary>
		internal void BeginPose()
		{
			if (m_BatchTime == Time.time) return;
			m_BatchTime = Time.time;
			ResetRestingState();
		}
	}
}
