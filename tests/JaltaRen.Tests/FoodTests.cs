/*
 * Runs the Food scene with Jack and checks how the puppet reacts to food taken from three bowls.
 * Hold lifts food from a bowl at y -2.6 and passes it by a point near the baby before reaching its
 * goal. Feed, SplatPeas and PullTowel build on Hold or on raw commands. The towel test reads the
 * sound lines collected in m_Lines.
 */
using System.Linq;
using JaltaRen.BabyPuppet;
using JaltaRen.Food;
using UnityEngine;
using Xunit;

namespace JaltaRen.Tests {
	// The Food scene with Jack: bowls at y -2.6 (Peas VeryLow at -3.4, Porridge Neutral at -2,
	// Banana VeryHigh at 2, three portions each); face at (0, 0.05), mouth at (0, -0.15); the towel
	// strip at x 4.07, pulled from y 2.5 to below 0.9.
	public class FoodTests : SceneTest {
		/// <summary>
		/// The bowls' x positions are kept as strings, so they can be joined straight into commands
		/// and used as InlineData.
		/// </summary>
		const string Peas = "-3.4", Porridge = "-2", Banana = "2";

		public FoodTests() {
			Start("Food", BabyName.Jack, 0.2f);
		}

		static Puppet Puppet { get { return Object.FindObjectOfType<Puppet>(); } }
		static string Face { get { return Puppet.FaceBehaviour.name; } }
		static string Body { get { return Puppet.BodyBehaviour.name; } }
		static Transform Bowl(string food) { return GameObject.Find("Bowl_" + food).transform; }
		static FoodBlob Blob { get { return Object.FindObjectOfType<FoodBlob>(); } }
		static FoodSplat[] Splats { get { return Object.FindObjectsOfType<FoodSplat>(); } }

		// Takes food from the bowl at x and holds it at the point, first passing near the baby.
		static void Hold(string x, string to, string via = "-0.9 -1") {
			Run("down " + x + " -2.6", "move " + via, "wait 0.3", "move " + to, "wait 0.3");
		}

		static void Feed(string x) {
			Hold(x, "0 -0.15");
			// The 3.2 s wait outlasts chewing and tasting: after a release, FedReaction shows at
			// 1.5 s and Idle by 3.1 s.
			Run("up", "wait 3.2");
		}

		// The peas are pushed up onto the face, which shies away.
		static void SplatPeas() {
			Hold(Peas, "0 0.1", "0 -1");
			Run("up", "wait 1.6");
		}

		static void PullTowel() {
			// The pull runs from 2.5 to 0.5, past the 0.9 mark where the towel test first finds a
			// Towel object.
			Run("down 4.07 2.5", "move 4.07 0.5", "wait 0.4");
		}

		[Fact]
		public void TouchingABowlDrawsTheEyeAndSlidingOffTakesFood() {
			// A touch on a bowl only draws the eye. Food appears when the finger slides off, and
			// it sits right under the finger at 3, -1.
			Run("down " + Banana + " -2.6", "wait 0.1");
			Assert.Equal("Interested", Face);
			Assert.Equal(Bowl("Banana"), Puppet.Target);
			Assert.Null(Blob);
			Run("move 3 -1", "wait 0.3");
			Assert.Equal(Blob.transform, Puppet.Target);
			Assert.True(Vector2.Distance(new Vector2(3, -1), Blob.transform.position) < 0.01f);
			Assert.Equal("Interested", Face);
		}

		[Theory]
		[InlineData(Banana, "WantFood", "Reach", MoodKey.VeryHigh)]
		[InlineData(Porridge, "WantFood", "Idle", MoodKey.Neutral)]
		[InlineData(Peas, "AvoidFood", "Avoid", MoodKey.VeryLow)]
		public void FoodBroughtNearIsWantedOrAvoidedByTheBowlsMood(string bowl, string face, string body, MoodKey mood) {
			// Brought to 1, -0.5, the food is near the baby but not at its mouth. So only the
			// bowl's mood decides the face, body and mood.
			Hold(bowl, "1 -0.5");
			Assert.Equal(face, Face);
			Assert.Equal(body, Body);
			Assert.Equal(mood, Puppet.Mood);
		}

		[Fact]
		public void FedFoodIsChewedThenTastedAndTheLastPortionFinishesTheBowl() {
			Hold(Banana, "0 -0.15");
			Assert.Equal("Chew", Face);
			Run("wait 0.1");
			Assert.Null(Blob);
			Run("up", "wait 1.5");
			Assert.Equal("FedReaction", Face);
			Run("wait 1.6");
			Assert.Equal("Idle", Face);

			// Each bowl holds three portions, so the third porridge feed finishes the bowl. That
			// shows OnFinishedFood and lifts mood to High.
			Feed(Porridge);
			Feed(Porridge);
			Hold(Porridge, "0 -0.15");
			Run("up", "wait 1.6");
			Assert.Equal("OnFinishedFood", Face);
			Assert.Equal(MoodKey.High, Puppet.Mood);
		}

		[Fact]
		public void OnlyAnOpenMouthTakesFoodAtATouchAWillingOneWhenLetGo() {
			// Porridge leaves the mouth merely willing (WantFood), so the food stays held at the
			// mouth. It is taken only on release and leaves no splats.
			Hold(Porridge, "0 -0.15");
			Assert.Equal("WantFood", Face);
			Assert.NotNull(Blob);
			Run("up", "wait 0.1");
			Assert.Equal("Chew", Face);
			Assert.Empty(Splats);
		}

