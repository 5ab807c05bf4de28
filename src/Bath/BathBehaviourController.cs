/*
 * Turns bath-item and touch events into reactions on a child Puppet: what it looks at, its mood,
 * its body behaviour and a face behaviour. Face behaviours are identified by the string from
 * BathEvent.ToString(), and the puppet's current one is compared by name. Most handlers return
 * early while the current face expression is younger than MinExpressionDuration or while the wash
 * face is showing. Update ends the wash face once WinceDuration has passed since the last scrub,
 * and pokes the puppet when both its face behaviour and expression have run for TimeUntilBored.
 */
namespace JaltaRen.Bath {
	using JaltaRen.BabyPuppet;
	using UnityEngine;

	public class BathBehaviourController : MonoBehaviour {

		[SerializeField, Range(0f,3f)] public float MinExpressionDuration;
		[SerializeField, Range(0f, 3f)] public float WinceDuration;
		[SerializeField, Range(0f, 10f)] public float TimeUntilBored;

		private Puppet m_Puppet;

		/// <summary>
		/// Toys raise the mood to High or VeryHigh and make the puppet reach; any other item lowers
		/// it to between VeryLow and Neutral and makes it avoid. retrigger restarts the grab face
		/// even when it is already showing.
		/// </summary>
		public void OnGrabItem(BathItem item) {
			if (!CanChangeFaceBehaviour) { return; }
			Puppet.Target = item.Transform;
			SetFaceBehaviour(BathEvent.OnGrabItem, retrigger: true);
			if (item is BathToy) {
				Puppet.SetRandomMood(MoodKey.High, MoodKey.VeryHigh);
				Puppet.SetBodyBehaviour<ReachBodyBehaviour>();
			} else {
				Puppet.SetRandomMood(MoodKey.VeryLow, MoodKey.Neutral);
				Puppet.SetBodyBehaviour<AvoidBodyBehaviour>();
			}
		}
		public void OnDragItem(BathItem item) {
			// A drag only acts as a grab when nothing is targeted, so dragging after a poke or
			// discard picks the item up as the new target.
			if (Puppet.Target == null) { OnGrabItem(item); }
		}
		public void OnDiscardItem(BathItem item) {
			// Only clears the target if it is this item, so discarding some other item leaves the
			// current focus alone.
			if (Puppet.Target == item.Transform) {
				Puppet.Target = null;
			}
		}
		public void OnItemEnterTub(BathItem item) {
			if (!CanChangeFaceBehaviour) { return; }
			if (item is BathToy) {
				// A toy in reach makes the puppet delighted; out of reach the mood is flipped and
				// the body goes idle.
				if (ItemIsWithinReach(item)) {
					Puppet.Mood = MoodKey.VeryHigh;
				} else {
					Puppet.FlipMood();
					Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
				}
			} else {
				if (ItemIsWithinReach(item)) {
					Puppet.SetRandomMood(MoodKey.VeryLow, MoodKey.Low);
				} else {
					// A non-toy out of reach but still horizontally on screen gives Low; fully off
					// to the side gives VeryLow.
					Puppet.Mood = item.IsWithinCameraWidth ? MoodKey.Low : MoodKey.VeryLow;
				}
			}
			Puppet.Target = item.Transform;
			SetFaceBehaviour(BathEvent.OnSplashItem);
		}
		public void OnItemExitTub(BathItem item) {
			if (!CanChangeFaceBehaviour) { return; }
			// Leaving the tub only counts as a grab reaction while the splash face from entering
			// is still current.
			if (!IsCurrentFaceBehaviour(BathEvent.OnSplashItem)) { return; }
			OnGrabItem(item);
		}
		/// <summary>
		/// Not gated by CanChangeFaceBehaviour, and WashTime is restamped on every call, so
		/// continuous scrubbing keeps the wince running.
		/// </summary>
		public void OnScrub(BathItem item) {
			WashTime = Time.time;
			Puppet.Target = item.Transform;
			Puppet.SetBodyBehaviour<AvoidBodyBehaviour>();
			SetFaceBehaviour(BathEvent.OnWash);
		}
		public void OnRinse(BathItem item) {
			OnScrub(item);
			// Each rinse call adds 0.03 to PanicLevel; UpdateWash sets it back to 0 when the wash
			// face ends.
			Puppet.PanicLevel += 0.03f;
		}
		public void OnPoke() {
			if (!CanChangeFaceBehaviour) { return; }
			Puppet.Target = null;
			Puppet.SetBodyBehaviour<IdleBodyBehaviour>();
			SetFaceBehaviour(BathEvent.OnPoke, retrigger: true);
		}
		private Puppet Puppet {
			get {
				m_Puppet = m_Puppet ?? GetComponentInChildren<Puppet>();
				return m_Puppet;
			}
		}
		private float WashTime { get; set; }
		private float WashTimeElapsed {
			get {
				// Zero unless the wash face is current, so UpdateWash does nothing outside
				// washing.
				return IsCurrentFaceBehaviour(BathEvent.OnWash) ? Time.time - WashTime : 0f;
			}
		}

