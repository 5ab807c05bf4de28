namespace JaltaRen.BabyPuppet
{
  /// <seealso cref="BabyPuppetRoot"/>
  /// <seealso cref="BabyPuppetView"/>
  public enum BabyName
  {
    /// <summary>
    /// Explicit values keep each name's number fixed if members are reordered.
    /// </summary>
    Jinja = 0,
    Jack = 1,
    Harvey = 2,
    Robin = 3,
  }
}
