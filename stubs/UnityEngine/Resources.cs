// Stand-in for Unity's Resources: loads the assets registered with Host.RegisterAsset, else a data file (ResourceFiles), building each once.
using System;

namespace UnityEngine {
    public static class Resources {
        public static Object Load(string path) {
            if (Host.s_AssetCache.TryGetValue(path, out var asset)) return asset;
            if (!Host.s_AssetBuilders.TryGetValue(path, out var build) && (build = ResourceFiles.Builder(path)) == null) return null;
            Lifecycle.s_AssetBuild++;
            try { asset = build(); } finally { Lifecycle.s_AssetBuild--; }
            return Host.s_AssetCache[path] = asset;
        }
        public static Object Load(string path, Type systemTypeInstance) {
            var asset = Load(path);
            if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            return asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
    }
}
