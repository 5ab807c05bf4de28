/*
 * A tap-to-continue button kept as one shared instance that survives scene loads, found in the
 * scene or built from a prefab on first use. It runs a small state machine: Show makes it
 * tappable, and a tap either fires at once when SkipArmedPhase is set or arms it, showing a
 * confirm graphic that a second tap fires, while a touch on the full-screen dismiss area, a
 * timeout or a too-quick second tap cancels. Firing disables touches and invokes Action, which
 * defaults to a fade to DressMenu. Hide waits in Hiding until bounces stop; Update drives that and
 * the armed timeout.
 */
using System;
using System.Collections;
using SagoApp;
using SagoAudio;
using SagoCore.Resources;
using SagoLayout;
using SagoNavigation;
using SagoTouch;
using UnityEngine;
using Is = SagoUtils.DisableAttribute;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Activity
{
	public class ContinueButton : MonoBehaviour
	{
		[Header("Visibility")]
		[SerializeField] public bool StartHidden;
		[Is(typeof(ContinueButton), "CheckStartHidden")]
		[SerializeField] public bool AutoShow;
		[Is(typeof(ContinueButton), "CheckAutoShow")]
		[SerializeField] public float AutoShowDelay;

		[Header("Armed Phase")]
		[SerializeField] public bool SkipArmedPhase;
		[Is(typeof(ContinueButton), "CheckSkipArmedPhase")]
		[SerializeField] public float ArmedDuration;
		[Is(typeof(ContinueButton), "CheckSkipArmedPhase")]
		[SerializeField] public float SpazzGuardDuration;

		/// <summary>
		/// Showing accepts taps, Armed waits for a confirming tap, Hiding waits for bounces to end
		/// before Hidden, and Fired ignores further taps.
		/// </summary>
		public enum States { Showing, Hiding, Hidden, Armed, Fired }

		/// <summary>
		/// Cached shared instance returned by Current; cleared by Destroy and by OnDestroy of that
		/// same instance.
		/// </summary>
		protected static ContinueButton s_Current;

		[NonSerialized] private Artboard m_Artboard;
		[NonSerialized] private Transform m_Confirm;
		[NonSerialized] private TouchArea m_DismissArea;
		[NonSerialized] private TouchAreaObserver m_DismissAreaObserver;
		[NonSerialized] private Transform m_Continue;
		[NonSerialized] private SizeInPoints m_SizeInPoints;
		[NonSerialized] private TouchArea m_TouchArea;
		[NonSerialized] private TouchAreaObserver m_TouchAreaObserver;
		[NonSerialized] private Transform m_Transform;

		/// <summary>
		/// Inspector predicates for the Is attributes above: AutoShow is tied to StartHidden,
		/// AutoShowDelay to AutoShow, and both armed timings to SkipArmedPhase.
		/// </summary>
		public static bool CheckStartHidden(UnityEngine.Object button)
		{
			return !(button as ContinueButton).StartHidden;
		}

		public static bool CheckAutoShow(UnityEngine.Object button)
		{
			return !(button as ContinueButton).AutoShow;
		}

		protected static bool CheckSkipArmedPhase(UnityEngine.Object button)
		{
			return (button as ContinueButton).SkipArmedPhase;
		}

		protected static bool IsQuitting { get; set; }

		public static ContinueButton Current {
			get {
				// Outside play mode nothing is found or created, so editor code gets null.
				if (!Application.isPlaying) {
					return null;
				}
				// While the application quits the cache is returned as it is, even if null, so no
				// new button is instantiated during shutdown.
				if (IsQuitting) {
					return s_Current;
				} else if (s_Current == null) {
					s_Current = GameObject.FindObjectOfType<ContinueButton>();
					if (s_Current == null) {
						var buttonPrefab = (GameObject)ResourceReferenceLoader.Load<UnityEngine.GameObject>(JaltaRenResources.GetResourceReference("Activity/Continue Button.prefab")).asset;
						var buttonInstance = GameObject.Instantiate(buttonPrefab);
						buttonInstance.name = "Continue Button";
						GameObject.DontDestroyOnLoad(buttonInstance);
						s_Current = buttonInstance.GetComponentInChildren<ContinueButton>();
					}
				}
				return s_Current;
			}
		}

		/// <summary>
		/// Time.time when Arm ran; read by Fire for the quick-tap guard and by RunArmedTimeout.
		/// </summary>
		private float ArmedTimestamp { get; set; }

		public virtual Action Action { get; set; }

		public virtual Artboard Artboard {
			get {
				m_Artboard = m_Artboard ? m_Artboard : transform.Find("Artboard").GetComponent<Artboard>();
				return m_Artboard;
			}
		}

		public virtual Transform Confirm {
			get {
				m_Confirm = m_Confirm ? m_Confirm : Artboard.Transform.Find("Meshes/Confirm");
				return m_Confirm;
			}
		}

		/// <summary>
		/// Created lazily on the Artboard camera's object with priority one below the button's
		/// area, covering the whole screen and passing touches on; a touch down on it calls Disarm,
		/// which does nothing unless Armed.
		/// </summary>
		private TouchArea DismissArea {
			get {
				if (!m_DismissArea) {
					var priority = TouchArea.Priority - 1;
					var camera = Artboard.Camera;
					m_DismissArea = camera.gameObject.AddComponent<TouchArea>();
					m_DismissArea.TouchAnywhere = true;
					m_DismissArea.PassTouchesThrough = true;
					m_DismissArea.Priority = priority;
					var observer = camera.gameObject.AddComponent<TouchAreaObserver>();
					observer.TouchDownDelegate = OnTouchDismissArea;
				}
				return m_DismissArea;
			}
		}

		public virtual Transform Continue {
			get {
				m_Continue = m_Continue ? m_Continue : Artboard.Transform.Find("Meshes/Continue");
				return m_Continue;
			}
		}

		/// <summary>
		/// True while either mesh has an active, enabled BounceScaleBehaviour; RunHiding waits on
		/// this so the hide bounce can finish first.
		/// </summary>
		public virtual bool IsBouncing {
			get {
				var confirmScaler = Confirm.GetComponent<BounceScaleBehaviour>();
				if (confirmScaler && confirmScaler.gameObject.activeInHierarchy && confirmScaler.enabled) {
					return true;
				}
				var continueScaler = Continue.GetComponent<BounceScaleBehaviour>();
				if (continueScaler && continueScaler.gameObject.activeInHierarchy && continueScaler.enabled) {
					return true;
				}
				return false;
			}
		}

		public virtual SizeInPoints SizeInPoints {
			get {
				m_SizeInPoints = m_SizeInPoints ? m_SizeInPoints : GetComponentInChildren<SizeInPoints>();
				return m_SizeInPoints;
			}
		}

		public virtual States State { get; private set; }

		public virtual TouchArea TouchArea {
			get {
				m_TouchArea = m_TouchArea ? m_TouchArea : GetComponentInChildren<TouchArea>();
				return m_TouchArea;
			}
		}

		public virtual TouchAreaObserver TouchAreaObserver {
			get {
				m_TouchAreaObserver = m_TouchAreaObserver ? m_TouchAreaObserver : GetComponentInChildren<TouchAreaObserver>();
				return m_TouchAreaObserver;
			}
		}

		public virtual Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		public virtual void Show()
		{
			// Only from Hidden or Armed; resets the graphics to the Continue mesh, turns off the
			// dismiss area and restarts the Continue bounce.
			if (State == States.Hidden || State == States.Armed) {
				TouchArea.enabled = true;
				DismissArea.enabled = false;
				Confirm.gameObject.SetActive(false);
				Continue.gameObject.SetActive(true);
				var scaler = Continue.GetComponent<BounceScaleBehaviour>();
				float amplitudeInPercent = scaler.AmplitudeInPercent;
				// The amplitude is set to 100 percent for this Trigger call when coming from
				// Hidden, kept as configured when coming from Armed, and put back right
				// afterwards.
				scaler.AmplitudeInPercent = (State == States.Armed) ? amplitudeInPercent : 100f;
				scaler.Trigger();
				scaler.AmplitudeInPercent = amplitudeInPercent;
				State = States.Showing;
			}
		}

		public virtual void ShowAfterDelay(float delay)
		{
			StartCoroutine(RunShowAfterDelay(delay)); // will cancel if you destroy
		}

		public virtual void Hide()
		{
			// Only marks the state and resets the graphics; HideImmediate runs later from
			// RunHiding once IsBouncing is false.
			if (State == States.Showing || State == States.Armed || State == States.Fired) {
				TouchArea.enabled = true;
				DismissArea.enabled = false;
				Confirm.gameObject.SetActive(false);
				Continue.gameObject.SetActive(true);
				State = States.Hiding;
			}
		}

		public virtual void HideImmediate()
		{
			// Runs unconditionally from any state; Awake also uses it when StartHidden is set.
			Confirm.gameObject.SetActive(false);
			Continue.gameObject.SetActive(false);
			TouchArea.enabled = false;
			State = States.Hidden;
		}

		public virtual void StopBouncing()
		{
			// Stops only the Continue bounce, not the Confirm one.
			var scaler = Continue.GetComponent<BounceScaleBehaviour>();
			scaler.enabled = false;
		}

		private IEnumerator RunShowAfterDelay(float delay)
		{
			float timeElapsed = 0f;
			// Adds frame time while Hidden and calls Show once delay is passed; Show moves to
			// Showing, which ends the loop. If State leaves Hidden any other way first, it ends
			// without showing.
			while (State == States.Hidden) {
				timeElapsed += Time.deltaTime;
				if (timeElapsed > delay) {
					Show();
				}
				yield return null;
			}
		}

		private void OnTouchUp(TouchArea touchArea, Touch touch)
		{
			// Only taps count, and only in Showing or Armed; every other state ignores the touch.
			if (touch.IsTap) {
				switch (State) {
					case States.Showing:
						if (SkipArmedPhase) {
							FireFromShowing();
						} else {
							Arm();
						}
						break;
					case States.Armed:
						Fire();
						break;
				}
			}
		}

		private void OnTouchDismissArea(TouchArea touchArea, Touch touch)
		{
			Disarm();
		}

		private void Arm()
		{
			// Swaps Continue for the Confirm mesh, enables the dismiss area and stamps
			// ArmedTimestamp.
			if (State == States.Showing) {
				DismissArea.enabled = true;
				Confirm.gameObject.SetActive(true);
				Continue.gameObject.SetActive(false);
				var scaler = Confirm.GetComponent<BounceScaleBehaviour>();
				scaler.Trigger();
				ArmedTimestamp = Time.time;
				State = States.Armed;
			}
		}

		private void Disarm()
		{
			if (State == States.Armed) {
				DismissArea.enabled = false;
				Confirm.gameObject.SetActive(false);
				Continue.gameObject.SetActive(true);
				var scaler = Continue.GetComponent<BounceScaleBehaviour>();
				scaler.Trigger();
				State = States.Showing;
			}
		}

		private void Fire()
		{
			if (State == States.Armed) {
				// A confirm tap within SpazzGuardDuration of arming disarms instead of firing;
				// with the 0.2 s default, a second tap 0.15 s after arming returns to Showing.
				if (Time.time - ArmedTimestamp < SpazzGuardDuration) {
					Disarm();
					return;
				}
				// Both touch areas are turned off before Action runs, so no further taps reach
				// this button.
				TouchArea.enabled = false;
				DismissArea.enabled = false;
				var scaler = Confirm.GetComponent<BounceScaleBehaviour>();
				scaler.Trigger();
				State = States.Fired;
				if (Action == null) {
					Debug.LogWarning("ContinueButton fired with no Action assigned", this);
				} else {
					Action();
				}
			}
		}
		private void FireFromShowing()
		{
			// Fires straight from Showing without checking State; unlike Fire it bounces the
			// Continue mesh and plays the Tap sound from a child AudioSet.
			TouchArea.enabled = false;
			DismissArea.enabled = false;
			var scaler = Continue.GetComponent<BounceScaleBehaviour>();
			scaler.Trigger();
			var audioSet = GetComponentInChildren<AudioSet>();
			audioSet.Play("Tap");
			State = States.Fired;
			if (Action == null) {
				Debug.LogWarning("ContinueButton fired with no Action assigned", this);
			} else {
				Action();
			}
		}

		private void RunArmedTimeout()
		{
			// With the 1.75 s default from Reset, an armed button left untouched longer than that
			// returns to Showing.
			if (State == States.Armed && Time.time - ArmedTimestamp > ArmedDuration) {
				Disarm();
			}
		}

		private void RunHiding()
		{
			if (State == States.Hiding && !IsBouncing) {
				HideImmediate();
			}
		}

		public static void Destroy()
		{
			// Destroys the shared instance's whole game object and clears the cache, so the next
			// Current finds or creates a new one.
			if (s_Current) {
				GameObject.Destroy(s_Current.gameObject);
				s_Current = null;
			}
		}
		public virtual void NavigateToWorld()
		{
			
		}

		public virtual void NavigateToDressMenu()
		{	
			var transOut = FadeTransition.Create();
			var transIn = FadeTransition.Create();
			transIn.Duration = 0.75f;
			transIn.Direction = SceneTransition.Directions.In;
			transOut.Duration = 0.75f;
			transOut.Direction = SceneTransition.Directions.Out;
			SceneNavigator.Instance.NavigateToScene(JaltaRenResources.GetSceneReference("DressMenu"), transOut, transIn, null, true, true);
		}
		public virtual void Reset()
		{
			// Unity calls Reset when the component is added or reset in the editor; these are the
			// starting values.
			StartHidden = false;
			SkipArmedPhase = false;
			ArmedDuration = 1.75f;
			SpazzGuardDuration = 0.2f;
		}

		protected virtual void Awake()
		{
			// Reading DismissArea here creates it up front and keeps it disabled until Arm.
			TouchAreaObserver.TouchUpDelegate = OnTouchUp;
			DismissArea.enabled = false;
			if (StartHidden) {
				HideImmediate();
			}
			// An Action already assigned is kept; otherwise the button fades to DressMenu.
			if (Action == null) {
				Action = NavigateToDressMenu;
			}
		}

		protected virtual void Start()
		{
			// AutoShow only applies to a button that starts hidden.
			if (StartHidden && AutoShow) {
				ShowAfterDelay(AutoShowDelay);
			}
		}

		protected virtual void Update()
		{
			// Both checks run every frame, and each only acts in its own state.
			RunArmedTimeout();
			RunHiding();
		}

		protected virtual void OnDestroy()
		{
			// Clears the cache only when the destroyed button is the cached one.
			if (s_Current == this) {
				s_Current = null;
			}
		}

		protected virtual void OnApplicationQuit()
		{
			// Makes Current stop creating buttons while Unity tears objects down.
			IsQuitting = true;
		}
	}
}
