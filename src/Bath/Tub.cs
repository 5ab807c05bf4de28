/*
 * Splashes items entering and leaving the tub, and answers whether a world point is under the
 * water. Each item event goes to both the bubble controller and the splash controller found among
 * the tub's children. The water line is a piecewise-linear curve through the TubFoamSurfaceMarker
 * children. They are collected once and cached, so SurfaceAt treats their hierarchy order as their
 * left-to-right order and needs at least one marker.
 */
using System.Collections.Generic;
using UnityEngine;
using SagoUtils;


namespace JaltaRen.Bath
{
  public class Tub : MonoBehaviour
  {

    #region implementation
    public TubBubbleController BubbleController
    {
      get
      {
        if (!m_BubbleController)
        {
          m_BubbleController = GetComponentInChildren<TubBubbleController>();
        }
        return m_BubbleController;
      }
    }

    public TubSplashController SplashController
    {
      get
      {
        if (!m_SplashController)
        {
          m_SplashController = GetComponentInChildren<TubSplashController>();
        }
        return m_SplashController;
      }
    }

    /// <summary>
    /// Entry and exit splash in exactly the same way; the splash controller itself ignores items
    /// moving too slowly.
    /// </summary>
    public void OnItemEnter(BathItem item)
    {
      BubbleController.SplashItem(item);
      SplashController.SplashItem(item);
    }

    public void OnItemExit(BathItem item)
    {
      BubbleController.SplashItem(item);
      SplashController.SplashItem(item);
    }

    public bool IsBelowSurface(Vector2 worldPoint)
    {
      return worldPoint.y < SurfaceAt(worldPoint.x);
    }

    /// <summary>
    /// Finds the first marker at or right of x and interpolates from the marker before it. With
    /// markers at (0,1) and (2,2) and x = 1, next is 1, prev is 0, the slope is 0.5 and the result
    /// is 1.5.
    /// </summary>
    public float SurfaceAt(float x)
    {
      var first = SurfaceMarkers[0];
      var last = SurfaceMarkers[SurfaceMarkers.Count - 1];
      // Clamping stops the search loop before it can run past the last marker, and makes the
      // surface flat beyond the outer markers.
      x = Mathf.Clamp(x, first.Position.x, last.Position.x);

      var next = 0;
      var nextMarker = SurfaceMarkers[next];
      while (nextMarker.Position.x < x)
      {
        nextMarker = SurfaceMarkers[++next];
      }

      var prev = Mathf.Max(0, next - 1);
      var prevMarker = SurfaceMarkers[prev];

      // Happens when x sits on the first marker: next and prev are both 0, and returning early
      // avoids a zero-width slope.
      if (prevMarker == nextMarker)
      {
        return prevMarker.Position.y;
      }

      var delta = nextMarker.Position - prevMarker.Position;
      var slope = delta.y / delta.x;
      return prevMarker.Position.y + slope * (x - prevMarker.Position.x);
    }

    /// <summary>
    /// Filled on first use only, so markers added later are never seen.
    /// </summary>
    private List<TubFoamSurfaceMarker> SurfaceMarkers
    {
      get
      {
        if (m_SurfaceMarkers == null)
        {
          var markers = GetComponentsInChildren<TubFoamSurfaceMarker>();
          m_SurfaceMarkers = new List<TubFoamSurfaceMarker>(markers);
        }
        return m_SurfaceMarkers;
      }
    }
    #endregion

    #region private
    private TubBubbleController m_BubbleController = null;
    private TubSplashController m_SplashController = null;
    private List<TubFoamSurfaceMarker> m_SurfaceMarkers = null;
    #endregion
  }
}
