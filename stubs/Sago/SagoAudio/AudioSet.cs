// Stand-in for SagoAudio's AudioSet: named clip entries played through AudioPlayers under the set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SagoAudio {
	[Serializable]
	public class AudioSetEntry {
		public string Name;
		public AudioClip Clip;
		public bool Loop;
	}

	public class AudioSet : MonoBehaviour {
		public List<AudioSetEntry> Entries = new List<AudioSetEntry>();

		[NonSerialized] private List<AudioPlayer> m_Players = new List<AudioPlayer>();

		public AudioPlayer Play(string name) {
			var entry = Entries.Find(e => e.Name == name);
			if (entry == null) {
				Debug.LogWarning("AudioSet has no entry " + name);
				return null;
			}
			var player = AudioPlayer.Create(entry.Clip, transform, entry.Loop);
			if (player) {
				player.name = name;
				m_Players.Add(player);
			}
			return player;
		}

		public bool IsPlaying(string name) {
			return Players(name).Exists(p => p.IsPlaying);
		}

		public AudioPlayer FadeIn(string name, float duration) {
			var player = Play(name);
			if (player) player.Fade(0f, 1f, duration, false);
			return player;
		}

		public void FadeOut(string name, float duration) {
			foreach (var player in Players(name)) player.Fade(player.Volume, 0f, duration, true);
		}

		private List<AudioPlayer> Players(string name) {
			m_Players.RemoveAll(p => !p);
			return m_Players.FindAll(p => p.name == name);
		}
	}
}
