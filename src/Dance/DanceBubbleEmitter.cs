/*
 * Supplies a bubble emission direction, the object's local up in world space, and a position on a
 * circle of radius 0.1 around the object; each read of Position picks a new point.
 */
using UnityEngine;

namespace JaltaRen.Dance
{
  public class DanceBubbleEmitter : MonoBehaviour
  {
    #region api
    public Vector2 Direction
    {
      get
      {
        return Transform.TransformDirection(Vector2.up);
      }
    }

    public Vector2 Position
    {
      get
      {
        var radius = 0.1f;
        return
          Transform.position +
          Quaternion.Euler(UnityEngine.Random.Range(-180, 180) * Vector3.forward) *
          (radius * Vector3.right);
      }
    }

    public Transform Transform
    {
      get
      {
        m_Transform = m_Transform ?? GetComponent<Transform>();
        return m_Transform;
      }
    }
    #endregion

    #region private
    private Transform m_Transform;
    #endregion
  }
}
