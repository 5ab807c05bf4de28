// Stand-in for Unity's LineRenderer and ParticleSystem: draw and simulate nothing; the particle system holds its particles.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class LineRenderer : Renderer {
        public void SetPosition(int index, Vector3 position) { }
    }

    public enum ParticleSystemSimulationSpace { World = 1 }

    public sealed class ParticleSystem : Component {
        public struct Particle {
            public Vector3 position;
        }

        public struct MainModule {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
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
        public int particleCount { get { return m_Particles.Count; } }

        public void Play() { if (!isPlaying) { m_Playing = true; m_PlayTime = Time.time; } }
        /// <summary>
        /// Each particle gets only a position, the transform's in World space or zero otherwise,
        /// and is never aged or removed, while Unity's particles carry velocity and lifetime and
        /// die.
        /// </summary>
        public void Emit(int count) {
            for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
                m_Particles.Add(new Particle { position = m_SimulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero });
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
