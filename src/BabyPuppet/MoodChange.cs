/*
 * Kinds of mood shift; PuppetMaster passes StepUp to Puppet.ApplyMoodChange.
 */
namespace JaltaRen.BabyPuppet
{
	public enum MoodChange
	{
		StepDown,
		StepUp,
		StepRandom,
		PolarRandom,
		Random,
		Flip,
	}
}
