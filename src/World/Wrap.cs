/*
 * Tracks two positions for a wrapped world object: Position, its logical location, and
 * DisplayPosition, where it is drawn after wrapping. Setting either one writes the transform, and
 * moving Position carries the current display offset along with it. While enabled the object
 * registers with the scene's WrapController, which sets DisplayPosition to the copy nearest the
 * camera.
 */
using System;
using UnityEngine;


namespace JaltaRen.World {
    public class Wrap : MonoBehaviour {

    #region Fields

        [SerializeField]
        protected bool m_UseZ;

        [NonSerialized]
        private Vector3 m_DisplayPosition;

        [NonSerialized]
        private WorldSceneController m_Scene;

        [NonSerialized]
        private Vector3 m_Position;

        [NonSerialized]
        private Transform m_Transform;


        #endregion

        #region Properties

        public Vector3 DisplayPosition {
            get {
                return m_DisplayPosition;
            }
            set {
                if (m_DisplayPosition != value) {
                    m_DisplayPosition = value;
                    Transform.position = m_DisplayPosition;
                }
            }
        }


        public WorldSceneController Scene {
            get {
                m_Scene = m_Scene ?? GetComponentInParent<WorldSceneController>();
                return m_Scene;
            }
        }


        public Vector3 Position {
            get {
                return m_Position;
            }
            set {
                if (m_Position != value) {
                    // Keeps the wrap offset. If the display is 20 units right of the logical
                    // position and Position moves from 5 to 6, the display moves from 25 to 26.
                    m_DisplayPosition = value + (m_DisplayPosition - m_Position);
                    m_Position = value;
                    Transform.position = m_DisplayPosition;
                }
            }
        }


        
        public bool UseZ { get { return m_UseZ; } }


        public Transform Transform {
            get {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        #endregion


        #region Instance Routines

        public virtual void RefreshPosition() {
            // Sets both positions to the transform's current position, dropping any wrap offset.
            // Awake uses this to seed both from where the object was placed.
            m_DisplayPosition = Transform.position;
            m_Position = Transform.position;
        }

        #endregion


        #region Lifecycle Events

        protected virtual void Awake() {
            RefreshPosition();
        }


        protected virtual void OnEnable() {
            // Scene is looked up in the parents on first access. An object with no
            // WorldSceneController above it, or whose scene has no WrapController, does not
            // register.
            if (Scene && Scene.WrapController) {
                Scene.WrapController.Add(this);
            }
        }


        protected virtual void OnDisable() {
            if (Scene && Scene.WrapController) {
                Scene.WrapController.Remove(this);
            }
        }

        #endregion
    }
}
