/*
 * Plays the menu's button sounds through a child AudioSet. Other code reaches it through the
 * static Instance, which is set while it is enabled.
 */
using UnityEngine;
using SagoAudio;

namespace JaltaRen.Menu {
    public class MenuSoundController : MonoBehaviour {
        public static MenuSoundController Instance { private set; get; }

        private AudioSet m_AudioSet;
        public AudioSet AudioSet {
            get {
                // ?? checks only for a real null, unlike Unity's ! check, so a destroyed AudioSet
                // stays cached.
                m_AudioSet = m_AudioSet ?? GetComponentInChildren<AudioSet>();
                return m_AudioSet;
            }
        }

        private void OnEnable() {
            Instance = this;
        }

        private void OnDisable() {
            Instance = null;
        }

        public void ButtonIn() {
            AudioSet.Play("ButtonIn");
        }

        public void Selected() {
            AudioSet.Play("Selected");
        }
    }
}
