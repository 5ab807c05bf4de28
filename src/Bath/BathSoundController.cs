/*
 * Plays bath sound effects from a child AudioSet and is reached through a static Instance while
 * enabled. One-shot cues play by name, and the hose spray fades in and out. The scrub sound is a
 * continuous loop whose volume eases each frame toward the target set by Scrub.
 */
using UnityEngine;

using SagoAudio;

namespace JaltaRen.Bath {
	public class BathSoundController : MonoBehaviour {
		#region Singleton
		/// <summary>
		/// Set on enable and cleared on disable, so it is null whenever no controller is enabled.
		/// </summary>
		public static BathSoundController Instance { get; private set; }

		private void OnEnable() {
			Instance = this;
		}
		
		private void OnDisable() {
			Instance = null;
		}
		#endregion

		#region Components
		private Transform m_Transform;
		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		private AudioSet m_AudioSet;
		public AudioSet AudioSet {
			get {
				m_AudioSet = m_AudioSet ?? GetComponentInChildren<AudioSet>();
				return m_AudioSet;
			}
		}
		#endregion

		#region Members
		private AudioPlayer SprayPlayer { get; set; }
		private AudioPlayer m_ScrubPlayer;
		private AudioPlayer ScrubPlayer {
			get {
				// The scrub loop starts silently on first access, which happens on the first
				// Update, and afterwards only its volume changes.
				if (!m_ScrubPlayer) {
					m_ScrubPlayer = AudioSet.Play("Scrub");
					m_ScrubPlayer.Volume = 0f;
					ScrubVolumeTarget = 0f;
				}

				return m_ScrubPlayer;
			}
		}
		
		private float ScrubVolumeTarget { get; set; }
		#endregion

		#region Unity
		private void Update() {
			UpdateScrubVolume();
		}
		#endregion

		#region Support
		public void DropToy() {
			AudioSet.Play("Drop Toy");
		}
		
		public void PickupToy() {
			AudioSet.Play("Pick Up Toy");
		}

		public void PickupSponge() {
			AudioSet.Play("Pick Up Sponge");
		}

		public void ToyEmerge() {
			AudioSet.Play("Toy Emerge");
		}

		public void StartHoseSpray() {
			if (!AudioSet.IsPlaying("Hose Spray")) {
				SprayPlayer = AudioSet.FadeIn("Hose Spray", 0.4f);

			} else if (SprayPlayer) {
				SprayPlayer.FadeVolume(SprayPlayer.Volume, 1f, 0.4f);
			}
		}
		
		public void StopHoseSpray() {
			if (AudioSet.IsPlaying("Hose Spray")) {
				AudioSet.FadeOut("Hose Spray", 0.4f);
			}
		}
		
		public void Scrub(float volumeTarget) {
			ScrubVolumeTarget = volumeTarget;
		}
		#endregion

		#region Support
		private void UpdateScrubVolume() {
			const float delta = 0.2f;
			// Each frame closes 20% of the remaining gap: going from 0 toward 1 the volume reads
			// 0.2, 0.36, 0.488, and so on, so the easing speed depends on frame rate.
			ScrubPlayer.Volume += delta * (ScrubVolumeTarget - ScrubPlayer.Volume);
		}
		#endregion
	}
}
