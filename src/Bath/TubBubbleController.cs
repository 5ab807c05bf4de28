/*
 * Turns an item's movement into a row of bubbles. The item's width over Spacing sets how many
 * bubbles are made. Each bubble is placed at a random point along the item's bottom and given a
 * damped, reshaped copy of the item's velocity, tilted by how far off-centre it sits. Bubbles come
 * from the child TubBubblePool.
 */
using System;
using UnityEngine;

namespace JaltaRen.Bath
{
  public class TubBubbleController : MonoBehaviour
  {
    #region implementation
    /// <summary>
    /// Position and velocity are set only when Depool yields a live bubble; the result is returned
    /// unchecked, so callers must test it.
    /// </summary>
    public TubBubble CreateBubble(Vector2 position, Vector2 velocity)
    {
      var bubble = BubblePool.Depool();
      if (bubble)
      {
        bubble.Position = position;
        bubble.Velocity = velocity;
      }
      return bubble;
    }

    public void SplashItem(BathItem item)
    {
      var inputVelocity = item.Velocity;
      for (int count = NumBubblesForItem(item); count > 0; --count)
      {
        CreateBubbleForItem(item, inputVelocity);
      }
    }
    #endregion

    #region on scene
    private TubBubblePool BubblePool
    {
      get
      {
        if (!m_BubblePool)
        {
          m_BubblePool = GetComponentInChildren<TubBubblePool>();
        }
        return m_BubblePool;
      }
    }

    private void Start()
    {
      // Switches the pool's GameObject off once; CreateBubble keeps depooling from it afterwards.
      BubblePool.gameObject.SetActive(false);
    }
    #endregion

    #region config
    [SerializeField, Range(0, 2)] public float StrengthX;
    [SerializeField, Range(0, 2)] public float StrengthY;
    [SerializeField, Range(0, 1)] public float StrengthDeviation;
    [SerializeField, Range(0, 1)] public float Spread;
    [SerializeField, Range(0.01f, 0.1f)] public float Spacing;
    #endregion

    #region private
    private void CreateBubbleForItem(BathItem item, Vector2 inputVelocity)
    {
      var positionOffset = RandomPositionOffset(item);
      var eulerOffset = EulerForPositionOffset(positionOffset);
      // The bubble starts at the item's bottom, shifted sideways by the offset.
      var position = item.Bottom + positionOffset * Vector2.right;
      var velocityDamping = RandomVelocityDamping();
      var velocity = velocityDamping * inputVelocity;
      velocity.x *= StrengthX;
      // The absolute value sends bubbles upward even when the item is falling.
      velocity.y = StrengthY * Mathf.Abs(velocity.y);
      // Rotates about z by -Spread × offset degrees, so a bubble right of centre leans further
      // right. Example: Spread 1 and offset 0.3 give -0.3 degrees.
      velocity = Quaternion.Euler(eulerOffset) * velocity;
      CreateBubble(position, velocity);
    }

    private Vector3 EulerForPositionOffset(float offset)
    {
      return Spread * offset * Vector3.back;
    }

    private int NumBubblesForItem(BathItem item)
    {
      // Example: width 0.25 and Spacing 0.05 give 5 bubbles; an item of zero width gives none.
      return Mathf.CeilToInt(item.Bounds.size.x / Spacing);
    }

    /// <summary>
    /// (-1) raised to 0 or 1 picks a random side, so the offset stays within half the item's width
    /// either way.
    /// </summary>
    private float RandomPositionOffset(BathItem item)
    {
      return
        item.Bounds.extents.x *
        UnityEngine.Random.value *
        Mathf.Pow(-1f, UnityEngine.Random.Range(0, 2));
    }

    /// <summary>
    /// StrengthDeviation 0.3 yields a factor between 0.7 and 1.
    /// </summary>
    private float RandomVelocityDamping()
    {
      return UnityEngine.Random.Range(1 - StrengthDeviation, 1);
    }

    private TubBubblePool m_BubblePool;
    #endregion
  }
}
