// Stand-in for SagoAudio's AudioAnimation asset: audio elements keyed to mesh animation frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SagoAudio {
	[Serializable]
	public class AudioAnimationElement {
		public int FrameIndex;
		public AudioClip AudioClip;
		public bool IsLoop;
		public float Pitch = 1f;
		public float Volume = 1f;
	}

	public class AudioAnimation : ScriptableObject {
		public AudioAnimationElement[] Elements = new AudioAnimationElement[0];

		public IEnumerable<AudioAnimationElement> ElementsAt(int frameIndex) {
			return Array.FindAll(Elements, e => e.FrameIndex == frameIndex);
		}
	}
}
