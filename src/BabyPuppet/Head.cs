/*
 * A BodyPart subtype that adds no members, so it poses exactly as BodyPart does.
 */
namespace JaltaRen.BabyPuppet
{
	public class Head : BodyPart
	{
	}
}
