/*
 * Turns dress-up interactions (grabbing, dragging, discarding, applying and removing items, and
 * pokes) into changes of mood, gaze target, body behaviour and face behaviour on the child Puppet.
 * The scene controller calls the public handlers. Update runs each frame to ease the puppet's
 * panic level toward PanicTarget and to check for boredom. Puppet.Target also records which item
 * the puppet is attending to, so most handlers compare against it before acting. Face changes wait
 * until the current expression has been enabled for at least MinExpressionDuration.
 */
using UnityEngine;

using JaltaRen.BabyPuppet;

namespace JaltaRen.Dress {
    public class DressBehaviourController : MonoBehaviour {
        /// <summary>
        /// Each value's name is also the name of the face behaviour sent to the puppet, through
        /// BehaviourName.
        /// </summary>
        public enum DressEvent {
            OnGrabItem,
            OnDiscardItem,
            OnAttachItem,
            OnRemoveItem,
            OnPoke,
            OnBored,
        }

        [SerializeField, Range(0.0f, 3.0f)]
        public float MinExpressionDuration;

        [SerializeField, Range(0.0f, 10.0f)]
        public float TimeUntilBored;

        /// <summary>
        /// Fraction of the remaining gap to PanicTarget that UpdatePanic closes each frame.
        /// </summary>
        [SerializeField, Range(0.0f, 1.0f)]
        public float PanicResponse;

        /// <summary>
        /// Converts drag distance into the 0..1 easing input, so panic reaches zero at a distance
        /// of 1 / PanicFalloff (5 units for 0.2).
        /// </summary>
        [SerializeField, Range(0.0f, 1.0f)]
        public float PanicFalloff;

        private Puppet m_Puppet;
        private Puppet Puppet {
            get {
                // The lookup is cached once found and repeats on every access while no Puppet
                // exists.
                m_Puppet = m_Puppet ?? GetComponentInChildren<Puppet>();
                return m_Puppet;
            }
        }

        /// <summary>
        /// Dragging sets this, and discarding or applying the watched item resets it to zero.
        /// </summary>
        private float PanicTarget { get; set; }


        public void OnGrabItem(DressItem item) {
            // When the expression is too young, the whole grab is skipped, including the mood and
            // target changes.
            if(! CanChangeFaceBehaviour) {
                return;
            }

            SetMood(item.Appeal);
            SetTarget(item);
            SetBodyBehaviourByItem(item);
            SetFaceBehaviour(DressEvent.OnGrabItem);
        }

        public void OnDragItem(DressItem item) {
            // A drag with no current target is treated as a fresh grab. If that grab is gated out,
            // the target stays null and panic is not updated.
            if(IsCurrentTarget(null)) {
                OnGrabItem(item);
            }

            if(IsCurrentTarget(item)) {
                float distance = (item.Position - Puppet.Torso.RestingEndPoint).magnitude;
                // A closer item gives more panic: with PanicFalloff 0.5 at distance 1, roll is 0.5
                // and the target lands halfway between 1 and 0; at distance 2 or more, roll clamps
                // to 1 and the target is 0.
                float roll = Mathf.Clamp01(distance * PanicFalloff);
                PanicTarget = SagoEasing.Sine.EaseInOut(1.0f, 0.0f, roll);
            }
        }

        public void OnDiscardItem(DressItem item) {
            // Only the item the puppet is watching causes a reaction.
            if(! IsCurrentTarget(item)) {
                return;
            }

            PanicTarget = 0.0f;
            SetTarget(null);

            if(CanChangeFaceBehaviour) {
                // The mood is raised to at least Neutral before flipping.
                Puppet.SetMood(Mathf.Max((int)MoodKey.Neutral, (int)item.Appeal));
                Puppet.FlipMood();
                SetFaceBehaviour(DressEvent.OnDiscardItem);
            }

            SetBodyBehaviour("Idle");
        }

        public void OnApplyItem(DressItem item) {
            if(IsCurrentTarget(item)) {
                PanicTarget = 0.0f;
                SetTarget(null);
            }

            SetMood(item.Appeal);
            SetBodyBehaviour("Idle");
            // Retrigger restarts OnAttachItem even if it is already showing, so every application
            // gets a reaction.
            SetFaceBehaviour(DressEvent.OnAttachItem, true);
        }

        public void OnRemoveItem(DressItem item) {
            // Unlike OnGrabItem, this is not gated by expression duration.
            SetMood(item.Appeal);
            SetTarget(item);
            SetBodyBehaviourByItem(item);
            SetFaceBehaviour(DressEvent.OnRemoveItem);
        }

        public void OnPoke() {
            SetTarget(null);
            SetFaceBehaviour(DressEvent.OnPoke, true);
        }

        public void OnNoticeRevealItem(DressItem item) {
            SetTarget(item);

            if(CanChangeFaceExpression) {
                Puppet.ApplyMoodChange(MoodChange.StepUp);
            }
        }

