/*
 * Checks the puppet through its public API and observer callbacks. Bath loads the scene, waits,
 * and registers Log, so Log records only events from the test's own gestures. Mood tests set Mood
 * directly before each change, so every result depends on one step alone.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using JaltaRen.Example;
using UnityEngine;
using Xunit;
using Touch = SagoTouch.Touch;

namespace JaltaRen.Tests {
	// The puppet as the scenes use it: Harvey in the Bath, Jinja under the Components scene's BabyShaker.
	public class PuppetTests : SceneTest {
		/// <summary>
		/// Turns each callback into a short string, so a test can compare both the events and their
		/// order with one assertion.
		/// </summary>
		class Log : IPuppetObserver {
			public readonly List<string> Events = new List<string>();
			public void OnBodyBehaviourComplete(BodyBehaviour behaviour) { Events.Add("body " + behaviour.name); }
			public void OnFaceBehaviourComplete(FaceBehaviour behaviour) { Events.Add("face " + behaviour.name); }
			public void OnGrabPuppet(Puppet puppet, Touch touch) { Events.Add("grab"); }
			public void OnReleasePuppet(Puppet puppet, Touch touch) { Events.Add("release"); }
			public void OnPokePuppet(Puppet puppet) { Events.Add("poke"); }
		}

		readonly Log m_Log = new Log();

		public PuppetTests() {
			// Output is discarded here, because Bath and the shake test start scenes with
			// App.Start rather than Start.
			Host.Sink = line => { };
		}

		Puppet Bath() {
			ActivityBabyChooser.ActiveBaby = BabyName.Harvey;
			App.Start("Bath");
			Run("wait 1.5");
			Puppet puppet = ActivitySceneController.Current.Puppet;
			puppet.AddObserver(m_Log);
			return puppet;
		}

		[Fact]
		public void TapOnTheBabyPokesItAndTheSceneShowsOnPoke() {
			Puppet puppet = Bath();
			Assert.Equal("Baby_Harvey", puppet.GetComponentInParent<ActivityBabyChooser>().name);
			Torso torso = puppet.Torso;
			// Tapping halfway along the torso is reported as a grab, then a release, then a poke.
			At("tap", Vector2.Lerp(torso.transform.position, torso.EndPoint, 0.5f));
			Assert.Equal(new[] { "grab", "release", "poke" }, m_Log.Events);
			Assert.Equal("OnPoke", puppet.FaceBehaviour.name);
		}

		[Fact]
		public void DragOnAnArmPullsItWhileHeldAndItSpringsBackWhenLetGo() {
			Puppet puppet = Bath();
			BodyPart arm = puppet.BodyPartsByKey[BodyPartKey.ArmLeft];
			Vector2 end = arm.EndPoint;
			// The grab point is 80% of the way along the arm. Dragging it by (-0.6, -0.6) must
			// turn the arm more than 20 degrees and move its end down and left.
			Vector2 grab = Vector2.Lerp(arm.transform.position, end, 0.8f);
			At("down", grab);
			At("move", grab + new Vector2(-0.6f, -0.6f));
			Run("wait 0.5");
			Assert.Equal(new[] { "grab" }, m_Log.Events);
			Assert.True(arm.PullRotation > 20, "pull rotation " + arm.PullRotation);
			Assert.True(arm.EndPoint.y < end.y - 0.2f && arm.EndPoint.x < end.x, "end " + arm.EndPoint);
			Run("up");
			Assert.Equal(new[] { "grab", "release" }, m_Log.Events);
			Run("wait 1");
			// After release the arm springs back within 1 s. A drag counts as no poke.
			Assert.True(Mathf.Abs(arm.PullRotation) < 0.1f && (arm.EndPoint - end).magnitude < 0.01f, "end " + arm.EndPoint);
			Assert.NotEqual("OnPoke", puppet.FaceBehaviour.name);
		}

		[Fact]
		public void SetFaceBehaviourSwitchesRestartsAndEndsATimedOneBackToIdle() {
			Puppet puppet = Bath();
			Assert.Equal("Idle", puppet.FaceBehaviour.name);
			puppet.SetFaceBehaviour("OnWashEnd");
			FaceBehaviour washEnd = puppet.FaceBehaviour;
			Assert.Equal(("OnWashEnd", 1.5f), (washEnd.name, washEnd.Duration));
			Assert.Same(washEnd.Expression, puppet.FaceExpression);
			Run("wait 1");
			Assert.Equal(1, washEnd.TimeSinceEnabled, 3);
			// Setting the same behaviour again restarts its clock at 0. So the 1.5 s end falls 1.5
			// s after this call, between the 1.4 s and 1.6 s checks. Only then does the observer
			// get one completion and the face return to Idle.
			puppet.SetFaceBehaviour("OnWashEnd");
			Assert.Equal(0, washEnd.TimeSinceEnabled);
			Run("wait 1.4");
			Assert.Empty(m_Log.Events);
			Assert.Same(washEnd, puppet.FaceBehaviour);
			Run("wait 0.2");
			Assert.Equal(new[] { "face OnWashEnd" }, m_Log.Events);
			Assert.Equal("Idle", puppet.FaceBehaviour.name);
			Assert.Same(puppet.FaceBehaviour.Expression, puppet.FaceExpression);
		}

		[Fact]
		public void ShakingTheDeviceSwaysTheBabyAlongTheShakeThenItRests() {
			App.Start("Components");
			Run("wait 0.5");
			Puppet puppet = Object.FindObjectOfType<BabyShaker>().Puppet;
			var rest = puppet.BodyParts.ToDictionary(p => p, p => p.EndPoint);
			// A shake along x sways arms and torso that way, by more than 0.1. Each part is back
			// within 0.02 of rest after 1.5 s, before the opposite shake.
			foreach (float x in new[] { 1f, -1f }) {
				Run("shake " + x + " 0");
				// The legs, pulled at half strength, hang against the torso's tilt rather than sway.
				foreach (BodyPart part in puppet.BodyParts) {
					if (part is Leg) Assert.True(part.PullRotation * x > 5, part.name + " " + part.PullRotation);
					else Assert.True((part.EndPoint.x - rest[part].x) * x > 0.1f, part.name + " " + part.EndPoint);
				}
				Run("wait 1.5");
				foreach (BodyPart part in puppet.BodyParts) Assert.True((part.EndPoint - rest[part]).magnitude < 0.02f, part.name);
			}
		}

		[Fact]
		public void MoodStepsFlipsAndDrawsWithinTheFiveMoods() {
			Puppet puppet = Bath();
			// Sets the starting mood before each change, so results never carry over from one call
			// to the next.
			MoodKey Apply(MoodKey from, MoodChange change) {
				puppet.Mood = from;
				puppet.ApplyMoodChange(change);
				return puppet.Mood;
			}
			Assert.Equal(5, Puppet.MoodCount);
			// Steps stop at the ends. Flip mirrors around Neutral: Low becomes High, VeryHigh
			// becomes VeryLow, and Neutral stays.
			Assert.Equal(MoodKey.Low, Apply(MoodKey.Neutral, MoodChange.StepDown));
			Assert.Equal(MoodKey.VeryLow, Apply(MoodKey.VeryLow, MoodChange.StepDown));
			Assert.Equal(MoodKey.High, Apply(MoodKey.Neutral, MoodChange.StepUp));
			Assert.Equal(MoodKey.VeryHigh, Apply(MoodKey.VeryHigh, MoodChange.StepUp));
			Assert.Equal(MoodKey.High, Apply(MoodKey.Low, MoodChange.Flip));
			Assert.Equal(MoodKey.VeryLow, Apply(MoodKey.VeryHigh, MoodChange.Flip));
			Assert.Equal(MoodKey.Neutral, Apply(MoodKey.Neutral, MoodChange.Flip));

			var seen = new Dictionary<MoodChange, HashSet<MoodKey>>();
			foreach (MoodChange change in new[] { MoodChange.StepRandom, MoodChange.PolarRandom, MoodChange.Random }) {
				seen[change] = new HashSet<MoodKey>();
				// From Low over 200 draws: StepRandom gives only its neighbours, PolarRandom only
				// the two extremes, and Random every mood but Low.
				for (int i = 0; i < 200; i++) seen[change].Add(Apply(MoodKey.Low, change));
			}
			Assert.Equal(new[] { MoodKey.VeryLow, MoodKey.Neutral }, seen[MoodChange.StepRandom].OrderBy(m => m));
			Assert.Equal(new[] { MoodKey.VeryLow, MoodKey.VeryHigh }, seen[MoodChange.PolarRandom].OrderBy(m => m));
			Assert.Equal(new[] { MoodKey.VeryLow, MoodKey.Neutral, MoodKey.High, MoodKey.VeryHigh }, seen[MoodChange.Random].OrderBy(m => m));

			var drawn = new HashSet<MoodKey>();
			for (int i = 0; i < 200; i++) {
				// Both bounds are inclusive: Low, Neutral and High all turn up.
				puppet.SetRandomMood(MoodKey.Low, MoodKey.High);
				drawn.Add(puppet.Mood);
			}
			Assert.Equal(new[] { MoodKey.Low, MoodKey.Neutral, MoodKey.High }, drawn.OrderBy(m => m));

			// Integers outside the five moods clamp: -2 gives VeryLow, 9 gives VeryHigh. ShiftMood
			// clamps the same way, and ClampMood pulls VeryHigh down to Neutral.
			puppet.SetMood(-2);
			Assert.Equal(MoodKey.VeryLow, puppet.Mood);
			puppet.SetMood(9);
			Assert.Equal(MoodKey.VeryHigh, puppet.Mood);
			puppet.ShiftMood(3);
			Assert.Equal(MoodKey.VeryHigh, puppet.Mood);
			puppet.ClampMood(MoodKey.Low, MoodKey.Neutral);
			Assert.Equal(MoodKey.Neutral, puppet.Mood);
		}
	}
}
