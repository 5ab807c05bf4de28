/*
 * Each baby registers with the TouchDispatcher while enabled and claims a touch that begins on its
 * own Collider2D. It then shifts its x by that touch's travel in world units. MovementTouchUpdate
 * is public, so callers outside the touch callbacks can use it. The first Update restores the
 * saved position from WorldState, and OnDisable writes it back with x wrapped into the world
 * width. The write happens only after a restore has been tried.
 */
using System;
using System.Collections.Generic;
using JaltaRen.BabyPuppet;
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace JaltaRen.World {
    // A baby walking in the world: the hero walks with scene drags; any baby can be dragged by a finger
    // on it. Its place is kept in WorldState when it leaves and read back after the scene has started.
    public class WorldBaby : MonoBehaviour, ISingleTouchObserver {
        [SerializeField]
        protected BabyName m_BabyName;

        [NonSerialized]
        protected Wrap m_Wrap;

        [NonSerialized]
        protected SagoTouch.Touch m_HeldTouch, m_MoveTouch;

        [NonSerialized]
        protected Vector2 m_MovePosition;

        [NonSerialized]
        protected bool m_IsRestored;

        public static List<WorldBaby> All {
            // Scans the scene and builds a new list on every access.
            get { return new List<WorldBaby>(FindObjectsOfType<WorldBaby>()); }
        }

        public static WorldBaby Hero { get; set; }

        public static bool IsAnyDragging {
            // True while any baby holds a finger on itself; walking the hero by scene drags does
            // not count.
            get { return All.Exists(baby => baby.m_HeldTouch != null); }
        }

        public static string MakeWorldStateKey(BabyName name) {
            // The string form of BabyName goes after the WorldBaby/ prefix.
            return "WorldBaby/" + name;
        }

        public BabyName BabyName {
            get { return m_BabyName; }
            set { m_BabyName = value; }
        }

        public Vector3 Position {
            // Reads and writes go through the Wrap component, not the transform.
            get { return Wrap.Position; }
            set { Wrap.Position = value; }
        }

        protected Wrap Wrap {
            get {
                if (!m_Wrap) m_Wrap = GetComponent<Wrap>();
                return m_Wrap;
            }
        }

        // Moves along x by the touch's travel since its last update.
        public void MovementTouchUpdate(SagoTouch.Touch touch) {
            // The first update of a new touch only records where it is. Movement starts from the
            // next update of that same touch. For example, a move from screen points that map to x
            // = 3.0 and then x = 3.5 moves the baby 0.5 m right.
            if (touch == m_MoveTouch) {
                Camera camera = Camera.main;
                float dx = camera.ScreenToWorldPoint(touch.Position).x - camera.ScreenToWorldPoint(m_MovePosition).x;
                Position += new Vector3(dx, 0f, 0f);
            }
            m_MoveTouch = touch;
            m_MovePosition = touch.Position;
        }

        public bool OnTouchBegan(SagoTouch.Touch touch) {
            // Refuses a second finger, and any touch that does not begin over the collider.
            if (m_HeldTouch != null || !GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(touch.Position))) return false;
            m_HeldTouch = touch;
            // Records the touch, so later moves are measured from here.
            MovementTouchUpdate(touch);
            return true;
        }

        public void OnTouchMoved(SagoTouch.Touch touch) {
            MovementTouchUpdate(touch);
        }

        public void OnTouchEnded(SagoTouch.Touch touch) {
            // Only the hold ends and m_MoveTouch is kept; a later, different touch still starts
            // without a jump because it does not match it.
            m_HeldTouch = null;
        }

        public void OnTouchCancelled(SagoTouch.Touch touch) {
            m_HeldTouch = null;
        }

        protected virtual void OnEnable() {
            if (TouchDispatcher.Instance) TouchDispatcher.Instance.Add(this, 0);
        }

        protected virtual void OnDisable() {
            if (TouchDispatcher.Instance) TouchDispatcher.Instance.Remove(this);
            // Skipped until Update has tried a restore, so disabling before the first frame can't
            // overwrite the saved entry with the scene's starting place.
            if (m_IsRestored && WorldState.Current) {
                Vector3 position = Position;
                // Mathf.Repeat wraps x into [0, 40); for example, -5 becomes 35 and 85 becomes 5.
                position.x = Mathf.Repeat(position.x, Game.WidthInMeters);
                WorldState.Current.Save(MakeWorldStateKey(BabyName), position);
            }
        }

        // Read in the first Update, after every Start: the scene controller only peeks at the entries.
        protected virtual void Update() {
            // Runs once; m_IsRestored is set even when nothing was saved.
            if (m_IsRestored) return;
            m_IsRestored = true;
            object saved = WorldState.Current ? WorldState.Current.Restore(MakeWorldStateKey(BabyName)) : null;
            if (saved == null) return;
            // Unboxes the entry as the Vector3 that OnDisable saves.
            Position = (Vector3)saved;
            // Only the hero snaps the camera, so the camera doesn't ease across the world from its
            // old place.
            if (this == Hero && WorldSceneController.Current) WorldSceneController.Current.CameraController.SnapToHero();
        }
    }
}
