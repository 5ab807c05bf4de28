/*
 * Places pooled splash particles at randomly jittered points near a given position.
 */
using System;
using SagoUtils;
using SagoTouch;
using JaltaRen.BabyPuppet;
using JaltaRen.Utils;
using UnityEngine;

namespace JaltaRen.Bath
{
	public class HoseSplashController : MonoBehaviour
	{
		[Range (0, 0.2f)]
		[SerializeField] public float SpreadX;
		[Range (0, 0.2f)]
		[SerializeField] public float SpreadY;

		private HoseSplashParticlePool m_ParticlePool;
		private HoseSplashParticlePool ParticlePool {
			get {
				if (!m_ParticlePool) {
					m_ParticlePool = GetComponentInChildren<HoseSplashParticlePool>();
				}
				return m_ParticlePool;
			}
		}

		private void Start ()
		{
			ParticlePool.gameObject.SetActive(false);
		}

		public void SplashAt (Vector2 point)
		{
			CreateParticleNear(point);
		}

		private void CreateParticleNear (Vector2 point)
		{

			Vector2 center = point;
			// Each axis is moved by up to SpreadX or SpreadY either way, e.g. SpreadX 0.1 keeps x
			// within 0.1 of the point.
			center.x += MathUtil.RandomSign() * UnityEngine.Random.value * SpreadX;
			center.y += MathUtil.RandomSign() * UnityEngine.Random.value * SpreadY;

			HoseSplashParticle particle = ParticlePool.Depool();
			// Nothing is placed when Depool returns no particle.
			if (particle) {
				particle.Position = center;
			}
		}
	}
}
