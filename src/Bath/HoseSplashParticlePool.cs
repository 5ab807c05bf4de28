/*
 * Pool of hose splash particles; all behaviour comes from AbstractComponentPool.
 */
using SagoUtils;
using SagoTouch;
using JaltaRen.BabyPuppet;
using UnityEngine;

namespace JaltaRen.Bath
{
	public class HoseSplashParticlePool : AbstractComponentPool<HoseSplashParticle>
	{

	}
}
