using UnityEngine;

namespace JaltaRen.Example {
	// Blank placeholder art: the engine content the scenes need, with sizes and names only.
	public static class Art {
		public static GameObject Child(Transform parent, string name, float x = 0, float y = 0, float z = 0) {
			var go = new GameObject(name);
			if (parent) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static Mesh Mesh(string name, float w, float h) {
			var mesh = new Mesh();
			mesh.name = name;
			mesh.bounds = new Bounds(Vector3.zero, new Vector3(w, h, 0));
			return mesh;
		}

		public static MeshRenderer Quad(GameObject go, string name, float w, float h) {
			go.AddComponent<MeshFilter>().sharedMesh = Mesh(name, w, h);
			var renderer = go.AddComponent<MeshRenderer>();
			renderer.sharedMaterial = Material(name);
			return renderer;
		}

		public static AudioClip Clip(string name, float seconds = 0.5f) {
			return AudioClip.Create(name, Mathf.Max(1, Mathf.RoundToInt(seconds * 44100)), 1, 44100, false);
		}

		public static Material Material(string name) {
			var material = new Material(Shader.Find("Unlit/Color"));
			material.name = name;
			return material;
		}

		public static Camera Camera(Transform parent, float size = 5) {
			var go = Child(parent, "Camera", 0, 0, -10);
			go.tag = "MainCamera";
			var camera = go.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = size;
			return camera;
		}
	}
}
