/*
 * Marks one point of the tub's water line; Tub reads Position, the world x and y of this object
 * with z dropped, to build the surface.
 */
using UnityEngine;

namespace JaltaRen.Bath
{
  public class TubFoamSurfaceMarker : MonoBehaviour
  {
    #region implementation
    public Vector2 Position
    {
      get
      {
        return Transform.position;
      }
    }

    public Transform Transform
    {
      get
      {
        if (!m_Transform)
        {
          m_Transform = GetComponent<Transform>();
        }
        return m_Transform;
      }
    }
    #endregion

    #region private
    private Transform m_Transform = null;
    #endregion
  }
}
