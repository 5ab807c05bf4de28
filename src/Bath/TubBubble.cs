/*
 * Makes a pooled splash particle that grows in from nothing, drifts upward against resistance, and
 * shrinks away once its randomized lifetime ends. It plugs into the Init and per-frame hooks of
 * TubSplashParticle. It replaces the falling-below-the-floor rule with a time-and-size rule.
 */
using System;
using UnityEngine;
using SagoUtils;

namespace JaltaRen.Bath
{
  public class TubBubble : TubSplashParticle
  {
    #region constructors
    #endregion

    #region api
    public float TargetScale { get; set; }
    public float LifeTime { get; set; }
    #endregion

    #region protected
    [Header("Lift")]
    [SerializeField, Range(0, 0.001f)] public float Lift;
    [SerializeField, Range(0, 1)] public float LiftDeviation;

    [Header("Resistance")]
    [SerializeField, Range(0, 1)] public float Resistance;

    [Header("Duration")]
    [SerializeField, Range(0.1f, 5)] public float Duration;
    [SerializeField, Range(0, 1)] public float DurationDeviation;

    protected override void Init()
    {
      base.Init();
      // The base Init has just picked a random BaseScale; it becomes the target and the real scale
      // restarts at zero, so the bubble grows in.
      TargetScale = BaseScale;
      BaseScale = 0;
      ApplyScale();
      // Example: Lift 0.0005, LiftDeviation 0.5, random value 0.4 and a sign of -1 give 0.0005 ×
      // 0.8 = 0.0004.
      LiftStrength = Lift * (1 + MathUtil.RandomSign() * LiftDeviation * UnityEngine.Random.value);
      LifeTime = Duration * (1 + MathUtil.RandomSign() * DurationDeviation * UnityEngine.Random.value);
      StartTime = Time.time;
    }

    protected override void UpdateScale()
    {
      UpdateBaseScale();
      base.UpdateScale();
    }

    private void UpdateBaseScale()
    {
      // Closes 20% of the remaining gap each frame: from 0 toward 1 it goes 0.2, 0.36, 0.488. The
      // rate is per frame, not per second.
      BaseScale += ScaleResponse * (TargetScale - BaseScale);
    }

    private float ScaleResponse
    {
      get
      {
        return 0.2f;
      }
    }

    protected override void UpdatePosition()
    {
      // Lift is added before resistance, so resistance damps it too; the base step then adds
      // gravity and moves the bubble.
      ApplyLift();
      ApplyResistance();
      base.UpdatePosition();
    }

    private void ApplyResistance()
    {
      // Resistance 0.1 keeps 90% of the velocity each frame.
      Velocity *= Mathf.Clamp01(1 - Resistance);
    }

    private void ApplyLift()
    {
      Velocity += LiftStrength * Vector2.up;
    }

    /// <summary>
    /// Bubbles are never repooled for falling below Floor. After LifeTime the target drops to 0,
    /// and the bubble is returned only once its shrinking scale is under 0.01.
    /// </summary>
    protected override void UpdateRepool()
    {
      var elapsedTime = Time.time - StartTime;
      if (elapsedTime > LifeTime)
      {
        TargetScale = 0;
        if (BaseScale < 0.01f)
        {
          Pool.Repool(this);
        }
      }
    }
    #endregion

    #region private
    private float LiftStrength { get; set; }
    private float StartTime { get; set; }
    #endregion
  }
}