        private void Update() {
            UpdatePanic();
            UpdateBored();
        }

        private void UpdatePanic() {
            // Exponential approach: with PanicResponse 0.2, level 0 and target 1, the level
            // becomes 0.2, 0.36, 0.488 on successive frames, so the speed depends on frame rate.
            Puppet.PanicLevel += PanicResponse * (PanicTarget - Puppet.PanicLevel);
        }

        private void UpdateBored() {
            // With no target, the puppet looks at a random free item; with a target, it drops it
            // and idles. In both cases the OnBored face is restarted.
            if(IsBored) {
                if(IsCurrentTarget(null)) {
                    NoticeRandomItem();
                }
                else {
                    SetMood(MoodKey.Neutral);
                    SetTarget(null);
                    SetBodyBehaviour("Idle");
                }
                SetFaceBehaviour(DressEvent.OnBored, true);
            }
        }

        private void NoticeRandomItem() {
            DressItem item = GetRandomItem();
            if(item) {
                SetMood(item.Appeal);
                SetTarget(item);
                SetBodyBehaviourByItem(item);
            }
        }

        private DressItem GetRandomItem() {
            var items = new System.Collections.Generic.List<DressItem>();

            // Only items that are neither grabbed nor attached are candidates.
            var dressItems = GetComponentsInChildren<DressItem>();
            foreach(DressItem dressItem in dressItems) {
                if(dressItem.IsGrabbed) {
                    continue;
                }

                if(dressItem.IsAttached) {
                    continue;
                }

                items.Add(dressItem);
            }

            int index = Random.Range(0, items.Count);
            // When the list is empty, the index is not used and null is returned, so
            // NoticeRandomItem does nothing.
            return (items.Count > 0) ? items[index] : null;
        }

        private void SetBodyBehaviourByItem(DressItem item) {
            // Appealing items (High, VeryHigh) make the puppet reach, unappealing ones (Low,
            // VeryLow) make it avoid, and the rest leave it idle.
            switch(item.Appeal) {
                case MoodKey.High:
                case MoodKey.VeryHigh: SetBodyBehaviour("Reach"); break;
                case MoodKey.Low:
                case MoodKey.VeryLow: SetBodyBehaviour("Avoid"); break;
                default: SetBodyBehaviour("Idle"); break;
            }
        }


        private void SetBodyBehaviour(string name) {
            SetBodyBehaviour(name, false);
        }

        private void SetBodyBehaviour(string name, bool retrigger) {
            // Without retrigger, a behaviour that is already active is not restarted.
            if(retrigger || ! IsCurrentBodyBehaviour(name)) {
                Puppet.SetBodyBehaviour(name);
            }
        }

        private void SetFaceBehaviour(DressEvent dressEvent) {
            SetFaceBehaviour(dressEvent, false);
        }

        private void SetFaceBehaviour(DressEvent dressEvent, bool retrigger) {
            if(retrigger || ! IsCurrentFaceBehaviour(dressEvent)) {
                Puppet.SetFaceBehaviour(BehaviourName(dressEvent));
            }
        }

        private void SetMood(MoodKey mood) {
            SetMood((int)mood);
        }

        private void SetMood(int mood) {
            Puppet.SetMood(mood);
        }

        private void SetTarget(DressItem item) {
            // Unity's object truth test treats a destroyed item as null, clearing the target.
            Puppet.Target = (item) ? item.Transform : null;
        }


        private bool CanChangeFaceBehaviour {
            get {
                return CanChangeFaceExpression;
            }
        }

        private bool CanChangeFaceExpression {
            get {
                return Puppet.FaceExpression.TimeSinceEnabled >= MinExpressionDuration;
            }
        }

        private bool IsBored {
            get {
                // Boredom requires either no target or the OnBored face already showing, which
                // lets a bored puppet alternate between noticing a random item and dropping it.
                if(! (IsCurrentTarget(null) || IsCurrentFaceBehaviour(DressEvent.OnBored))) {
                    return false;
                }
                if(Puppet.FaceBehaviour.TimeSinceEnabled < TimeUntilBored) {
                    return false;
                }
                if(Puppet.FaceExpression.TimeSinceEnabled < TimeUntilBored) {
                    return false;
                }
                return true;
            }
        }


        private bool IsCurrentBodyBehaviour(string name) {
            return Puppet.BodyBehaviour.name == name;
        }

        private bool IsCurrentFaceBehaviour(DressEvent dressEvent) {
            return Puppet.FaceBehaviour.name == BehaviourName(dressEvent);
        }

        private bool IsCurrentTarget(DressItem item) {
            // Passing null checks that the puppet has no target at all.
            return Puppet.Target == ((item) ? item.Transform : null);
        }

        private string BehaviourName(DressEvent dressEvent) {
            return dressEvent.ToString();
        }
    }
}
