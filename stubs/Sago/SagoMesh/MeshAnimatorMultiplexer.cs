// Stand-in for SagoMesh's MeshAnimatorMultiplexer: shows and plays one child MeshAnimator, hiding the others.
using UnityEngine;

namespace SagoMesh {
	public class MeshAnimatorMultiplexer : MonoBehaviour {
		public MeshAnimator GetAnimator(string name) {
			foreach (var animator in GetComponentsInChildren<MeshAnimator>(true)) {
				if (animator.gameObject != gameObject && animator.name == name) return animator;
			}
			return null;
		}

		public void Jump(MeshAnimator animator) {
			foreach (var other in GetComponentsInChildren<MeshAnimator>(true)) {
				if (other == animator || other.gameObject == gameObject) continue;
				if (other.IsPlaying) other.Stop();
				other.gameObject.SetActive(false);
			}
			if (!animator) return;
			animator.gameObject.SetActive(true);
			animator.Jump(0);
			if (!animator.IsPlaying) animator.Play();
		}
	}
}
