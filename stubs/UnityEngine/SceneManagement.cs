// Stand-in for Unity's SceneManager: a scene is a builder registered with the Host; loading replaces the old scene's objects.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
    public struct Scene {
        internal string m_Name;
        public string name { get { return m_Name; } }
        public GameObject[] GetRootGameObjects() {
            var roots = new List<GameObject>();
            foreach (var go in Lifecycle.s_Live) if (go.m_Transform.m_Parent is null && !go.m_DontDestroy) roots.Add(go);
            return roots.ToArray();
        }
    }

    public static class SceneManager {
        internal static string s_Active = "";

        public static Scene GetActiveScene() { return new Scene { m_Name = s_Active }; }

        public static void LoadScene(string sceneName) {
            if (!Host.s_Scenes.TryGetValue(sceneName, out var build)) {
                Host.Print("error: Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // Unity loads the scene on the next frame; this stub rebuilds it at once.
            foreach (var go in Lifecycle.s_Live.ToArray()) if (go.m_Transform.m_Parent is null && !go.m_DontDestroy) Lifecycle.DestroyNow(go);
            s_Active = sceneName;
            Lifecycle.Build(build);
        }
    }
}
