// Stand-in for SagoMesh's MeshAnimator, its MeshAnimation asset and IMeshAnimatorObserver: steps frames in time.
using System;
using UnityEngine;

namespace SagoMesh {
	public interface IMeshAnimatorObserver {
		void OnMeshAnimatorPlay(MeshAnimator animator);
		void OnMeshAnimatorJump(MeshAnimator animator);
		void OnMeshAnimatorStop(MeshAnimator animator);
	}

	[Serializable]
	public class MeshAnimationFrame {
		public AudioClip[] AudioClips = new AudioClip[0];
	}

	public class MeshAnimation : ScriptableObject {
		public float FramesPerSecond = 24f;
		public MeshAnimationFrame[] Frames = new MeshAnimationFrame[0];
	}

	public class MeshAnimator : MonoBehaviour {
		public MeshAnimation Animation;
		public bool AutoPlay;
		public bool IsLooping = true;

		[NonSerialized] private int m_CurrentIndex;
		[NonSerialized] private bool m_IsPlaying;
		[NonSerialized] private float m_FrameTime;

		public bool IsPlaying {
			get { return m_IsPlaying; }
		}

		public int CurrentIndex {
			get { return m_CurrentIndex; }
		}

		public int LastIndex {
			get { return Animation ? Mathf.Max(0, Animation.Frames.Length - 1) : 0; }
		}

		public float Progress {
			get { return LastIndex > 0 ? (float)m_CurrentIndex / LastIndex : 0f; }
		}

		public Bounds Bounds {
			get { return MeshBounds.Of(gameObject); }
		}

		// On screen: active and overlapping the main camera's view.
		public bool IsVisible {
			get {
				var camera = Camera.main;
				if (!camera || !gameObject.activeInHierarchy) return false;
				Vector3 min = camera.ViewportToWorldPoint(Vector3.zero);
				Vector3 max = camera.ViewportToWorldPoint(Vector3.one);
				var bounds = Bounds;
				return bounds.max.x >= min.x && bounds.min.x <= max.x && bounds.max.y >= min.y && bounds.min.y <= max.y;
			}
		}

		public void Play() {
			if (!IsLooping && m_CurrentIndex >= LastIndex) m_CurrentIndex = 0;
			m_FrameTime = 0f;
			m_IsPlaying = true;
			foreach (var observer in GetComponents<IMeshAnimatorObserver>()) observer.OnMeshAnimatorPlay(this);
		}

		public void Jump(int frameIndex) {
			m_CurrentIndex = Mathf.Clamp(frameIndex, 0, LastIndex);
			m_FrameTime = 0f;
			foreach (var observer in GetComponents<IMeshAnimatorObserver>()) observer.OnMeshAnimatorJump(this);
		}

		public void Stop() {
			m_IsPlaying = false;
			foreach (var observer in GetComponents<IMeshAnimatorObserver>()) observer.OnMeshAnimatorStop(this);
		}

		private void Start() {
			if (AutoPlay && !m_IsPlaying) Play();
		}

		private void Update() {
			if (!m_IsPlaying || !Animation || Animation.FramesPerSecond <= 0f) return;
			float frameDuration = 1f / Animation.FramesPerSecond;
			m_FrameTime += Time.deltaTime;
			while (m_IsPlaying && m_FrameTime >= frameDuration) {
				m_FrameTime -= frameDuration;
				if (m_CurrentIndex < LastIndex) Jump(m_CurrentIndex + 1);
				else if (IsLooping) Jump(0);
				else Stop();
			}
		}
	}

	// World bounds of the meshes under a GameObject (active MeshFilters), else of its 2D collider.
	internal static class MeshBounds {
		public static Bounds Of(GameObject gameObject) {
			bool found = false;
			var result = new Bounds(gameObject.transform.position, Vector3.zero);
			foreach (var filter in gameObject.GetComponentsInChildren<MeshFilter>()) {
				var mesh = filter.sharedMesh;
				if (!mesh) continue;
				Bounds local = mesh.bounds;
				for (int i = 0; i < 8; i++) {
					var corner = new Vector3(
						(i & 1) == 0 ? local.min.x : local.max.x,
						(i & 2) == 0 ? local.min.y : local.max.y,
						(i & 4) == 0 ? local.min.z : local.max.z);
					var world = filter.transform.TransformPoint(corner);
					if (found) result.Encapsulate(world); else result = new Bounds(world, Vector3.zero);
					found = true;
				}
			}
			if (!found) {
				var collider = gameObject.GetComponent<Collider2D>();
				if (collider) result = collider.bounds;
			}
			return result;
		}
	}
}
