namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Five steps in ascending order; Puppet's mood arithmetic counts them.
	/// </summary>
	public enum MoodKey
	{
		VeryLow = 0,
		Low = 1,
		Neutral = 2,
		High = 3,
		VeryHigh = 4,
	}
}
