/*
 * Plays the dress scene's named sounds through a child AudioSet and exposes itself as a static
 * Instance while enabled, which the scene classes call. Taking a photo mutes the puppet's face
 * audio animator, and PhotoOut unmutes it and plays "Photo Out" after 0.25 seconds.
 */
using System.Collections;
using UnityEngine;
using SagoAudio;

using JaltaRen.BabyPuppet;

namespace JaltaRen.Dress {
    public class DressSoundController : MonoBehaviour {
        /// <summary>
        /// Set on enable and cleared on disable, so it is null while the controller is disabled.
        /// </summary>
        public static DressSoundController Instance { private set; get; }

        private AudioSet m_AudioSet;
        public AudioSet AudioSet {
            get {
                // Cached on first success; the lookup repeats while none is found.
                m_AudioSet = m_AudioSet ?? GetComponentInChildren<AudioSet>();
                return m_AudioSet;
            }
        }

        private Puppet m_Puppet;
        public Puppet Puppet {
            get {
                m_Puppet = m_Puppet ?? GetComponentInChildren<Puppet>();
                return m_Puppet;
            }
        }

        private Transform m_Transform;
        public Transform Transform {
            get {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }


        private void OnEnable() {
            Instance = this;
        }

        private void OnDisable() {
            Instance = null;
        }

        public void TakePhoto() {
            Puppet.FaceAnimator.AudioAnimator.Mute();
            AudioSet.Play("Take Photo");
        }

        public void ApplyItem() {
            AudioSet.Play("Apply Item");
        }

        public void GrabItem() {
            AudioSet.Play("Grab Item");
        }

        public void DiscardItem() {
            AudioSet.Play("Discard Item");
        }

        public void PhotoOut() {
            Puppet.FaceAnimator.AudioAnimator.Unmute();
            StartCoroutine(PhotoOutDelayed(0.25f));
        }

        public void ItemReveal() {
            AudioSet.Play("Item Reveal");
        }

        /// <summary>
        /// Starting this directly plays the sound without unmuting the face audio.
        /// </summary>
        public IEnumerator PhotoOutDelayed(float delay) {
            yield return new WaitForSeconds(delay);
            AudioSet.Play("Photo Out");
        }
    }
}
