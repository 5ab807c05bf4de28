using System;
using System.Reflection;
using UnityEngine;
using SagoApp;
using SagoAudio;
using SagoMesh;
using SagoTouch;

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

		// Child "HomeButton": a size x size quad, its hit area and the HomeButton.
		public static void HomeButton(Transform parent, float x, float y, float size = 0.8f, float z = -2, int priority = 100) {
			var go = Child(parent, "HomeButton", x, y, z);
			Quad(go, "HomeButton", size, size);
			go.AddComponent<TouchArea>().Priority = priority;
			go.AddComponent<HomeButton>();
		}

		// A MeshAnimator on go playing a MeshAnimation of blank frames.
		public static MeshAnimator Animator(GameObject go, string name, int frames, float fps, bool autoPlay, bool loop) {
			var animation = ScriptableObject.CreateInstance<MeshAnimation>();
			animation.name = name;
			animation.FramesPerSecond = fps;
			animation.Frames = new MeshAnimationFrame[frames];
			for (int i = 0; i < frames; i++) animation.Frames[i] = new MeshAnimationFrame();
			var animator = go.AddComponent<MeshAnimator>();
			animator.Animation = animation;
			animator.AutoPlay = autoPlay;
			animator.IsLooping = loop;
			return animator;
		}

		// An AudioSet on a new child: one entry per clip name (a 0.5 s clip), looping those named in loops.
		public static AudioSet Sounds(Transform parent, string name, string[] clips, params string[] loops) {
			var set = Child(parent, name).AddComponent<AudioSet>();
			foreach (string clip in clips) set.Entries.Add(new AudioSetEntry { Name = clip, Clip = Clip(clip), Loop = Array.IndexOf(loops, clip) >= 0 });
			return set;
		}

		// The inspector's part: sets a private or protected serialized field.
		public static void Set(object target, string field, object value) {
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}
	}
}