		[Fact]
		public void FoodPushedOnAnUnwillingFaceSplatsOntoItsSockets() {
			Hold(Peas, "0 0.1", "0 -1");
			Assert.Equal("OnFaceSplat", Face);
			Assert.Null(Puppet.Target);
			var sockets = Object.FindObjectsOfType<FacePartSocket>().Select(s => (Vector2)s.transform.position).ToList();
			Assert.InRange(Splats.Length, 2, 9);
			Assert.All(Splats, s => Assert.Contains(sockets, p => Vector2.Distance(p, s.transform.position) < 0.001f));
			Assert.All(Splats, s => Assert.Equal(0.113f, s.transform.position.z));
			Run("up", "wait 1.6");
			Assert.Equal("Idle", Face);
		}

		[Fact]
		public void SplatsStopAtNinety() {
			// Each round pushes peas onto the face. The loop stops after 30 rounds or at 90
			// splats. One more push still shows OnFaceSplat but adds none.
			for (int i = 0; i < 30 && Splats.Length < 90; i++) Run("down " + Peas + " -2.6", "move 0 -1", "wait 0.3", "move 0 0.1", "wait 0.3", "up");
			Assert.Equal(90, Splats.Length);
			Run("down " + Peas + " -2.6", "move 0 -1", "wait 0.3", "move 0 0.1", "wait 0.3", "up", "wait 0.1");
			Assert.Equal("OnFaceSplat", Face);
			Assert.Equal(90, Splats.Length);
		}

		[Fact]
		public void DroppedFoodIsGoneAndTheBabyNoticesIt() {
			Run("down " + Banana + " -2.6", "move 3 0", "wait 0.3", "up", "wait 0.1");
			Assert.Null(Blob);
			Assert.Equal("OnBlobDiscard", Face);
			Assert.Empty(Splats);
		}

		[Fact]
		public void ATowelPulledFromTheDispenserWipesTheFaceCleanAndCrumplesWhenLetGo() {
			SplatPeas();
			int splats = Splats.Length;
			// At 1.6 the strip only stretches. The Towel is created once the pull goes below 0.9.
			Run("down 4.07 2.5", "move 4.07 1.6", "wait 0.3");
			Assert.True(GameObject.Find("TowelStretcher").transform.localScale.y > 1);
			Assert.Null(Object.FindObjectOfType<Towel>());
			Run("move 4.07 0.5", "wait 0.4");
			var towel = Object.FindObjectOfType<Towel>();
			Assert.Equal(towel.transform, Puppet.Target);
			Assert.Equal("Interested", Face);

			Run("move 0 0", "wait 0.5");
			Assert.Equal("OnClean", Face);
			Assert.Contains("sound: Wipe Splat", m_Lines);
			// Rubs alternate between two points, up to 8 times, until a Sparkle sound is logged.
			// The wipe count must reach the splat count taken before.
			for (int i = 0; i < 8 && !m_Lines.Contains("sound: Sparkle"); i++) Run("move " + (i % 2 == 0 ? "0.3 0" : "-0.3 -0.1"), "wait 0.25");
			Assert.Contains("sound: Sparkle", m_Lines);
			Assert.True(m_Lines.Count(l => l == "sound: Wipe Splat") >= splats);
			Assert.Empty(Splats);
			Assert.Equal("Interested", Face);
			Assert.Equal(MoodKey.Low, Puppet.Mood);
			Assert.True(towel.TowelStain.material.color.a > 0);

			Run("up", "wait 0.8");
			Assert.Contains("sound: Towel Crumple", m_Lines);
			Assert.InRange(towel.CrumpleMesh.localScale.x, 0.95f, 1.05f);
			Run("wait 1");
			Assert.False(towel);
			Assert.Equal("Idle", Face);
		}

		[Fact]
		public void APokeCheersTheBabyOnceEveryTwoAndAHalfSeconds() {
			// A second poke within 2.5 s leaves mood at High. A poke after the 2.5 s wait steps it
			// up to VeryHigh.
			Run("tap 0 -0.8", "wait 0.1");
			Assert.Equal("OnPoke", Face);
			Assert.Equal(MoodKey.High, Puppet.Mood);
			Run("tap 0 -0.8", "wait 0.1");
			Assert.Equal(MoodKey.High, Puppet.Mood);
			Run("wait 2.5", "tap 0 -0.8");
			Assert.Equal(MoodKey.VeryHigh, Puppet.Mood);
		}

		[Fact]
		public void ALeftAloneBabyGetsGlumAndLongsForItsFavouriteBowl() {
			// Neglect shows between 4.7 s and 4.9 s, lowering mood to Low. Over the next 30 s, at
			// least one check must catch a Reach toward the Banana bowl, and mood ends at VeryLow.
			Run("wait 4.7");
			Assert.Equal("Idle", Face);
			Run("wait 0.2");
			Assert.Equal("OnNeglect", Face);
			Assert.Equal(MoodKey.Low, Puppet.Mood);
			bool reached = false;
			for (int i = 0; i < 6; i++) {
				Run("wait 5");
				reached |= Puppet.Target == Bowl("Banana") && Body == "Reach";
			}
			Assert.True(reached);
			Assert.Equal(MoodKey.VeryLow, Puppet.Mood);
		}
	}
}
