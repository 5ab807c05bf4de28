/*
 * Keys for a face part's three animation sequences: in, loop and out.
 */
namespace JaltaRen.BabyPuppet
{
  public enum FacePartAnimationKey
  {
    In = 0,
    Loop = 1,
    Out = 2,
  }
}
