// Stand-in for UnityEngine.Random: xorshift128, seeded by InitState (the host seeds 0).
using System;

namespace UnityEngine {
    public static class Random {
        static uint s_X, s_Y, s_Z, s_W;

        static Random() { InitState(0); }

        public static void InitState(int seed) {
            s_X = (uint)seed; s_Y = s_X * 1812433253u + 1; s_Z = s_Y * 1812433253u + 1; s_W = s_Z * 1812433253u + 1;
        }
        static uint Next() {
            uint t = s_X ^ (s_X << 11);
            s_X = s_Y; s_Y = s_Z; s_Z = s_W;
            return s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
        }

        public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static int Range(int min, int max) { return max > min ? min + (int)(Next() % (uint)(max - min)) : min; }
        public static Vector2 insideUnitCircle {
            get { double a = value * 2 * Math.PI, r = Math.Sqrt(value); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); }
        }
    }
}
