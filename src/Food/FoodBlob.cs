/*
 * While it holds its touch, the blob follows the finger in x and y and keeps its own z. Each frame
 * it checks the mouth and the face through the overlay and PuppetMaster, both reached through
 * BowlController. Touch is cleared before Eat or Splat, so later frames do nothing until Destroy
 * takes effect.
 */
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Food {
    // A blob of food on the finger. An open mouth takes it at a touch; a willing one when it is let
    // go there. Pushed onto a face that won't have it, or let go on the face, it splats.
    public class FoodBlob : MonoBehaviour {
        /// <summary>
        /// Within 2 world units of the face centre the blob counts as near.
        /// </summary>
        private const float NearDistance = 2f;

        private Transform m_Transform;
        private bool m_IsNear;

        public Transform Transform {
            get {
                if (!m_Transform) m_Transform = GetComponent<Transform>();
                return m_Transform;
            }
        }

        /// <summary>
        /// Set this before Initialize, because Initialize reaches PuppetMaster through it.
        /// </summary>
        public BowlController BowlController { get; set; }
        private Touch Touch { get; set; }

        private PuppetMaster PuppetMaster {
            get { return BowlController.SceneController.PuppetMaster; }
        }

        private FaceFoodOverlay Overlay {
            get { return BowlController.SceneController.FaceFoodOverlay; }
        }

        public void Initialize(Touch touch) {
            Touch = touch;
            PuppetMaster.Interested(this);
        }

        private void Update() {
            // Touch is null before Initialize, and again once the blob has been eaten, splatted or
            // dropped.
            if (Touch == null) return;
            Vector2 point = Camera.main.ScreenToWorldPoint(Touch.Position);
            Transform.position = new Vector3(point.x, point.y, Transform.position.z);
            bool atMouth = Overlay.IsAtMouth(point);
            if (Touch.IsCancelledOrEnded) {
                Touch = null;
                // On release, eating needs only a willing baby, not an open mouth; otherwise the
                // face, or empty space, decides.
                if (atMouth && PuppetMaster.WillEatFood) {
                    Eat();
                } else if (Overlay.IsOnFace(point)) {
                    Splat();
                } else {
                    PuppetMaster.OnBlobDiscard(this);
                    Destroy(gameObject);
                }
            } else if (atMouth && PuppetMaster.IsMouthOpen) {
                Touch = null;
                Eat();
            } else if (Overlay.IsOnFace(point) && !PuppetMaster.WillEatFood) {
                Touch = null;
                Splat();
            } else {
                bool near = Vector2.Distance(point, Overlay.Face.Position) < NearDistance;
                // ReactToFood fires only on the frame the blob first comes near. ReactToMovedFood
                // fires on every frame it stays far.
                if (near && !m_IsNear) PuppetMaster.ReactToFood(this);
                else if (!near) PuppetMaster.ReactToMovedFood(this);
                m_IsNear = near;
            }
        }

        private void Eat() {
            PuppetMaster.Chew();
            // The bowl counts portions; the third one starts the wait for the baby to finish
            // eating.
            BowlController.Eat();
            Destroy(gameObject);
        }

        private void Splat() {
            Overlay.Splat(this);
            PuppetMaster.OnFaceSplat();
            Destroy(gameObject);
        }
    }
}
