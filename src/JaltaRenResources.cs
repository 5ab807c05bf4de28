/*
 * Builds asset paths under the content submodule's root and resolves them through the resource map
 * and the scene map.
 */
using UnityEngine;
using SagoCore.Resources;
using SagoCore.Submodules;
using SagoCore.Scenes;

namespace JaltaRen {
    public static class JaltaRenResources {
        public static ResourceReference GetResourceReference(string path) {
            string root = SubmoduleMap.GetSubmodulePath<ContentInfo>();
            string resources = System.IO.Path.Combine(root, "_Resources_");
            path = System.IO.Path.Combine(resources, path);
            return ResourceMap.GetResourceReference(path);
        }

        public static SceneReference GetSceneReference(string sceneName) {
            string root = SubmoduleMap.GetSubmodulePath<ContentInfo>();
            string scenes = System.IO.Path.Combine(root, "_Scenes_");
            string path = System.IO.Path.Combine(scenes, sceneName);
            // Scene names are given without an extension. ChangeExtension replaces any extension
            // already present, so "Park" and "Park.asset" both become ".../_Scenes_/Park.unity".
            path = System.IO.Path.ChangeExtension(path, "unity");
            return SceneMap.GetSceneReference(path);
        }
    }
}
