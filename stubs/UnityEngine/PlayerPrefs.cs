// Stand-in for Unity's PlayerPrefs: kept in memory, cleared by Host.Reset.
using System.Collections.Generic;

namespace UnityEngine {
    public static class PlayerPrefs {
        static readonly Dictionary<string, object> s_Prefs = new Dictionary<string, object>();

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return s_Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { s_Prefs[key] = value; }
        public static bool HasKey(string key) { return s_Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { s_Prefs.Remove(key); }
        public static void DeleteAll() { s_Prefs.Clear(); }
    }
}
