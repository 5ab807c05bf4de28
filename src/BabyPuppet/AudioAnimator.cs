using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// The face's voice; muted while a photo is taken.
	/// </summary>
	public class AudioAnimator : MonoBehaviour
	{
		public bool IsMuted { get; private set; }

		public void Mute()
		{
			IsMuted = true;
		}

		public void Unmute()
		{
			IsMuted = false;
		}
	}
}
