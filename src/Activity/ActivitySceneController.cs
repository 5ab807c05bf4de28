/*
 * Base controller for activity scenes: it finds the scene's puppet, activates only the baby chosen
 * through ActivityBabyChooser, and observes that puppet and, when IsTouchEnabled, touches.
 * Registration happens in OnEnable and is undone in OnDisable. The puppet and touch callbacks are
 * virtual hooks for subclasses; here they do nothing, except that a cancelled touch is handled as
 * an ended one. Once the scene has transitioned in, its home button is pointed at a fade back to
 * the DressMenu scene.
 */
using SagoNavigation;
using SagoTouch;
using JaltaRen.BabyPuppet;
using SagoApp;
using UnityEngine;
using Is = SagoUtils.DisableAttribute;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Activity
{
	public class ActivitySceneController : SceneController, IPuppetObserver, ISingleTouchObserver
	{
		[Header("Testing")]
		[SerializeField] public BabyName ActiveBabyForTesting;

		[Header("Touch")]
		[SerializeField] public bool IsTouchEnabled;
		/// <summary>
		/// Points the Is attribute on TouchPriority at the static IsNotTouchEnabled predicate
		/// below.
		/// </summary>
		[Is(typeof(ActivitySceneController), "IsNotTouchEnabled")]
		[SerializeField] public int TouchPriority;

		private Puppet m_Puppet;

		public static ActivitySceneController Current
		{
			get {
				// Null when there is no navigator or when the current scene controller is not an
				// activity scene.
				return SceneNavigator.Instance ? SceneNavigator.Instance.CurrentSceneController as ActivitySceneController : null;
			}
		}

		public static bool IsNotTouchEnabled(Object obj)
		{
			var scene = obj as ActivitySceneController;
			// False for null, for a destroyed object and for any object that is not this
			// controller type.
			return scene && !scene.IsTouchEnabled;
		}

		public Puppet Puppet
		{
			get {
				// Choosers run first so that only the chosen baby is active;
				// GetComponentInChildren skips inactive objects by default, so the Puppet found
				// belongs to that baby.
				if (!m_Puppet) {
					ApplyActiveBaby();
					m_Puppet = GetComponentInChildren<Puppet>();
				}
				return m_Puppet;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			ApplyActiveBabyForTesting();
			InitFramesPerSecond();
		}

		protected virtual void OnDrawGizmosSelected()
		{
			ApplyActiveBabyForTesting();
		}

		protected virtual void OnDisable()
		{
			// Removed whatever IsTouchEnabled is, so turning the flag off while enabled still
			// unregisters.
			TouchDispatcher.Instance.Remove(this);
			if (Puppet) {
				Puppet.RemoveObserver(this);
			}
		}

		protected virtual void OnEnable()
		{
			Application.targetFrameRate = 60;
			if (IsTouchEnabled) {
				TouchDispatcher.Instance.Add(this, TouchPriority, true);
			}
			if (Puppet) {
				Puppet.AddObserver(this);
			}
		}

		public virtual bool OnTouchBegan(Touch touch)
		{
			return false;
		}

		public virtual void OnTouchMoved(Touch touch)
		{
			// noop
		}

		public virtual void OnTouchEnded(Touch touch)
		{
			// noop
		}

		public virtual void OnTouchCancelled(Touch touch)
		{
			OnTouchEnded(touch);
		}

		public virtual void OnBodyBehaviourComplete(BodyBehaviour behaviour)
		{
			// noop
		}

		public virtual void OnFaceBehaviourComplete(FaceBehaviour behaviour)
		{
			// noop
		}

		public virtual void OnGrabPuppet(Puppet puppet, Touch touch)
		{
			// noop
		}

		public virtual void OnReleasePuppet(Puppet puppet, Touch touch)
		{
			// noop
		}

		public virtual void OnPokePuppet(Puppet puppet)
		{
			// noop
		}

		public override void OnSceneDidTransitionIn(SceneController sceneController, SceneTransition transition)
		{
			base.OnSceneDidTransitionIn(sceneController, transition);

			var homeButton = GetComponentInChildren<HomeButton>();
			homeButton.Action = NavigateToDressMenu;
		}

		protected void ApplyActiveBaby()
		{
			// Passing true includes inactive choosers, so a baby hidden earlier can be switched
			// back on.
			var choosers = GetComponentsInChildren<ActivityBabyChooser>(true);
			foreach (var chooser in choosers) {
				chooser.SetActive();
			}
		}

		protected void ApplyActiveBabyForTesting()
		{
		}

		protected virtual void InitFramesPerSecond()
		{	

		}

		public void NavigateToDressMenu()
		{	
			// Fade out of this scene and into DressMenu, 0.75 seconds each way.
			var transOut = FadeTransition.Create();
			var transIn = FadeTransition.Create();
			transIn.Duration = 0.75f;
			transIn.Direction = SceneTransition.Directions.In;
			transOut.Duration = 0.75f;
			transOut.Direction = SceneTransition.Directions.Out;
			SceneNavigator.Instance.NavigateToScene(JaltaRenResources.GetSceneReference("DressMenu"), transOut, transIn, null, true, true);
		}
	}
}
