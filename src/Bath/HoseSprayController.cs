/*
 * Sprays water particles from the hose nozzle while it is held. A trigger value eases toward one
 * while grabbed and back to zero afterwards, and on frames where it is above TriggerThreshold a
 * pooled particle is placed at the nozzle's bottom with its velocity turned by a random angle.
 * SplashAt is a separate entry point that places two small upward particles from the same pool.
 */
using System;
using SagoUtils;
using SagoTouch;
using JaltaRen.BabyPuppet;
using JaltaRen.Utils;
using UnityEngine;

namespace JaltaRen.Bath
{
	public class HoseSprayController : MonoBehaviour
	{
		[Header("Nozzle")]
		[SerializeField] public HoseNozzle Nozzle;

		[Header("Trigger")]
		[Range (0, 1)]
		[SerializeField] public float TriggerResponse;
		[Range (0, 1)]
		[SerializeField] public float TriggerThreshold;
		[Range (1, 3)]
		[SerializeField] public int FramesBetweenParticles;

		[Header("Motion")]
		[Range (0, 30)]
		[SerializeField] public float SpreadAngle;
		[Range (0, 0.2f)]
		[SerializeField] public float SpreadDistance;

		private HoseSprayParticlePool m_ParticlePool;
		public HoseSprayParticlePool ParticlePool {
			get {
				if (!m_ParticlePool) {
					m_ParticlePool = GetComponentInChildren<HoseSprayParticlePool>();
				}
				return m_ParticlePool;
			}
		}

		private float TriggerValue { get; set; }

		private void Start ()
		{
			ParticlePool.gameObject.SetActive(false);
		}

		private void Update ()
		{
			UpdateTriggerValue();
			Spray();
		}

		private void UpdateTriggerValue()
		{
			// The trigger eases toward 1 while held and toward 0 when let go, at TriggerResponse a
			// frame, so spray starts and stops gradually.
			float target = Nozzle.IsGrabbed ? 1 : 0;
			float remaining = target - TriggerValue;
			TriggerValue += TriggerResponse * remaining;
		}

		private void Spray()
		{
			if (TriggerValue > TriggerThreshold && ShouldSpray) {
				CreateSprayParticle();
			}
		}

		private void CreateSprayParticle()
		{
			// One random factor between -1 and 1 drives both the angle and the sideways offset, so
			// the two scale together.
			float randomFactor = MathUtil.RandomSign() * UnityEngine.Random.value;
			HoseSprayParticle particle = ParticlePool.Depool();
			if (particle) {
				particle.Velocity = (Vector2) (Quaternion.Euler(randomFactor * SpreadAngle * Vector3.forward) * particle.Velocity);
				// Start position is one velocity step past the shifted nozzle bottom.
				particle.Position = Nozzle.Bottom + randomFactor * SpreadDistance * Vector2.right + particle.Velocity;
			}
		}

		public void SplashAt (Vector2 point)
		{
			CreateSplashParticleNear(point);
			CreateSplashParticleNear(point);
		}

		private void CreateSplashParticleNear (Vector2 point)
		{
			// Length between 0.015 and 0.03, at up to 45 degrees either side of straight up.
			float distance = 0.03f * UnityEngine.Random.Range(0.5f, 1f);
			float angle = MathUtil.RandomSign() * 45f * UnityEngine.Random.value;
			Vector2 velocity = (Vector2) (Quaternion.Euler(angle * Vector3.forward) * Vector2.up * distance);

			HoseSprayParticle particle = ParticlePool.Depool();
			if (particle) {
				particle.Position = point;
				particle.Velocity = velocity;
			}
		}

		private bool ShouldSpray {
			// While held, particles appear only on frames whose count is a multiple of
			// FramesBetweenParticles, e.g. every second frame for 2; once released, every frame
			// until the trigger falls below the threshold.
			get { return !Nozzle.IsGrabbed || Time.frameCount % FramesBetweenParticles == 0; }
		}
	}
}
