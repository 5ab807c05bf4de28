using UnityEngine;

namespace JaltaRen.World {
    // The looping world's size: the camera's home box is x in [0, WidthInMeters], y in [0, HeightInMeters].
    public static class Game {
        public const float WidthInMeters = 40f;
        public const float HeightInMeters = 10f;

        // The camera is orthographic, so every depth layer loops over the same width.
        public static float WidthInMetersAtZ(float z) {
            return WidthInMeters;
        }

        // World-space particles jump with the camera on a hard wrap.
        public static void WrapParticleSystem(ParticleSystem ps, int dx, int dy) {
            if (ps.main.simulationSpace != ParticleSystemSimulationSpace.World) return;
            var particles = new ParticleSystem.Particle[ps.particleCount];
            int count = ps.GetParticles(particles);
            for (int i = 0; i < count; i++) particles[i].position += new Vector3(dx * WidthInMeters, dy * HeightInMeters, 0f);
            ps.SetParticles(particles, count);
        }
    }
}
