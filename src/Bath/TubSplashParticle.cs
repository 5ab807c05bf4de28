/*
 * Moves a pooled particle in fixed per-frame steps. Each Update advances time, squishes the scale,
 * adds gravity then velocity, and repools the particle once it drops below Floor. The pool calls
 * OnDepool, which stores the pool and runs Init to randomize size and squish. OnRepool resets the
 * local position. Subclasses override Init and the three update hooks to change these steps.
 */
using UnityEngine;
using SagoUtils;

namespace JaltaRen.Bath
{
  public class TubSplashParticle : MonoBehaviour, IComponentPoolElement
  {
    #region api
    public Vector2 Position
    {
      get
      {
        return Transform.position;
      }
      set
      {
        // Keeps the current z, so setting a 2D position never changes depth.
        Transform.position = (Vector3)value + Transform.position.z * Vector3.forward;
      }
    }

    public Transform Transform
    {
      get
      {
        if (m_Transform == null)
        {
          m_Transform = GetComponent<Transform>();
        }
        return m_Transform;
      }
    }

    /// <summary>
    /// Measured in world units per frame: it is added to Position without Time.deltaTime, and so is
    /// Gravity, so motion speeds up with frame rate.
    /// </summary>
    public Vector2 Velocity { get; set; }
    #endregion

    #region protected
    [Header("Gravity")]
    [SerializeField, Range(0, 0.01f)]
    public float Gravity;

    [Header("Scale")]
    [SerializeField, Range(0.1f, 2)]
    public float Scale;

    [SerializeField, Range(0, 1)]
    public float ScaleDeviation;

    [Header("Squish")]
    [SerializeField, Range(0, 1)]
    public float SquishAmount;

    [SerializeField, Range(0.2f, 1)]
    public float SquishPeriod;

    [SerializeField, Range(0, 1)]
    public float SquishPeriodDeviation;

    [Header("Floor")]
    [SerializeField, Range(-1.5f, 0)]
    public float Floor;

    protected float BaseScale { get; set; }

    protected float ElapsedTime { get; set; }
    protected float SquishFactor { get; set; }
    protected float SquishPhase { get; set; }
    protected float SquishDuration { get; set; }

    protected IComponentPool Pool { get; set; }

    /// <summary>
    /// Repooling runs last, so a particle that crosses the floor still moves that frame.
    /// </summary>
    protected virtual void Update()
    {
      ElapsedTime += Time.deltaTime;
      UpdateScale();
      UpdatePosition();
      UpdateRepool();
    }

    public virtual void OnDepool(IComponentPool pool)
    {
      // The pool is stored before Init so UpdateRepool can return the particle.
      Pool = pool;
      Init();
    }

    public virtual void OnRepool(IComponentPool pool)
    {
      Transform.localPosition = Vector3.zero;
    }

    protected virtual void Init()
    {
      BaseScale = RandomBaseScale();
      ElapsedTime = 0;
      SquishFactor = 1;
      SquishDuration = RandomSquishDuration();
      SquishPhase = RandomSquishPhase();
      ApplyScale();
    }

    protected float RandomBaseScale()
    {
      // Example: Scale 1, ScaleDeviation 0.2 and random value 0.5 give 1.1 or 0.9 depending on the
      // sign.
      return Scale * (1 + MathUtil.RandomSign() * ScaleDeviation * Random.value);
    }

    protected float RandomSquishDuration()
    {
      return SquishPeriod * (1 + MathUtil.RandomSign() * SquishPeriodDeviation * Random.value);
    }

    protected float RandomSquishPhase()
    {
      return Random.Range(0, 1.0f);
    }

    protected virtual void UpdateScale()
    {
      UpdateSquishFactor();
      ApplyScale();
    }

    protected void UpdateSquishFactor()
    {
      // SquishPhase offsets the wave by up to one cycle; SquishAmount 0.3 makes the factor swing
      // between 0.7 and 1.3.
      var phaseAngle = (SquishPhase + ElapsedTime / SquishDuration) * TAU;
      SquishFactor = 1 + SquishAmount * Mathf.Sin(phaseAngle);
    }

    protected void ApplyScale()
    {
      // Dividing x and multiplying y keeps area steady: factor 1.25 on base 1 gives (0.8, 1.25). A
      // factor of 0, possible when SquishAmount is 1, is skipped to avoid dividing by zero.
      Vector3 scale = BaseScale * Vector2.one;
      if (SquishFactor != 1 && SquishFactor != 0)
      {
        scale.x /= SquishFactor;
        scale.y *= SquishFactor;
      }
      Transform.localScale = scale;
    }

    protected virtual void UpdatePosition()
    {
      ApplyGravity();
      ApplyVelocity();
    }

    protected void ApplyGravity()
    {
      Velocity -= Gravity * Vector2.up;
    }

    protected void ApplyVelocity()
    {
      Position += Velocity;
    }

    protected virtual void UpdateRepool()
    {
      // Floor is a world y; subclasses such as TubBubble replace this rule.
      if (Position.y < Floor)
      {
        Pool.Repool(this);
      }
    }
    #endregion

    #region private
    private const float TAU = 2 * Mathf.PI;
    private Transform m_Transform;
    #endregion
  }
}
