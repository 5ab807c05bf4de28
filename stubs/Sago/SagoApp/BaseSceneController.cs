// Stand-in for SagoApp's BaseSceneController: a scene controller that can take touches and go to its NextScene.
using SagoCore.Scenes;
using SagoNavigation;
using SagoTouch;
using UnityEngine;

namespace SagoApp {
	public class BaseSceneController : SceneController, ISingleTouchObserver {
		[SerializeField] protected bool m_ReceiveTouches = true;
		public SceneReference NextScene;

		public bool ReceiveTouches {
			get { return m_ReceiveTouches; }
			set { m_ReceiveTouches = value; }
		}

		protected virtual void Reset() {
			ReceiveTouches = true;
		}

		protected virtual void Start() {
		}

		protected virtual void OnEnable() {
			if (ReceiveTouches && TouchDispatcher.Instance) TouchDispatcher.Instance.Add(this, 0, true);
		}

		protected virtual void OnDisable() {
			if (TouchDispatcher.Instance) TouchDispatcher.Instance.Remove(this);
		}

		public virtual bool OnTouchBegan(Touch touch) {
			return false;
		}

		public virtual void OnTouchMoved(Touch touch) {
		}

		public virtual void OnTouchEnded(Touch touch) {
		}

		public virtual void OnTouchCancelled(Touch touch) {
		}

		public void NavigateToNextScene() {
			var transitionOut = FadeTransition.Create();
			transitionOut.Direction = SceneTransition.Directions.Out;
			transitionOut.Duration = 0.75f;
			var transitionIn = FadeTransition.Create();
			transitionIn.Direction = SceneTransition.Directions.In;
			transitionIn.Duration = 0.75f;
			SceneNavigator.Instance.NavigateToScene(NextScene, transitionOut, transitionIn, null, true, true);
		}
	}
}
