/*
 * Identifies a puppet's body parts: torso, head, both arms, both legs and tail.
 */
namespace JaltaRen.BabyPuppet
{
  public enum BodyPartKey
  {
    Torso = 0,
    Head = 1,
    ArmLeft = 2,
    ArmRight = 3,
    LegLeft = 4,
    LegRight = 5,
    Tail = 6,
  }
}
