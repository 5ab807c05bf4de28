// Stand-in for Unity's Input: the host's finger is mouse button 0, latched at the start of each frame; the gyro is host-fed.
namespace UnityEngine {
    public class Gyroscope {
        internal Vector3 m_UserAcceleration;
        public Vector3 userAcceleration { get { return m_UserAcceleration; } }
    }

    public static class Input {
        static Gyroscope s_Gyro = new Gyroscope();
        internal static Vector2? s_Finger;
        static bool s_Down, s_WasDown;
        static Vector3 s_Mouse;

        public static Gyroscope gyro { get { return s_Gyro; } }
        public static Vector3 mousePosition { get { return s_Mouse; } }
        /// <summary>
        /// Only button 0 can ever read as down here, so other buttons always give false, while
        /// Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_Down; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down && !s_WasDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_Down && s_WasDown; }

        internal static void Latch() {
            s_WasDown = s_Down;
            s_Down = s_Finger.HasValue;
            if (s_Finger.HasValue) s_Mouse = s_Finger.Value;
        }
        internal static void Reset() { s_Gyro = new Gyroscope(); s_Finger = null; s_Down = s_WasDown = false; s_Mouse = Vector3.zero; }
    }
}
