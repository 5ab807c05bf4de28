/*
 * Plays the diaper scene's named sounds through a child audio set, and exposes itself as the
 * static instance while enabled. The wipe volume follows tissue speed: reported speeds are summed,
 * eased into a target volume, and each Update moves the current volume part of the way toward that
 * target before resetting the sum.
 */
using UnityEngine;

using SagoAudio;

namespace JaltaRen.Diaper {
	public class DiaperSoundController : MonoBehaviour {
		public static DiaperSoundController Instance { get; private set; }

		private Transform m_Transform;
		private AudioSet m_AudioSet;

		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		public AudioSet AudioSet {
			get {
				m_AudioSet = m_AudioSet ?? GetComponentInChildren<AudioSet>();
				return m_AudioSet;
			}
		}

		public void UpdateTissueSpeed(float speed) {
			// Speeds add up until an Update with a wipe player clears the sum.
			TotalTissueSpeed += speed;
		}

		float TotalTissueSpeed { get; set; }
		AudioPlayer WipeAudioPlayer { get; set; }
		float WipeVolume { get; set; }

		void OnEnable() {
			Instance = this;
		}

		void OnDisable() {
			Instance = null;
		}

		void Update() {
			UpdateWipeVolume();
		}

		public void GrabTissue() {
			AudioSet.Play("Grab Tissue");
		}

		public void TrashcanOpen() {
			AudioSet.Play("Trash Open");
		}

		public void TrashcanClose() {
			AudioSet.Play("Trash Close");
		}

		public void HugbotIn() {
			AudioSet.Play("Hugbot");
		}

		public void HugbotOut() {
		}

		public void DisposeOfTissue() {
			AudioSet.Play("Tissue Crumple");
		}

		public void DisposeOfDirtyDiaper() {
			AudioSet.Play("Trash Drop Item");
		}

		public void GrabDirtyDiaper() {
			AudioSet.Play("Grab Dirty Diaper");
		}

		public void WipeProgress() {
			if (!AudioSet.IsPlaying("Wipe")) {
				WipeAudioPlayer = AudioSet.Play("Wipe");
				// A restarted wipe begins at the smoothed volume already reached, so it does not
				// jump to the target.
				WipeAudioPlayer.Volume = WipeVolume;
			}
		}

		public void StainSparklyClean() {
			AudioSet.Play("Sparkle");
		}

		public void ThrowAway() {
			AudioSet.Play("Throw Away");
		}

		public void NewDiaper() {
			AudioSet.Play("New Diaper");
		}

		void UpdateWipeVolume() {
			if (WipeAudioPlayer) {
				// Each frame closes 30 percent of the gap, so from 0 toward a target of 1 the
				// volume goes 0.3, then 0.51, then 0.657.
				WipeVolume += WipeVolumeResponse * (TargetWipeVolume - WipeVolume);
				WipeAudioPlayer.Volume = WipeVolume;
				TotalTissueSpeed = 0f;
			}
		}

		float TargetWipeVolume {
			get {
				// A summed speed of 0.03 or more gives full volume.
				return SagoEasing.Sine.EaseInOut(0f, 1f, Mathf.Clamp01 (TotalTissueSpeed / MaxTissueSpeed));
			}
		}

		float MaxTissueSpeed {
			get {
				return 0.03f;
			}
		}

		float WipeVolumeResponse {
			get {
				return 0.3f;
			}
		}
	}
}
