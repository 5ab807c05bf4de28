/*
 * States of a face-part animator, from None through playing in, looping and playing out to Out.
 */
namespace JaltaRen.BabyPuppet
{
  public enum FacePartAnimatorState
  {
    None = 0,
    PlayingIn = 1,
    In = 2,
    Looping = 3,
    PlayingOut = 4,
    Out = 5,
  }
}
