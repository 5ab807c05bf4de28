// Stand-in for Unity's LineRenderer and ParticleSystem: hold their data, draw and simulate nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class LineRenderer : Renderer {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];
        [SerializeField] bool m_UseWorldSpace = true;
        [SerializeField] float m_StartWidth = 1f, m_EndWidth = 1f;
        [SerializeField] Color m_StartColor = Color.white, m_EndColor = Color.white;

        public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, Math.Max(0, value)); } }
        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
    }

    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

    public sealed class ParticleSystem : Component {
        public struct Particle {
            public Vector3 position, velocity;
            public float remainingLifetime, startLifetime, startSize;
        }

        public struct MainModule {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public int maxParticles { get { return m_System.m_MaxParticles; } set { m_System.m_MaxParticles = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_System.m_SimulationSpace; } set { m_System.m_SimulationSpace = value; } }
        }

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] ParticleSystemSimulationSpace m_SimulationSpace;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_PlayTime;
        [NonSerialized] List<Particle> m_Particles = new List<Particle>();

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return m_Playing && (m_Loop || Time.time - m_PlayTime < m_Duration); } }
        public bool isStopped { get { return !isPlaying; } }
        public int particleCount { get { return m_Particles.Count; } }

        public void Play() { if (!isPlaying) { m_Playing = true; m_PlayTime = Time.time; } }
        public void Stop() { m_Playing = false; }
        public void Clear() { m_Particles.Clear(); }
        public void Emit(int count) {
            for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
                m_Particles.Add(new Particle { position = m_SimulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero, startSize = 1f, startLifetime = 5f, remainingLifetime = 5f });
        }
        public int GetParticles(Particle[] particles) {
            int n = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size) {
            m_Particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++) m_Particles.Add(particles[i]);
        }
    }
}
