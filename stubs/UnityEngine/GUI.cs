// Stand-in for Unity's immediate-mode GUI and Gizmos: inert, they draw nothing and return defaults.
namespace UnityEngine {
    public class GUIStyle { }

    public sealed class GUISkin : Object {
        GUIStyle m_Box = new GUIStyle();
        public GUIStyle box { get { return m_Box; } }
    }

    public sealed class GUILayoutOption { }

    public static class GUI {
        static GUISkin s_Skin;
        public static GUISkin skin { get { if (!s_Skin) s_Skin = new GUISkin(); return s_Skin; } }
    }

    public static class GUILayout {
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
    }

    public static class Gizmos {
        public static Matrix4x4 matrix { set { } }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
