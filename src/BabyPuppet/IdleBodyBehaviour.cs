namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Rest pose: no pull toward the target, so the pull controller lets the parts settle.
	/// </summary>
	public class IdleBodyBehaviour : BodyBehaviour
	{
	}
}
