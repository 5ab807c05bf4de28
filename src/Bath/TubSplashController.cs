/*
 * Sprays splash particles from an item that crosses the water fast enough. Items whose vertical
 * speed is below InputSpeedThreshold are ignored. The item's velocity is capped at
 * InputSpeedLimit, then fanned out over a row of particles spaced by item width. The particles are
 * placed and shaped just as in TubBubbleController and drawn from the child TubSplashParticlePool.
 */
using System;
using UnityEngine;

namespace JaltaRen.Bath
{
  public class TubSplashController : MonoBehaviour
  {
    #region implementation
    public void SplashItem(BathItem item)
    {
      // Only vertical speed counts, in either direction; with a threshold of 0 every item
      // splashes.
      if (Mathf.Abs(item.Velocity.y) < InputSpeedThreshold)
      {
        return;
      }
      // Capped once, so every particle in this splash shares the same input velocity.
      var inputVelocity = ClampedInputVelocity(item.Velocity);
      for (int count = NumParticlesForItem(item); count > 0; --count)
      {
        CreateParticleForItem(item, inputVelocity);
      }
    }
    #endregion

    #region on scene
    private TubSplashParticlePool ParticlePool
    {
      get
      {
        if (!m_ParticlePool)
        {
          m_ParticlePool = GetComponentInChildren<TubSplashParticlePool>();
        }
        return m_ParticlePool;
      }
    }

    private void Start()
    {
      ParticlePool.gameObject.SetActive(false);
    }
    #endregion

    #region config
    [SerializeField, Range(0, 0.1f)] public float InputSpeedThreshold;
    [SerializeField, Range(0.01f, 0.2f)] public float InputSpeedLimit;
    [SerializeField, Range(0, 1)] public float StrengthX;
    [SerializeField, Range(0, 1)] public float StrengthY;
    [SerializeField, Range(0, 1)] public float StrengthDeviation;
    [SerializeField, Range(0, 1)] public float Spread;
    [SerializeField, Range(0.01f, 0.1f)] public float Spacing;
    #endregion

    #region private
    private void CreateParticleForItem(BathItem item, Vector2 inputVelocity)
    {
      var positionOffset = RandomPositionOffset(item);
      var eulerOffset = EulerForPositionOffset(positionOffset);
      var position = item.Bottom + positionOffset * Vector2.right;
      var velocityDamping = RandomVelocityDamping();
      var velocity = velocityDamping * inputVelocity;
      velocity.x *= StrengthX;
      // Forces the vertical part upward; then the particle is tilted by -Spread × offset degrees,
      // leaning outward from the item's centre.
      velocity.y = StrengthY * Mathf.Abs(velocity.y);
      velocity = Quaternion.Euler(eulerOffset) * velocity;
      CreateParticle(position, velocity);
    }

    /// <summary>
    /// Nothing is returned; if Depool yields no particle, that particle is simply skipped.
    /// </summary>
    private void CreateParticle(Vector2 position, Vector2 velocity)
    {
      var particle = ParticlePool.Depool();
      if (particle)
      {
        particle.Position = position;
        particle.Velocity = velocity;
      }
    }

    private Vector3 EulerForPositionOffset(float offset)
    {
      return Spread * offset * Vector3.back;
    }

    private int NumParticlesForItem(BathItem item)
    {
      // Example: width 0.2 and Spacing 0.03 give ceil(6.67) = 7 particles.
      return Mathf.CeilToInt(item.Bounds.size.x / Spacing);
    }

    private float RandomPositionOffset(BathItem item)
    {
      return
        item.Bounds.extents.x *
        UnityEngine.Random.value *
        Mathf.Pow(-1f, UnityEngine.Random.Range(0, 2));
    }

    private float RandomVelocityDamping()
    {
      return UnityEngine.Random.Range(1 - StrengthDeviation, 1);
    }

    private Vector2 ClampedInputVelocity(Vector2 velocity)
    {
      // Comparing squared lengths avoids a square root. Example: limit 0.1 and velocity (0.3,
      // 0.4), length 0.5, become (0.06, 0.08), keeping the direction.
      if (velocity.sqrMagnitude > InputSpeedLimit * InputSpeedLimit)
      {
        velocity = InputSpeedLimit * velocity.normalized;
      }
      return velocity;
    }

    private TubSplashParticlePool m_ParticlePool;
    #endregion
  }
}
