/*
 * Pool of TubBubble components; all its behaviour comes from AbstractComponentPool.
 */
using UnityEngine;
using SagoUtils;

namespace JaltaRen.Bath
{
  public class TubBubblePool : AbstractComponentPool<TubBubble>
  {
  }
}
