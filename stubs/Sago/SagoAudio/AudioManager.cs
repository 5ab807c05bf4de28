// Stand-in for SagoAudio's AudioManager and AudioPlayer: one-shot players on their own GameObjects.
using System;
using System.Collections;
using UnityEngine;

namespace SagoAudio {
	public class AudioManager : MonoBehaviour {
		private static AudioManager s_Instance;

		public static AudioManager Instance {
			get { return s_Instance; }
		}

		// Plays the clip attached to the transform (or under the manager); the player goes away when done.
		public AudioPlayer Play(AudioClip clip, Transform transform = null) {
			return AudioPlayer.Create(clip, transform ? transform : this.transform, false);
		}

		private void Awake() {
			s_Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public class AudioPlayer : MonoBehaviour {
		[NonSerialized] private AudioSource m_Source;
		[NonSerialized] private Coroutine m_Fade;
		[NonSerialized] private bool m_Completed;

		public Action<AudioPlayer> PlaybackCompleteDelegate { get; set; }

		public AudioSource Source {
			get {
				if (!m_Source) m_Source = GetComponent<AudioSource>();
				return m_Source;
			}
		}

		public float Volume {
			get { return Source.volume; }
			set { Source.volume = value; }
		}

		public bool IsPlaying {
			get { return Source && Source.isPlaying; }
		}

		public void FadeVolume(float from, float to, float duration) {
			Fade(from, to, duration, false);
		}

		internal static AudioPlayer Create(AudioClip clip, Transform parent, bool loop) {
			if (!clip) return null;
			var go = new GameObject(clip.name);
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.loop = loop;
			var player = go.AddComponent<AudioPlayer>();
			source.Play();
			return player;
		}

		internal void Fade(float from, float to, float duration, bool stopAtEnd) {
			if (m_Fade != null) StopCoroutine(m_Fade);
			m_Fade = StartCoroutine(RunFade(from, to, duration, stopAtEnd));
		}

		private IEnumerator RunFade(float from, float to, float duration, bool stopAtEnd) {
			float time = 0f;
			Volume = from;
			while (time < duration) {
				yield return null;
				time += Time.deltaTime;
				Volume = Mathf.Lerp(from, to, time / duration);
			}
			Volume = to;
			m_Fade = null;
			if (stopAtEnd) {
				Source.Stop();
				Complete();
			}
		}

		private void Update() {
			if (!Source.isPlaying) Complete();
		}

		private void Complete() {
			if (m_Completed) return;
			m_Completed = true;
			Destroy(gameObject);
			if (PlaybackCompleteDelegate != null) PlaybackCompleteDelegate(this);
		}

		private void OnDestroy() {
			if (!m_Completed && PlaybackCompleteDelegate != null) PlaybackCompleteDelegate(this);
			m_Completed = true;
		}
	}
}
