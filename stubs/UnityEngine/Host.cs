// Stand-in host: the host's side of the stand-in engine (frames, finger, gyro, scenes, assets, line sink).
// Internal hooks: Lifecycle.s_Frame; Step calls Physics2D.Simulate(Time.fixedDeltaTime) after FixedUpdate and AudioSource.Tick(Time.deltaTime) after LateUpdate.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Host {
        public static Action<string> Sink = Console.WriteLine;
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<Object>> s_AssetBuilders = new Dictionary<string, Func<Object>>();
        internal static readonly Dictionary<string, Object> s_AssetCache = new Dictionary<string, Object>();

        public static void Print(string line) { Sink?.Invoke(line); }

        public static void Reset() {
            Lifecycle.Reset();
            foreach (var o in s_AssetCache.Values) if (o is not null) o.m_Destroyed = true;
            s_Scenes.Clear(); s_AssetBuilders.Clear(); s_AssetCache.Clear();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Random.InitState(0);
            SceneManager.s_Active = "";
        }

        public static void Step() { Lifecycle.Step(); }

        public static void SetFinger(Vector2? screenPosition) { Input.s_Finger = screenPosition; }
        public static void SetGyro(Vector3 userAcceleration) { Input.gyro.m_UserAcceleration = userAcceleration; }

        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
        public static void RegisterAsset(string path, Func<Object> build) { s_AssetBuilders[path] = build; s_AssetCache.Remove(path); }
        public static bool HasScene(string name) { return s_Scenes.ContainsKey(name); }
    }
}
