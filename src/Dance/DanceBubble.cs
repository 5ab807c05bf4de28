/*
 * Extends the tub bubble with a random animation frame on appearance. While in use, it is a member
 * of the nearest DepthGroup above it in the hierarchy. It joins that group on depool and leaves it
 * on repool.
 */
using System;
using SagoMesh;
using UnityEngine;
using SagoUtils;

using JaltaRen.Bath;
using JaltaRen.Utils;

namespace JaltaRen.Dance
{
  public class DanceBubble : TubBubble, IDepthGroupElement
  {
    #region api
    public MeshAnimator Animator
    {
      get
      {
        m_Animator = m_Animator ?? GetComponent<MeshAnimator>();
        return m_Animator;
      }
    }

    public DepthGroup DepthGroup { get; set; }
    #endregion

    #region protected
    protected override void Init()
    {
      base.Init();
      // Starting at a random frame keeps bubbles that appear together out of step.
      Animator.Jump(RandomFrame);
    }
    #endregion

    #region private
    private int RandomFrame
    {
      get
      {
        // The integer Range excludes the upper bound, so frames run 0 to Length - 1.
        return UnityEngine.Random.Range(0, Animator.Animation.Frames.Length);
      }
    }

    public override void OnDepool(IComponentPool pool)
    {
      base.OnDepool(pool);
      // The group is looked up on every depool rather than cached.
      DepthGroup = GetComponentInParent<DepthGroup>();
      DepthGroup.AddElement(this);
    }

    public override void OnRepool(IComponentPool pool)
    {
      base.OnRepool(pool);
      DepthGroup.RemoveElement(this);
    }

    /// <summary>
    /// Exposes the particle's cached Transform to DepthGroup through the interface.
    /// </summary>
    Transform IDepthGroupElement.Transform { get { return Transform; } }
    private MeshAnimator m_Animator;
    #endregion
  }
}
