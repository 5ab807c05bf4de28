/*
 * Plays the food scene's named sounds through an AudioSet found among its children and cached
 * after the first lookup. Other code reaches it through the static Instance.
 */
using SagoAudio;
using UnityEngine;

namespace JaltaRen.Food {
    public class FoodSoundController : MonoBehaviour {
        // Set while enabled; callers use it without checking for null.
        public static FoodSoundController Instance { get; private set; }

        private AudioSet m_AudioSet;

        private AudioSet AudioSet {
            get {
                if (!m_AudioSet) m_AudioSet = GetComponentInChildren<AudioSet>();
                return m_AudioSet;
            }
        }

        private void OnEnable() {
            // If two are enabled, the last one enabled wins, and disabling either one clears
            // Instance.
            Instance = this;
        }

        private void OnDisable() {
            Instance = null;
        }

        public void CleanedFaceSplat() {
            AudioSet.Play("Wipe Splat");
        }

        public void FaceSparklyClean() {
            AudioSet.Play("Sparkle");
        }

        public void TowelCrumple() {
            AudioSet.Play("Towel Crumple");
        }
    }
}
