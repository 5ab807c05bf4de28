namespace JaltaRen.BabyPuppet
{
  /// <summary>
  /// Cross-puppet.  Used as map keys, among other things.
  /// </summary>
  public enum FacePartKey
  {
    /// <summary>
    /// Left and right parts are separate keys, so each side maps independently.
    /// </summary>
    EarLeft = 0,
    EarRight = 1,
    EyeLeft = 2,
    EyeRight = 3,
    Hair = 4,
    Mouth = 5,
    Nose = 6,
    WhiskerLeft = 7,
    WhiskerRight = 8,
  }
}
