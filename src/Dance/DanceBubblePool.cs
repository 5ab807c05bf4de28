/*
 * Pool of DanceBubble components; all its behaviour comes from AbstractComponentPool.
 */
using UnityEngine;
using SagoUtils;

namespace JaltaRen.Dance
{
  public class DanceBubblePool : AbstractComponentPool<DanceBubble>
  {
    #region constructors
    #endregion
  }
}
