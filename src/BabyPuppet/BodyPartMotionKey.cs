namespace JaltaRen.BabyPuppet
{
  /// <summary>
  /// Key for animations that control specific facets of a body part's
  ///   >>> SWIVEL.
  ///   >>> STRETCH.
  /// These are used as the key for getting <see cref="BodyPartMotion"/>s within
  ///   >>> <see cref="BodyPartMotions"/>
  /// Notes:
  ///   This is NOT an animation sequence key like 'In' and 'Out'.
  ///   Use <see cref="FacePartAnimationKey"/> for animation sequences.
  /// </summary>
  public enum BodyPartMotionKey
  {
    /// <summary>
    /// Each facet is keyed on its own, so a body part can have both motions.
    /// </summary>
    Swivel = 0,
    Stretch = 1,
  }
}
