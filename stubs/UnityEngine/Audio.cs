// Stand-in for Unity's AudioClip, AudioSource and Analytics: playing writes a line, time is only counted.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public sealed class AudioClip : Object {
        int m_Samples, m_Frequency;

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
    }

    public sealed class AudioSource : Behaviour {
        static readonly List<AudioSource> s_Playing = new List<AudioSource>();

        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Time;

        public AudioClip clip { set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { set { m_Pitch = value; } }
        public bool loop { set { m_Loop = value; } }
        public bool isPlaying { get { return m_Playing && isActiveAndEnabled; } }

        public void Play() {
            if (!m_Clip || !isActiveAndEnabled) return;
            Host.Print("sound: " + m_Clip.name);
            m_Playing = true;
            m_Time = 0;
            Track();
        }
        public void Stop() { m_Playing = false; m_Time = 0; }

        void Track() { if (!s_Playing.Contains(this)) s_Playing.Add(this); }

        internal static void Tick(float dt) {
            foreach (var s in s_Playing.ToArray()) {
                if (!s || !s.isActiveAndEnabled) { if (s) s.Stop(); s_Playing.Remove(s); continue; }
                if (s.m_Playing) {
                    float length = s.m_Clip ? s.m_Clip.length : 0;
                    s.m_Time += dt * Math.Abs(s.m_Pitch);
                    if (s.m_Time >= length) {
                        if (s.m_Loop && length > 0) s.m_Time %= length;
                        else if (!s.m_Loop) { s.m_Playing = false; s.m_Time = 0; }
                    }
                }
                if (!s.m_Playing) s_Playing.Remove(s);
            }
        }
    }
}

namespace UnityEngine.Analytics {
    public enum AnalyticsResult { Ok }

    public static class Analytics {
        /// <summary>
        /// This stub only prints the event name and its key=value pairs and always returns Ok;
        /// Unity's sends the event to its Analytics service and can return other results, such as
        /// NotInitialized.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            Host.Print("analytics: " + customEventName + (data.Length > 0 ? " " + data : ""));
            return AnalyticsResult.Ok;
        }
    }
}
