// Stand-in for Unity's AudioClip, AudioSource and Analytics: playing writes a line, time is only counted.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public sealed class AudioClip : Object {
        int m_Samples, m_Channels, m_Frequency;

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }

        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
    }

    public sealed class AudioSource : Behaviour {
        static readonly List<AudioSource> s_Playing = new List<AudioSource>();

        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_Time;
        [NonSerialized] float m_OneShotLeft;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public bool isPlaying { get { return (m_Playing || m_OneShotLeft > 0) && isActiveAndEnabled; } }

        public void Play() {
            if (!m_Clip || !isActiveAndEnabled) return;
            Host.Print("sound: " + m_Clip.name);
            m_Playing = true;
            m_Time = 0;
            Track();
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) {
            if (!clip || !isActiveAndEnabled) return;
            Host.Print("sound: " + clip.name);
            m_OneShotLeft = Math.Max(m_OneShotLeft, clip.length / Math.Max(Math.Abs(m_Pitch), 0.0001f));
            Track();
        }
        public void Stop() { m_Playing = false; m_OneShotLeft = 0; m_Time = 0; }

        void Track() { if (!s_Playing.Contains(this)) s_Playing.Add(this); }

        internal static void Tick(float dt) {
            foreach (var s in s_Playing.ToArray()) {
                if (!s || !s.isActiveAndEnabled) { if (s) s.Stop(); s_Playing.Remove(s); continue; }
                s.m_OneShotLeft = Math.Max(0, s.m_OneShotLeft - dt);
                if (s.m_Playing) {
                    float length = s.m_Clip ? s.m_Clip.length : 0;
                    s.m_Time += dt * Math.Abs(s.m_Pitch);
                    if (s.m_Time >= length) {
                        if (s.m_Loop && length > 0) s.m_Time %= length;
                        else if (!s.m_Loop) { s.m_Playing = false; s.m_Time = 0; }
                    }
                }
                if (!s.m_Playing && s.m_OneShotLeft <= 0) s_Playing.Remove(s);
            }
        }
    }
}

namespace UnityEngine.Analytics {
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics {
        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            Host.Print("analytics: " + customEventName + (data.Length > 0 ? " " + data : ""));
            return AnalyticsResult.Ok;
        }
    }
}
