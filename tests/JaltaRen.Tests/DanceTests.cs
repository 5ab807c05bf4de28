/*
 * Plays the Dance scene with Jack and checks it step by step. The intro places items in their
 * stashes. Tapping an item sounds its notes, sends up bubbles and strikes a pose. A thrown item is
 * swapped for the stash's next one, and a dropped one stays where it lands. Pokes step through the
 * dance moves, the home button returns to the menu, and DanceMove works on its own. The static
 * helpers look up stashes, the PoseAdapter and body parts each time they are used, so the lookups
 * follow the live scene.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaRen.BabyPuppet;
using JaltaRen.Dance;
using UnityEngine;
using Xunit;

namespace JaltaRen.Tests {
	public class DanceTests : SceneTest {
		public DanceTests() {
			Start("Dance", BabyName.Jack);
		}

		/// <summary>
		/// Includes inactive children, so every stash is found even before its item shows. Indexes
		/// follow hierarchy order.
		/// </summary>
		static DanceItemStash[] Stashes {
			get { return Object.FindObjectOfType<DanceSceneController>().GetComponentsInChildren<DanceItemStash>(true); }
		}

		/// <summary>
		/// Without includeInactive this returns the stash's first active item, which is the one on
		/// show.
		/// </summary>
		static DanceItem Shown(int stash) { return Stashes[stash].GetComponentInChildren<DanceItem>(); }
		static PoseAdapter Adapter { get { return Object.FindObjectOfType<PoseAdapter>(); } }
		/// <summary>
		/// Takes the first body part with the key; LINQ First throws if none matches.
		/// </summary>
		static float Rotation(BodyPartKey key) { return Object.FindObjectsOfType<BodyPart>().First(p => p.Key == key).AnimRotation; }
		static string PoseName { get { return Adapter.CurrentPose ? Adapter.CurrentPose.name : null; } }

		[Fact]
		public void IntroShowsOneItemPerStashSixTenthsOfASecondApart() {
			Run("wait 0.05");
			// These counts use the default search, so only active items are counted. One stash
			// shows an item at 0.05 s and two at 0.65 s. At 1.25 s every stash has exactly one
			// active item among all of its items.
			Assert.Equal(new[] { 1, 0, 0 }, Stashes.Select(s => s.GetComponentsInChildren<DanceItem>().Length));
			Run("wait 0.6");
			Assert.Equal(new[] { 1, 1, 0 }, Stashes.Select(s => s.GetComponentsInChildren<DanceItem>().Length));
			Run("wait 0.6");
			Assert.All(Stashes, s => Assert.Single(s.GetComponentsInChildren<DanceItem>(true), i => i.gameObject.activeSelf));
		}

		[Fact]
		public void TapSoundsNotesSendsBubblesUpAndStrikesThePose() {
			Run("wait 1.5");
			// Picks the first shown item with more than one note, so the per-note sound and bubble
			// checks cover several notes.
			var item = Stashes.Select(s => s.GetComponentInChildren<DanceItem>()).First(i => i.Notes.Length > 1);
			At("tap", item.transform.position);
			Run("wait 0.1");
			// Expects one sound line per note, in the same order as Notes.
			Assert.Equal(item.Notes.Select(n => "sound: " + n.name), m_Lines.Where(l => l.StartsWith("sound:")));
			var bubbles = Object.FindObjectsOfType<DanceBubble>();
			Assert.Equal(item.Notes.Length, bubbles.Length);
			float[] heights = bubbles.Select(b => b.transform.position.y).ToArray();
			Assert.All(heights, y => Assert.True(y > item.transform.position.y + 0.3f));
			Run("wait 0.5");
			// Each bubble is compared with its own start height, found by its index in the array,
			// so each one must have risen more than 0.1 in 0.5 s.
			Assert.All(bubbles, b => Assert.True(b.transform.position.y > heights[System.Array.IndexOf(bubbles, b)] + 0.1f));
			Assert.Equal("LeanLeft", PoseName);
			// Intensity 0.58 gives a torso rotation of 0.58 × 0.4 × 30 = 6.96 and a left-arm
			// rotation of -0.58 × 0.6 × 30 = -10.44.
			Assert.Equal(0.58f, Adapter.Intensity, 3);
			Assert.Equal(0.58f * 0.4f * 30, Rotation(BodyPartKey.Torso), 2);
			Assert.Equal(-0.58f * 0.6f * 30, Rotation(BodyPartKey.ArmLeft), 2);
			Run("wait 3");
			Assert.Empty(Object.FindObjectsOfType<DanceBubble>());
		}

		[Fact]
		public void ThrownItemIsReplacedByTheStashsNextOneAndADroppedOneStays() {
			Run("wait 1.5");
			var thrown = Shown(0);
			var items = Stashes[0].GetComponentsInChildren<DanceItem>(true);
			At("down", thrown.transform.position);
			Run("move -6.5 -4.5", "wait 0.2", "up", "wait 1");
			Assert.False(thrown.gameObject.activeSelf);
			// The stash's next item takes the thrown one's place, wrapping around: with three
			// items, index 2 gives (2 + 1) % 3 = 0. The thrown item ends inactive and back at the
			// stash position.
			Assert.Equal(items[(System.Array.IndexOf(items, thrown) + 1) % items.Length], Shown(0));
			Assert.Equal(Stashes[0].transform.position, thrown.transform.position);

			var dropped = Shown(1);
			At("down", dropped.transform.position);
			Run("move 2.5 -1", "wait 0.5", "up", "wait 1");
			Assert.True(dropped.gameObject.activeSelf);
			// An item released slowly at (2.5, -1) stays active within 0.1 of that point. No sound
			// is logged anywhere in this test.
			Assert.True(((Vector2)dropped.transform.position - new Vector2(2.5f, -1)).magnitude < 0.1f);
			Assert.DoesNotContain(m_Lines, l => l.StartsWith("sound:"));
		}

		[Fact]
		public void PokeDancesOneStepThroughTheMovesThenTheBabyRests() {
			Vector2 torso = Object.FindObjectOfType<Torso>().transform.position;
			// A tap on the torso 0.1 s after start strikes no pose.
			At("tap", torso);
			Run("wait 0.1");
			Assert.Null(PoseName);
			Run("wait 1.5");
			var poses = new List<string>();
			for (int i = 0; i < 6; i++) {
				// Taps 0.2 above the torso's centre. Six taps run through five poses and wrap back
				// to LeanLeft, ending at intensity 0.98, with no sound.
				At("tap", torso + new Vector2(0, 0.2f));
				Run("wait 0.1");
				poses.Add(PoseName);
			}
			Assert.Equal(new[] { "LeanLeft", "LeanRight", "ArmsUp", "Squat", "Kick", "LeanLeft" }, poses);
			Assert.Equal(0.98f, Adapter.Intensity, 3);
			Assert.DoesNotContain(m_Lines, l => l.StartsWith("sound:"));
			Run("wait 3");
			Assert.Null(PoseName);
			// After 3 s without a tap the pose clears, and for each body part rotation plus
			// stretch sums to 0. The next tap starts again from LeanLeft.
			Assert.All(Object.FindObjectsOfType<BodyPart>(), p => Assert.Equal(0, p.AnimRotation + p.AnimStretch));
			At("tap", torso + new Vector2(0, 0.2f));
			Run("wait 0.1");
			Assert.Equal("LeanLeft", PoseName);
		}

		[Fact]
		public void HomeButtonLeadsToDressMenu() {
			Run("wait 0.5");
			At("tap", GameObject.Find("HomeButton").transform.position);
			Run("wait 2");
			Assert.Contains("scene: Dance -> DressMenu", m_Lines);
		}

		[Fact]
		public void DanceMoveStepsOnePoseAtATimeAndIsCompleteOnItsLast() {
			var move = new GameObject("Move").AddComponent<DanceMove>();
			var a = ScriptableObject.CreateInstance<Pose>();
			var b = ScriptableObject.CreateInstance<Pose>();
			move.Poses.AddRange(new[] { a, b });
			// A new move has no pose until its first Step. Step stops on the last pose, and
			// IsComplete is true only there. ResetIndex goes back to before the first pose.
			Assert.Null(move.CurrentPose);
			Assert.False(move.IsComplete);
			move.Step();
			Assert.Same(a, move.CurrentPose);
			Assert.False(move.IsComplete);
			move.Step();
			Assert.Same(b, move.CurrentPose);
			Assert.True(move.IsComplete);
			move.Step();
			Assert.Same(b, move.CurrentPose);
			move.ResetIndex();
			Assert.Null(move.CurrentPose);
			move.Step();
			Assert.Same(a, move.CurrentPose);
		}
	}
}
