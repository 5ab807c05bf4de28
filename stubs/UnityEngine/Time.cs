// Stand-in for Unity's Time: a frame and a fixed step are both 1/60 s; time counts the host's frames.
namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get { return 1f / 60; } }
        public static float fixedDeltaTime { get { return 1f / 60; } }
        public static float time { get { return (float)(Lifecycle.s_Frame / 60.0); } }
        public static int frameCount { get { return Lifecycle.s_Frame; } }
    }
}
