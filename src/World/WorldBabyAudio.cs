/*
 * Picks the clip for each mesh animation play in round-robin order. It then scales each playback's
 * volume by how far the animated mesh lies horizontally outside the main camera's view, fading to
 * silence at FadeDistance.
 */
using UnityEngine;
using System.Collections.Generic;

using JaltaRen.Utils;


namespace JaltaRen.World {
    public class WorldBabyAudio : MeshSlavedAudioAnimator {


        [SerializeField]
        public List<SagoAudio.AudioAnimation> Audio;


        private Camera m_Camera;


        [Range(0.01f, 10f)]
        [SerializeField]
        public float FadeDistance = 2.5f;


        private Camera Camera {
            get {
                // Camera.main is looked up on first use and cached. While the lookup yields null,
                // it is retried on the next access.
                m_Camera = m_Camera ?? Camera.main;
                return m_Camera;
            }
        }


        private int AudioIndex { get; set; }
        private SagoAudio.AudioAnimation NextAudio {
            get {
                SagoAudio.AudioAnimation nextAudio = null;
                // The index advances cyclically, so three clips play as 0, 1, 2, 0. An empty list
                // yields null, and OnMeshAnimatorPlay then keeps the previous CurrentAudio.
                if (Audio.Count > 0) {
                    nextAudio = Audio[AudioIndex];
                    AudioIndex = (AudioIndex + 1) % Audio.Count;
                }
                return nextAudio;
            }
        }
        public override void OnMeshAnimatorPlay(SagoMesh.MeshAnimator animator) {
            CurrentAudio = NextAudio ?? CurrentAudio;
            base.OnMeshAnimatorPlay(animator);
        }


#region "Fading"
        protected override void OnPlaybackStart(SagoAudio.AudioPlayer audioPlayer) {
            base.OnPlaybackStart(audioPlayer);
            audioPlayer.Volume *= CalculateVolume();
        }


        private float CalculateVolume() {
            if (!MeshAnimator) {
                return 0f;
            }
            else if (MeshAnimator.IsVisible) {
                return 1f;
            }
            else {
                Bounds cameraBounds = new Bounds();
                cameraBounds.min = Camera.ViewportToWorldPoint(Vector2.zero);
                cameraBounds.max = Camera.ViewportToWorldPoint(Vector2.one);


                Bounds meshBounds = MeshAnimator.Bounds;
                float dx1 = Mathf.Abs(cameraBounds.min.x - meshBounds.max.x);
                float dx2 = Mathf.Abs(meshBounds.min.x - cameraBounds.max.x);
                float minDx = Mathf.Min(dx1, dx2);


                // Normalises the horizontal gap against FadeDistance. With FadeDistance 2.5, a gap
                // of 1.25 gives T 0.5, which is midway through the easing from 1 to 0. Gaps of 2.5
                // or more give volume 0.
                float T = Mathf.Clamp01(minDx / FadeDistance);


                float volume = SagoEasing.Sine.EaseInOut(1f, 0f, T);
                return volume;
            }
        }
#endregion


    }
}
