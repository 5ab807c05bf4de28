// Stand-in for Unity's Application: always playing, never the editor, the system language is English.
namespace UnityEngine {
    public enum SystemLanguage { English, French, German, Unknown }

    public static class Application {
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { set { } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
    }
}
