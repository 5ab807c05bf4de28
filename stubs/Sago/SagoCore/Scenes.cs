// Stand-in for SagoCore.Scenes: a scene reference holds the scene's asset path ("<root>/_Scenes_/<Name>.unity").
using System;
using UnityEngine;

namespace SagoCore.Scenes {
	[Serializable]
	public class SceneReference {
		[SerializeField] private string m_Path;

		public SceneReference(string path) {
			m_Path = path;
		}

		public string Path {
			get { return m_Path; }
		}
	}

	public static class SceneMap {
		public static SceneReference GetSceneReference(string path) {
			return new SceneReference(path);
		}
	}
}
