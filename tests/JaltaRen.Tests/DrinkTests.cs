/*
 * Runs the Drink scene with Jack through text commands and checks the puppet's face, body, mood
 * and target against what happens to the bottles. The constructor starts a fresh scene for each
 * test. Hold and Give script finger gestures that begin at a bottle's resting height. Every
 * assertion follows a fixed wait, so the waits carry the scene's drink and expression timings. The
 * last test checks RandomArrayIndex alone, with no scene.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using JaltaRen.Drink;
using JaltaRen.Example;
using UnityEngine;
using Xunit;

namespace JaltaRen.Tests {
	// The Drink scene with Jack: Milk (VeryHigh, 3 s for half a bottle) at (2.5, -2.25), Kale (VeryLow)
	// at 3.5, Water (Neutral) at 4.5; the mouth and give zone at about (0, -0.55).
	public class DrinkTests : SceneTest {
		readonly Bottle m_Milk, m_Kale;

		public DrinkTests() {
			ActivityBabyChooser.ActiveBaby = BabyName.Jack;
			App.Start("Drink");
			Run("wait 0.2");
			m_Milk = GameObject.Find("BottleMilk").GetComponent<Bottle>();
			m_Kale = GameObject.Find("BottleKale").GetComponent<Bottle>();
		}

		/// <summary>
		/// Looked up on every read, so each access finds the puppet of whatever scene is loaded at
		/// that moment.
		/// </summary>
		static Puppet Puppet { get { return Object.FindObjectOfType<Puppet>(); } }
		static string Face { get { return Puppet.FaceBehaviour.name; } }
		static string Body { get { return Puppet.BodyBehaviour.name; } }

		// Finger down on the bottle at (x, -2.25), then moved to the point, still held.
		static void Hold(string x, string to) {
			Run("down " + x + " -2.25", "move " + to, "wait 0.3");
		}

		static void Give(string x) {
			Hold(x, "0.3 -0.6");
			Run("up", "wait 0.3");
		}

		[Fact]
		public void DraggedBottleIsReachedForOrAvoidedWithRisingPanicAndDroppedAwayGoesHome() {
			// Milk has VeryHigh appeal, so holding it near the baby gives Reach aimed at the
			// bottle. PanicLevel, sampled at 1.5, -1.2, must rise by more than 0.3 once the bottle
			// is brought in to 0.5, -0.8.
			Hold("2.5", "1.5 -1.2");
			Assert.Equal(("Reach", MoodKey.VeryHigh, m_Milk.transform), (Body, Puppet.Mood, Puppet.Target));
			float far = Puppet.PanicLevel;
			Run("move 0.5 -0.8", "wait 0.5");
			Assert.True(far > 0.1f && Puppet.PanicLevel > far + 0.3f);

			// A liked bottle dropped away from the mouth sets VeryLow and clears the target.
			// Within 2 s the bottle is home at (2.5, -2.25, -1) and panic is under 0.01.
			Run("move 3 -1", "wait 0.3", "up", "wait 0.1");
			Assert.Equal(("OnDropBottle", "Idle", MoodKey.VeryLow), (Face, Body, Puppet.Mood));
			Assert.Null(Puppet.Target);
			Run("wait 2");
			Assert.True(Vector3.Distance(new Vector3(2.5f, -2.25f, -1), m_Milk.transform.position) < 0.01f);
			Assert.True(Puppet.PanicLevel < 0.01f);

			Hold("3.5", "1 -1");
			Assert.Equal(("Avoid", MoodKey.VeryLow), (Body, Puppet.Mood));
			Run("move 3 -1", "wait 0.3", "up", "wait 0.1");
			Assert.Equal(("OnDropBottle", MoodKey.Neutral), (Face, Puppet.Mood));
		}

		[Fact]
		public void GivenBottleIsDrunkForItsTimeThenEmptiedAndReplaced() {
			Give("2.5");
			Assert.Equal("OnDrink", Face);
			Assert.True(Object.FindObjectOfType<JaltaRen.Drink.PuppetMaster>().IsDrinking);
			Assert.Equal("DrinkFocus", Puppet.Target.name);
			Assert.True(m_Milk.Fill < 1);

			// Milk drinks half a bottle in 3 s, so the baby ends the drink itself at Fill 0.5. A
			// second Give then empties it.
			Run("wait 3");
			Assert.Equal("OnDrinkEndByBaby", Face);
			Assert.Equal(0.5f, m_Milk.Fill, 2);
			Run("wait 1.5");
			Assert.Equal(2.5f, m_Milk.transform.position.x, 2);

			Give("2.5");
			Run("wait 3");
			Assert.Equal("OnDrinkEndByEmpty", Face);
			Assert.False(m_Milk.gameObject.activeSelf);
			Run("wait 1");
			// Single requires exactly one bottle at x 2.5; the deactivated milk is not returned,
			// because FindObjectsOfType skips inactive objects.
			var next = Object.FindObjectsOfType<Bottle>().Single(b => b.transform.position.x == 2.5f);
			Assert.Equal(1, next.Fill);
			Assert.Equal(-2.25f, next.transform.position.y, 2);
		}

		[Fact]
		public void PulledAwayMidDrinkTheBabyReachesAfterALikedBottleAndLetsGoOfADislikedOne() {
			Give("2.5");
			Run("wait 1");
			float fill = m_Milk.Fill;
			Run("down 0 -0.55", "move 1.5 -1", "wait 0.5");
			Assert.Equal(("OnDrinkEndByPlayer", "Reach", m_Milk.transform), (Face, Body, Puppet.Target));
			Assert.Equal(fill, m_Milk.Fill);
			Run("move 3 -1", "wait 0.3", "up", "wait 2");

			Give("3.5");
			Run("down 0 -0.55", "wait 0.1");
			Assert.Equal(("OnDrinkEndByPlayer", "Idle"), (Face, Body));
			Assert.Null(Puppet.Target);
		}

		[Fact]
		public void PokeShowsOnPokeButNotWhileDrinkingNorWithinTheMinimumExpressionTime() {
			// The drop is shown at once. A tap 0.05 s later leaves OnDropBottle in place, but a
			// tap 0.55 s after the drop shows OnPoke.
			Run("tap 0 -1.1");
			Assert.Equal(("OnPoke", "Idle"), (Face, Body));
			Run("wait 1");
			Hold("2.5", "3 -1");
			Run("wait 0.3", "up", "wait 0.05", "tap 0 -1.1");
			Assert.Equal("OnDropBottle", Face);
			Run("wait 0.5", "tap 0 -1.1");
			Assert.Equal("OnPoke", Face);

			Give("2.5");
			Run("tap -0.3 -1.3");
			Assert.Equal("OnDrink", Face);
		}

		[Fact]
		public void LeftAloneTheBabyEyesANonEmptyBottleThenLosesInterest() {
			Run("wait 3.5");
			Assert.Equal("Idle", Face);
			Run("wait 0.5");
			Assert.Equal("OnBored", Face);
			var bottle = Puppet.Target.GetComponent<Bottle>();
			Assert.False(bottle.IsEmpty);
			Assert.Equal(bottle.Appeal == MoodKey.VeryHigh ? "Reach" : bottle.Appeal == MoodKey.VeryLow ? "Avoid" : "Idle", Body);
			Run("wait 6");
			Assert.Null(Puppet.Target);
			Assert.Equal(("OnBored", MoodKey.Neutral), (Face, Puppet.Mood));
		}

		[Fact]
		public void RandomArrayIndexDealsEachIndexOncePerPassAndNeverRepeatsAcrossPasses() {
			// For each size, the first Current and 60 × count Next draws are checked. No draw may
			// repeat its predecessor, and each aligned block of count draws must be a permutation
			// of 0 to count-1. With count 2 this forces strict alternation.
			foreach (int count in new[] { 2, 3, 5 }) {
				var index = new RandomArrayIndex(count);
				var drawn = new List<int> { index.Current };
				for (int i = 0; i < 60 * count; i++) drawn.Add(index.Next);
				for (int i = 1; i < drawn.Count; i++) Assert.NotEqual(drawn[i - 1], drawn[i]);
				for (int pass = 0; pass + count <= drawn.Count; pass += count) {
					Assert.Equal(Enumerable.Range(0, count), drawn.Skip(pass).Take(count).OrderBy(i => i));
				}
			}
		}
	}
}
