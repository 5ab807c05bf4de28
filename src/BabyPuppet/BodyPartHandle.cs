using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// Marks a body part that the player can grab as a whole (the head and the torso).
	/// </summary>
	public class BodyPartHandle : MonoBehaviour
	{
	}
}