		private void Update() {
			UpdateWash();
			UpdateBored();
		}
		private void UpdateWash() {
			// For example, with WinceDuration 1 and the last scrub at t=5, at t=6.1 the elapsed
			// 1.1 switches to OnWashEnd; from then on elapsed reads 0.
			if (WashTimeElapsed > WinceDuration) {
				Puppet.PanicLevel = 0f;
				SetFaceBehaviour(BathEvent.OnWashEnd);
			}
		}
		private void UpdateBored() {
			// OnPoke still applies its own CanChangeFaceBehaviour check.
			if (IsBored) { OnPoke(); }
		}
		private void SetFaceBehaviour(BathEvent bathEvent) {
			SetFaceBehaviour(bathEvent, retrigger: false);
		}
		private void SetFaceBehaviour(BathEvent bathEvent, bool retrigger) {
			// Without retrigger, a behaviour that is already current is left running rather than
			// set again.
			if (retrigger || !IsCurrentFaceBehaviour(bathEvent)) { Puppet.SetFaceBehaviour(BehaviourName(bathEvent)); }
		}
		private bool CanChangeFaceBehaviour {
			get {
				// The wash face blocks every gated reaction until UpdateWash replaces it with
				// OnWashEnd.
				return CanChangeFaceExpression && !IsCurrentFaceBehaviour(BathEvent.OnWash);
			}
		}
		private bool IsCurrentFaceBehaviour(BathEvent bathEvent) {
			return Puppet.FaceBehaviour.name == BehaviourName(bathEvent);
		}
		private bool CanChangeFaceExpression {
			get {
				return Puppet.FaceExpression.TimeSinceEnabled >= MinExpressionDuration;
			}
		}
		private string BehaviourName(BathEvent bathEvent) {
			return bathEvent.ToString();
		}
		private bool ItemIsWithinReach(BathItem item) {
			var itemBounds = item.Bounds;
			// Reach is tested on x only: the item counts as reachable if its bounds overlap the
			// span between the left and right arm end points. With arm ends at x=-1 and 1, bounds
			// from 1.5 to 2 give min.x 1.5 > 1, so false.
			if (itemBounds.max.x < Puppet.BodyPartsByKey[BodyPartKey.ArmLeft].EndPoint.x) { return false; }
			if (itemBounds.min.x > Puppet.BodyPartsByKey[BodyPartKey.ArmRight].EndPoint.x) { return false; }
			return true;
		}
		private bool IsBored {
			get {
				// Both the face behaviour and the expression must have been unchanged for
				// TimeUntilBored.
				if (Puppet.FaceBehaviour.TimeSinceEnabled < TimeUntilBored) { return false; }
				if (Puppet.FaceExpression.TimeSinceEnabled < TimeUntilBored) { return false; }
				return true;
			}
		}
		public enum BathEvent { OnGrabItem, OnSplashItem, OnWash, OnWashEnd, OnPoke}
	}

}
