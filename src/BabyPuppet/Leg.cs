/*
 * A body part type that adds no members of its own.
 */
namespace JaltaRen.BabyPuppet
{
	public class Leg : BodyPart
	{
	}
}
