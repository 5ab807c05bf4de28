// Stand-in for SagoNavigation's SceneNavigator: out transition, scene load via SceneManager, in transition.
using System;
using System.Collections;
using SagoCore.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SagoNavigation {
	public class SceneNavigator : MonoBehaviour {
		private static SceneNavigator s_Instance;

		[NonSerialized] private SceneController m_CurrentSceneController;
		[NonSerialized] private SceneController m_IntroducedSceneController;
		[NonSerialized] private bool m_IsNavigating;

		public static SceneNavigator Instance {
			get { return s_Instance; }
		}

		public SceneController CurrentSceneController {
			get {
				if (!m_CurrentSceneController) m_CurrentSceneController = FindObjectOfType<SceneController>();
				return m_CurrentSceneController;
			}
		}

		public void NavigateToScene(SceneReference scene, SceneTransition transitionOut, SceneTransition transitionIn, object options, bool arg5, bool arg6) {
			if (m_IsNavigating) return;
			StartCoroutine(Navigate(scene, transitionOut, transitionIn));
		}

		private void Awake() {
			s_Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		// A scene loaded without the navigator (the first one) is transitioned in at once.
		private void Update() {
			var current = m_IsNavigating ? null : CurrentSceneController;
			if (!current || current == m_IntroducedSceneController) return;
			m_IntroducedSceneController = current;
			var transition = FadeTransition.Create();
			transition.Direction = SceneTransition.Directions.In;
			Broadcast(c => c.OnSceneWillTransitionIn(current, transition));
			Broadcast(c => c.OnSceneDidTransitionIn(current, transition));
		}

		private IEnumerator Navigate(SceneReference scene, SceneTransition transitionOut, SceneTransition transitionIn) {
			m_IsNavigating = true;
			var from = CurrentSceneController;
			string name = System.IO.Path.GetFileNameWithoutExtension(scene.Path);
			Host.Print("scene: " + SceneManager.GetActiveScene().name + " -> " + name);
			if (transitionOut != null && transitionOut.Duration > 0f) yield return new WaitForSeconds(transitionOut.Duration);
			Broadcast(c => c.OnSceneDidTransitionOut(from, transitionOut));
			SceneManager.LoadScene(name);
			m_CurrentSceneController = null;
			var to = m_IntroducedSceneController = CurrentSceneController;
			Broadcast(c => c.OnSceneWillTransitionIn(to, transitionIn));
			if (transitionIn != null && transitionIn.Duration > 0f) yield return new WaitForSeconds(transitionIn.Duration);
			Broadcast(c => c.OnSceneDidTransitionIn(to, transitionIn));
			m_IsNavigating = false;
		}

		private static void Broadcast(Action<SceneController> call) {
			foreach (var controller in FindObjectsOfType<SceneController>()) call(controller);
		}
	}
}
