// Stand-in for SagoNavigation's SceneController and scene transitions: the hooks the SceneNavigator calls.
using UnityEngine;

namespace SagoNavigation {
	public class SceneController : MonoBehaviour {
		protected virtual void Awake() {
		}

		public virtual void OnSceneDidTransitionOut(SceneController sceneController, SceneTransition transition) {
		}

		public virtual void OnSceneWillTransitionIn(SceneController sceneController, SceneTransition transition) {
		}

		public virtual void OnSceneDidTransitionIn(SceneController sceneController, SceneTransition transition) {
		}
	}

	public class SceneTransition {
		public enum Directions { In, Out }

		public Directions Direction { get; set; }
		public float Duration { get; set; }
	}

	public class FadeTransition : SceneTransition {
		public static FadeTransition Create() {
			return new FadeTransition();
		}
	}
}
