/*
 * Controls the world scene. While enabled it is the static Current instance, receives touches
 * through the dispatcher and forwards drags to the hero baby for movement. On start it enters the
 * Normal state, hooks up the home button and, unless saved baby state exists, shuffles the babies'
 * horizontal positions before snapping the camera to the hero. Transitioning in re-enables saving
 * and re-wraps every wrapped object; transitioning out notifies OnSceneTransitionedOut and returns
 * the state to Normal. Camera, wrap and home button components are found lazily among its children
 * and cached.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SagoCore.Scenes;
using SagoDebug;
using System;


namespace JaltaRen.World {
    public class WorldSceneController : SagoApp.BaseSceneController {
        #region Types
        
        /// <summary>
        /// Unknown is the initial value. Start moves to Normal only from Unknown, and
        /// NavigateToActivity only leaves Normal.
        /// </summary>
        public enum SceneControllerState {
            Unknown = 0,
            Normal = 1,
            NavigatingToActivity = 2,
        }

        public delegate void OnSceneDidTransitionOutDelegate();

        #endregion


        #region Inspector

        [Tooltip("In case we need to tweak to account for scale (default -9.8)")]
        [SerializeField]
        protected float m_Gravity = -9.8f;

        #endregion


        #region Instance Variables

        [System.NonSerialized]
        protected CameraController m_CameraController;

        [System.NonSerialized]
        protected SagoApp.HomeButton m_HomeButton;

        [System.NonSerialized]
        protected SceneControllerState m_State = SceneControllerState.Unknown;

        [System.NonSerialized]
        protected WrapController m_WrapController;

        #endregion


        #region Static Properties

        public static WorldSceneController Current { get; protected set; }

        #endregion


        #region Properties

        /// <summary>
        /// Found once among the children and cached. WorldMusic and WrapController reach the camera
        /// through this property.
        /// </summary>
        public virtual CameraController CameraController
        {
            get {
                if (m_CameraController == null)
                {
                    m_CameraController = GetComponentInChildren<CameraController>();
                }
                return m_CameraController;
            }
        }

        public virtual float Gravity { get { return m_Gravity; } }

        public virtual SagoApp.HomeButton HomeButton {
            get {
                if (m_HomeButton == null) {
                    m_HomeButton = GetComponentInChildren<SagoApp.HomeButton>();
                }
                return m_HomeButton;
            }
        }
    

        public virtual SceneControllerState State
        {
            get
            {
                return m_State;
            }
            protected set
            {
                // Setting an equal state does nothing. Otherwise the will-change hook runs while
                // the old value is still stored, and the did-change hook runs after the new one is
                // stored.
                var oldState = m_State;
                var newState = value;
                if (oldState != newState)
                {
                    OnStateWillChange(oldState, newState);
                    m_State = value;
                    OnStateDidChange(oldState, newState);
                }
            }
        }

        public virtual WrapController WrapController
        {
            get
            {
                if (m_WrapController == null)
                {
                    m_WrapController = GetComponentInChildren<WrapController>();
                }
                return m_WrapController;
            }
        }

        public OnSceneDidTransitionOutDelegate OnSceneTransitionedOut { get; set; }

        #endregion


        #region Lifecycle

        protected override void Reset() {
            base.Reset();
            ReceiveTouches = true;
        }

        
        protected override void OnEnable() {
            // MakeCurrent runs first, so anything reached during base.OnEnable and the hero search
            // already sees this instance as Current.
            MakeCurrent(this);
            ReceiveTouches = false;
            base.OnEnable();
            if (Application.isPlaying && SagoTouch.TouchDispatcher.Instance) {
                SagoTouch.TouchDispatcher.Instance.Add(this, -10);
            }
            ReceiveTouches = true;


            // The first world baby whose name matches the activity's active baby becomes the hero.
            // With no match, Hero is left unchanged.
            foreach (var baby in WorldBaby.All) {
                if (baby.BabyName == JaltaRen.Activity.ActivityBabyChooser.ActiveBaby) {
                    WorldBaby.Hero= baby;
                    break;
                }
            }

            // Entering the world clears music overrides, which lets region-based mixing resume.
            if (WorldMusic.Current) {
                WorldMusic.Current.ClearOverrideSettings();
            }
        }


        protected override void OnDisable() {
            base.OnDisable();
            ResignCurrent(this);
        }


        protected override void Start() {
            base.Start();
            // Only an unset state becomes Normal; a state set earlier is kept.
            if (State == SceneControllerState.Unknown) {
                State = SceneControllerState.Normal;
            }
            HomeButton.Action = OnTouchHomeButton;
            InitFramesPerSecond();
            ShuffleJaltaRen();
        }

        #endregion


        #region Static Methods

        protected static void MakeCurrent(WorldSceneController instance)
        {
            Current = instance;
        }


        /// <summary>
        /// Clears Current only if it still points to this instance. This stops an older
        /// controller's disable from unsetting a newer one that was enabled first.
        /// </summary>
        protected static void ResignCurrent(WorldSceneController instance)
        {
            if (Current == instance)
            {
                Current = null;
            }
        }

        #endregion


        #region Instance Methods

        /// <summary>
        /// Ignored unless the state is Normal, so repeated calls while navigating do nothing.
        /// OnSceneDidTransitionOut later returns the state to Normal.
        /// </summary>
        public void NavigateToActivity()
        {
            if (State == SceneControllerState.Normal)
            {
                State = SceneControllerState.NavigatingToActivity;
            }
        }


        protected void OnStateDidChange(SceneControllerState oldState, SceneControllerState newState)
        {

        }


        protected void OnStateWillChange(SceneControllerState oldState, SceneControllerState newState)
        {
        }

        #endregion


        #region ISceneControllerEvents Members

        public override void OnSceneDidTransitionOut(SagoNavigation.SceneController sceneController, SagoNavigation.SceneTransition transition)
        {
            base.OnSceneDidTransitionOut(sceneController, transition);
            // Listeners run before the state resets, so they still see the state that was set
            // before the transition.
            if (OnSceneTransitionedOut != null)
            {
                OnSceneTransitionedOut();
            }
            State = SceneControllerState.Normal;
        }

        public override void OnSceneWillTransitionIn(SagoNavigation.SceneController sceneController, SagoNavigation.SceneTransition transition)
        {
            base.OnSceneWillTransitionIn(sceneController, transition);
            if (WorldState.Current)
            {
                // Re-enables saving, which ClearAll suspends by default when the home button is
                // used.
                WorldState.Current.IsSavingSuspended = false;
            }
            // Places every registered Wrap at its copy nearest the camera before the scene is
            // shown.
            WrapController.WrapAllImmediate();
        }

        #endregion


        #region SagoTouch.ISingleTouchObserver Members

        public override bool OnTouchBegan(SagoTouch.Touch touch)
        {
            return true;
        }

        public override void OnTouchMoved(SagoTouch.Touch touch)
        {
            // Drags steer the hero only while no baby is being dragged.
            if (WorldBaby.Hero && !WorldBaby.IsAnyDragging) {
                WorldBaby.Hero.MovementTouchUpdate(touch);
            }
        }

        public override void OnTouchEnded(SagoTouch.Touch touch)
        {
        }
        
        public override void OnTouchCancelled(SagoTouch.Touch touch)
        {
            // A cancelled touch is handled the same way as an ended one.
            OnTouchEnded(touch);
        }

        #endregion

        
        #region Event Handlers

        /// <summary>
        /// Empties the saved world state and suspends saving. The next Start then finds no saved
        /// baby state and shuffles, and saving resumes when the scene next transitions in.
        /// </summary>
        protected virtual void OnTouchHomeButton() {
            if (SagoNavigation.SceneNavigator.Instance && WorldState.Current)
            {
                WorldState.Current.ClearAll();
            }
        }

        #endregion


        #region Abstract Routines

        protected virtual void ShuffleJaltaRen()
        {
            // Saved state for any baby means positions are being restored, so the shuffle is
            // skipped. Passing false to Restore leaves the entry in place.
            if (WorldState.Current) {
                foreach (JaltaRen.BabyPuppet.BabyName name in Enum.GetValues(typeof(JaltaRen.BabyPuppet.BabyName)).Cast<JaltaRen.BabyPuppet.BabyName>()) {
                    if (WorldState.Current.Restore(WorldBaby.MakeWorldStateKey(name), false) != null) {
                        return;
                    }
                }
            }

            List<float> shuffledXs = new List<float>();
            foreach (var baby in WorldBaby.All) {
                shuffledXs.Add(baby.Position.x);
            }
            // Swaps each slot with a random index drawn from the whole list. Only x values move,
            // so each baby takes some baby's x while keeping its own y and z.
            for (int i = 0; i < shuffledXs.Count; i++) {
                int j = UnityEngine.Random.Range(0, shuffledXs.Count);
                var t = shuffledXs[i];
                shuffledXs[i] = shuffledXs[j];
                shuffledXs[j] = t;
            }
            for (int i = 0; i < WorldBaby.All.Count; i++) {
                var baby = WorldBaby.All[i];
                baby.Position = new Vector3(shuffledXs[i], baby.Position.y, baby.Position.z);
            }

            // Runs only after a shuffle, so the camera starts on the hero's new position.
            CameraController.SnapToHero();
        }

        protected virtual void InitFramesPerSecond()
        {

        }
        #endregion
    }
}
