using UnityEngine;

namespace JaltaRen.BabyPuppet
{
	/// <summary>
	/// The face's player: its PlaybackSpeed and its AudioAnimator (the voice).
	/// </summary>
	public class FaceAnimator : MonoBehaviour
	{
		[SerializeField] public float PlaybackSpeed = 1;

		private AudioAnimator m_AudioAnimator;

		public AudioAnimator AudioAnimator {
			get {
				if (!m_AudioAnimator) m_AudioAnimator = GetComponentInChildren<AudioAnimator>(true);
				return m_AudioAnimator;
			}
		}
	}
}
