/*
 * Drives a puppet toward a pose: whenever the target pose differs from the last applied one, or
 * forced application is on, each body parameter is scaled by intensity and sent to the animator
 * for its part. The pose's look offset becomes a point the puppet looks at. Clear drops both poses
 * and resets the body to rest. Animators are collected once from the puppet's children, keyed by
 * body part.
 */
using System.Collections.Generic;
using UnityEngine;

using JaltaRen.BabyPuppet;

namespace JaltaRen.Dance {
	public class PoseAdapter : MonoBehaviour {
		[SerializeField] public Pose TargetPose;
		[SerializeField, Range(0f, 1f)] public float Intensity;
		[SerializeField, Range(0f, 1f)] public float ClampLook;
		[SerializeField] public bool ForceApplyEachUpdate;

		private Dictionary<BodyPartKey, BodyPartAnimator> m_Animators;
		private Puppet m_Puppet;
		private Transform m_Transform;

		public Pose CurrentPose { get; private set; }

		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		public void ApplyPose(Pose pose) {
			if (pose) {
				foreach (var param in pose.BodyParameters) {
					ApplyBodyParameter(param, Intensity);
				}

				ApplyLookOffset(pose.LookOffset, Intensity);

				CurrentPose = pose;
			}
		}

		public void Clear() {
			CurrentPose = null;
			TargetPose = null;

			Puppet.BodyAnimator.ResetRestingState();
		}

		void Update() {
			if (ShouldApplyPose) {
				ApplyPose(TargetPose);
			}
		}

		Dictionary<BodyPartKey, BodyPartAnimator> Animators {
			get {
				m_Animators = m_Animators ?? FindAnimators();
				return m_Animators;
			}
		}

		public Puppet Puppet {
			get {
				m_Puppet = m_Puppet ?? GetComponentInChildren<Puppet>();
				return m_Puppet;
			}
		}

		bool ShouldApplyPose {
			get {
				// This is a reference comparison, so a new target is applied once and then skipped
				// until it changes.
				return ForceApplyEachUpdate || CurrentPose != TargetPose;
			}
		}

		void ApplyBodyParameter(PoseBodyParameter param, float intensity) {
			var animator = Animators[param.PartKey];

			float sign = param.Invert ? -1f : 1f;
			// For example, intensity 0.5, Amount 0.8 and Invert set give -0.4.
			float value = intensity * sign * param.Amount;
			bool resetOnSkipped = true;

			// Motion keys other than Swivel and Stretch are ignored.
			switch (param.MotionKey) {
			case BodyPartMotionKey.Swivel:
				animator.ApplySwivel(value, resetOnSkipped);
				break;

			case BodyPartMotionKey.Stretch:
				animator.ApplyStretch(value, resetOnSkipped);
				break;
			}
		}

		void ApplyLookOffset(PoseLookOffset target, float intensity) {
			// A ClampLook of 0 keeps the full distance, and a larger product of ClampLook and the
			// face's clamp rotation shrinks it, down to zero.
			var multiplier = Mathf.Clamp01(1.0f - ClampLook * Puppet.FaceExpression.ClampRotation);

			// Angle -1 maps to 180 degrees, 0 to 0 and 1 to -180, turned about the z axis from the
			// face's up direction.
			float angle = -180f * target.Angle;
			float distance = intensity * multiplier * target.Distance * Puppet.TargetDistanceLimit;

			var up = Puppet.Face.Transform.TransformDirection(Vector3.up);

			var direction = Quaternion.Euler(angle * Vector3.forward) * (distance * up);
			var position = Puppet.Face.Position + (Vector2)direction;

			Puppet.LookController.LookAt(position);
		}

		Dictionary<BodyPartKey, BodyPartAnimator> FindAnimators() {
			var dict = new Dictionary<BodyPartKey, BodyPartAnimator>();
			var animators = Puppet.GetComponentsInChildren<BodyPartAnimator>();
			foreach (var animator in animators) {
				// Dictionary.Add throws if two animators report the same body part key.
				dict.Add(animator.BodyPart.Key, animator);
			}
			return dict;
		}
	}

	[System.Serializable]
	public class PoseBodyParameter {
		[SerializeField, Range(-1f, 1f)] public float Amount;
		
		[SerializeField, HideInInspector] public bool Invert;
		[SerializeField, HideInInspector] public BodyPartKey PartKey;
		[SerializeField, HideInInspector] public BodyPartMotionKey MotionKey;
	}

	[System.Serializable]
	public class PoseLookOffset {
		[SerializeField, Range(-1f, 1f)] public float Angle; // Based off emoji clock angle where noon is -1 and midnight is 1
		[SerializeField, Range(-1f, 1f)] public float Distance;

	}
}
