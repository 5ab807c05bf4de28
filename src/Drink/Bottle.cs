/*
 * Each frame the bottle is in one of three states. While held, it sits at the finger plus the grab
 * offset. When given, it eases toward the puppet's mouth and, once within 0.05, drinks until the
 * appeal's time passes or it empties. Otherwise it eases back home. Each change is reported to the
 * scene's PuppetMaster. An emptied bottle asks the scene to activate a hidden one, which rises
 * from below to the same home.
 */
using JaltaRen.BabyPuppet;
using SagoTouch;
using UnityEngine;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Drink {
    // A bottle on the table: dragged by the finger, given to the baby (released on the
    // PuppetMaster's collider) it goes to the mouth and is drunk from; released elsewhere it goes home.
    public class Bottle : MonoBehaviour, ITouchAreaObserver {
        /// <summary>
        /// Fraction of the remaining gap covered each frame: 0.2 leaves 80% of the gap after one
        /// frame and about 11% after ten.
        /// </summary>
        const float MoveResponse = 0.2f;

        /// <summary>
        /// Selects which PuppetMaster.DrinkAmounts entry sets how much is drunk and for how long.
        /// </summary>
        [SerializeField] public MoodKey Appeal;
        /// <summary>
        /// Also sets the Milk transform's vertical scale each frame.
        /// </summary>
        [SerializeField, Range(0, 1)] public float Fill = 1;
        [SerializeField] public Transform Milk;

        private DrinkSceneController m_Scene;
        private Transform m_Transform;
        private Vector3 m_Home;
        private Vector3 m_GrabOffset;
        private Touch m_Touch;
        private bool m_IsGiven;
        private bool m_IsAtMouth;
        private float m_DrinkTime;

        public bool IsEmpty {
            get { return Fill <= 0; }
        }

        public Transform Transform {
            get {
                if (!m_Transform) m_Transform = GetComponent<Transform>();
                return m_Transform;
            }
        }

        private DrinkSceneController Scene {
            get {
                if (!m_Scene) m_Scene = GetComponentInParent<DrinkSceneController>();
                return m_Scene;
            }
        }

        private PuppetMaster PuppetMaster {
            get { return Scene.PuppetMaster; }
        }

        // Enters full from below the table, to the spot of the bottle it replaces.
        public void Enter(Bottle replaced) {
            // Takes over the replaced bottle's home, so it settles where that one stood.
            m_Home = replaced.m_Home;
            Fill = 1;
            Transform.position = m_Home + Vector3.down * 3;
            PuppetMaster.OnNewBottle(this);
        }

        private void Awake() {
            // Records the starting scene position as home; Enter later overwrites it for a
            // replacement.
            m_Home = Transform.position;
        }

        private void Update() {
            if (m_Touch != null) {
                Transform.position = FingerPoint() + m_GrabOffset;
                PuppetMaster.OnDragBottle(this);
            } else if (m_IsGiven) {
                Vector3 mouth = PuppetMaster.DrinkFocus.position + (Vector3)PuppetMaster.CustomMouthOffset;
                MoveToward(mouth);
                // The distance is measured in 2D, because MoveToward holds z fixed.
                if (!m_IsAtMouth && ((Vector2)(Transform.position - mouth)).magnitude < 0.05f) {
                    m_IsAtMouth = true;
                    // The drink timer restarts each time the bottle reaches the mouth.
                    m_DrinkTime = 0;
                    PuppetMaster.OnDrink(this);
                }
                if (m_IsAtMouth) UpdateDrink();
            } else {
                MoveToward(m_Home);
            }
            if (Milk) Milk.localScale = new Vector3(1, Fill, 1);
        }

        // Drinks DrinkAmounts' Amount for the appeal evenly over its Time, or till empty.
        private void UpdateDrink() {
            var amount = PuppetMaster.DrinkAmounts[Appeal];
            m_DrinkTime += Time.deltaTime;
            // With Amount 0.5 and Time 2, Fill drops 0.25 per second, from 1 to 0.5 over the two
            // seconds. Fill is clamped at 0.
            Fill = Mathf.Max(0, Fill - amount.Amount * Time.deltaTime / amount.Time);
            // Drinking goes on until Time has passed or the bottle is empty, whichever comes
            // first.
            if (m_DrinkTime < amount.Time && !IsEmpty) return;
            // Both flags are cleared before the baby-ended event and before any replacement.
            m_IsGiven = m_IsAtMouth = false;
            PuppetMaster.OnDrinkEndByBaby(this);
            // Only an empty bottle is replaced; a partly drunk one eases back home.
            if (IsEmpty) Scene.ReplaceBottle(this);
        }

        private void MoveToward(Vector3 target) {
            // Keeps the bottle's own z so only x and y move.
            target.z = Transform.position.z;
            Transform.position = Vector3.Lerp(Transform.position, target, MoveResponse);
        }

        private Vector3 FingerPoint() {
            Vector3 point = Camera.main.ScreenToWorldPoint(m_Touch.Position);
            point.z = Transform.position.z;
            return point;
        }

        public void OnTouchDown(TouchArea touchArea, Touch touch) {
            if (m_Touch != null) return;
            m_Touch = touch;
            // Stored so the bottle does not jump to centre on the finger.
            m_GrabOffset = Transform.position - FingerPoint();
            // Grabbing a bottle that was given ends the drink as the player's doing.
            if (m_IsGiven) {
                m_IsGiven = m_IsAtMouth = false;
                PuppetMaster.OnDrinkEndByPlayer(this);
            } else {
                PuppetMaster.OnPickupBottle(this);
            }
        }

        public void OnTouchEnter(TouchArea touchArea, Touch touch) {
        }

        public void OnTouchExit(TouchArea touchArea, Touch touch) {
        }

        public void OnTouchUp(TouchArea touchArea, Touch touch) {
            if (touch != m_Touch) return;
            m_Touch = null;
            // Given only when PuppetMaster.IsDrinking is false and the bottle's position lies
            // inside GiveBottleCollider. Otherwise it counts as dropped and eases home.
            if (!PuppetMaster.IsDrinking && PuppetMaster.GiveBottleCollider.OverlapPoint(Transform.position)) {
                m_IsGiven = true;
                PuppetMaster.OnGiveBottle(this);
            } else {
                PuppetMaster.OnDropBottle(this);
            }
        }

        public void OnTouchCancelled(TouchArea touchArea, Touch touch) {
            // A cancelled touch is handled as a release, so it can still give the bottle.
            OnTouchUp(touchArea, touch);
        }
    }
}
