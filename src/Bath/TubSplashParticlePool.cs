using UnityEngine;
using SagoUtils;

namespace JaltaRen.Bath
{
  /// <summary>
  /// Pool of reusable splash droplets.
  /// </summary>
  public class TubSplashParticlePool : AbstractComponentPool<TubSplashParticle>
  {
  }
}
