/*
 * Hands out DanceBubbles from the child DanceBubblePool at a given position and velocity, leaving
 * all placement choices to the caller; the pool's GameObject is switched off at Start.
 */
using UnityEngine;

using JaltaRen.Utils;

namespace JaltaRen.Dance
{
  public class DanceBubbleController : MonoBehaviour
  {
    #region implementation
    /// <summary>
    /// Position and velocity are set only if Depool yields a bubble; callers must check the
    /// returned value.
    /// </summary>
    public DanceBubble CreateBubble(Vector2 position, Vector2 velocity)
    {
      var bubble = Pool.Depool();
      if (bubble)
      {
        bubble.Position = position;
        bubble.Velocity = velocity;
      }
      return bubble;
    }
    #endregion

    #region on scene
    private DanceBubblePool Pool
    {
      get
      {
        if (!m_Pool)
        {
          m_Pool = GetComponentInChildren<DanceBubblePool>();
        }
        return m_Pool;
      }
    }

    private void Start()
    {
      Pool.gameObject.SetActive(false);
    }
    #endregion

    #region private
    private DanceBubblePool m_Pool;
    #endregion
  }
}
