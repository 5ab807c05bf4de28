/*
 * Keeps wrapped objects and the camera within one repeat of the world. A coroutine started from
 * Update walks the registered items and re-places each at its copy nearest the camera. It yields
 * on every item for short lists and periodically for long ones. When the camera leaves the
 * 0..WidthInMeters or 0..HeightInMeters range, a hard wrap shifts depth-using items with the
 * camera, wraps the camera, re-places every item, notifies listeners and child particle systems,
 * and restarts the scan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace JaltaRen.World {
    public class WrapController : MonoBehaviour {


        /// <summary>
        /// Receives the step the camera was wrapped by, with each axis -1, 0 or 1.
        /// </summary>
        public delegate void OnHardWrapDelegate(int dx, int dy);


        #region Fields

        [NonSerialized]
        protected CameraController m_CameraController;

        [NonSerialized]
        protected List<Wrap> m_Items;

        #endregion


        #region Properties

        public CameraController CameraController {
            get {
                // Uses the parent WorldSceneController's camera controller, so that parent must
                // exist on first access.
                m_CameraController = m_CameraController ?? GetComponentInParent<WorldSceneController>().CameraController;
                return m_CameraController;
            }
        }
        

        public OnHardWrapDelegate OnHardWrap { get; set; }


        protected virtual List<Wrap> Items {
            get {
                m_Items = m_Items ?? new List<Wrap>();
                return m_Items;
            }
        }


        protected Coroutine UpdateCoroutine { get; set; }

        #endregion


        #region Instance Routines

        public void Add(Wrap item) {
            if (!Items.Contains(item)) {
                Items.Add(item);
            }
        }


        public void Remove(Wrap item) {
            Items.Remove(item);
        }

        
        /// <summary>
        /// Shifts the item by whole world widths toward the camera, along x only; items using depth
        /// measure width at their own z. For example, width 20, camera at 35 and item at 2 give
        /// diff 33 and round(1.65) = 2, so the display x is 42.
        /// </summary>
        public void WrapImmediate(Wrap item) {
            Vector2 diff = new Vector2() {
                x = CameraController.Transform.position.x - item.Position.x,
                y = 0f,
            };
            Vector2 dimensions = new Vector2() {
                x = item.UseZ ? Game.WidthInMetersAtZ(item.Position.z) : Game.WidthInMeters,
                y = 0f,
            };
            
            Vector2 diffCount = new Vector2() {
                x = Mathf.Round(diff.x / dimensions.x),
                y = 0f,
            };
            
            Vector3 displayPos = item.Position;
            displayPos.x += diffCount.x * dimensions.x;
            displayPos.y += diffCount.y * dimensions.y;

            item.DisplayPosition = displayPos;
        }


        public void WrapAllImmediate() {
            foreach (var item in Items) {
                WrapImmediate(item);
            }
        }
        #endregion


        #region Lifecycle Events

        protected virtual void OnDisable() {
            // Clearing the handle lets Update start a new loop once the object is enabled again.
            if (UpdateCoroutine != null) {
                StopCoroutine(UpdateCoroutine);
                UpdateCoroutine = null;
            }
        }

        
        protected virtual void Update() {
            if (UpdateCoroutine == null) {
                UpdateCoroutine = StartCoroutine(UpdateAsync());
            }
        }


        protected virtual IEnumerator UpdateAsync() {
            while(true) {
                for (int i = 0; i < Items.Count;) { 
                    
                    bool isAllowedToWrapCameraAndPlayer = true;

                    bool didWrapCameraAndPlayer = false;

                    if (isAllowedToWrapCameraAndPlayer) {


                        Vector3 cameraPosition = CameraController.Transform.position;

                        int dx = 0;
                        // A camera past either end steps back by one repeat: dx is -1 beyond
                        // WidthInMeters and +1 below 0, and dy works the same way vertically.
                        if (cameraPosition.x > Game.WidthInMeters) {
                            dx = -1;
                        } else if (cameraPosition.x < 0f) {
                            dx = 1;
                        }

                        int dy = 0;
                        if (cameraPosition.y > Game.HeightInMeters) {
                            dy = -1;
                        } else if (cameraPosition.y < 0f) {
                            dy = 1;
                        }

                        if (dx != 0 || dy != 0) {
                            var cameraPositionWrapped = CameraController.CalculateWrappedPosition(dx, dy);
                            foreach (var item in Items) {
                                // Items using depth have their logical position moved by the
                                // camera's wrap offset, keeping their place relative to the
                                // camera. Other items are re-placed by WrapImmediate below.
                                if (item.UseZ) {
                                    item.Position = item.Position - cameraPosition + cameraPositionWrapped;
                                }
                            }

                            CameraController.Wrap(dx, dy);
                            foreach (var item in Items) {
                                WrapImmediate(item);
                            }

                            if (OnHardWrap != null) {
                                OnHardWrap(dx, dy);
                            }

                            var particles = GetComponentsInChildren<ParticleSystem>();
                            foreach (ParticleSystem ps in particles) {
                                Game.WrapParticleSystem(ps, dx, dy);
                            }
                            
                            didWrapCameraAndPlayer = true;
                        }
                    }

                    if (didWrapCameraAndPlayer) {
                        didWrapCameraAndPlayer = false;
                        // After a hard wrap, the scan restarts from the first item on the next
                        // frame.
                        i = 0;
                        yield return null;
                        continue;
                    } else {
                        WrapImmediate(Items[i]);

                        // Yields after every item when there are fewer than 10, otherwise every
                        // tenth of the list. With 35 items the step is 3, so it yields at i 0, 3,
                        // 6 and onward, spreading one pass over 12 frames.
                        if (Items.Count < 10 || i % (Items.Count / 10) == 0) {
                            yield return null;
                        }
                    }

                    ++i;
                }

                // With no items the for loop never runs, so this yield stops the outer loop from
                // spinning within a single frame.
                if (Items.Count == 0) {
                    yield return null;
                }
            }
        }


        #endregion
    }
}
