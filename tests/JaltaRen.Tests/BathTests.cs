using System.Linq;
using JaltaRen.BabyPuppet;
using JaltaRen.Bath;
using UnityEngine;
using Xunit;

namespace JaltaRen.Tests {
	public class BathTests : SceneTest {
		public BathTests() {
			// Every test starts in the bath with Harvey after 1.5 s have run.
			Start("Bath", BabyName.Harvey, 1.5f);
		}

		// down at from, then a move to each point with 0.3 s after it; the finger stays down.
		static void Drag(Vector2 from, params Vector2[] path) {
			At("down", from);
			foreach (Vector2 p in path) { At("move", p); Run("wait 0.3"); }
		}

		static T One<T>() where T : Object { return Object.FindObjectOfType<T>(); }
		static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
		static Puppet Puppet { get { return One<Puppet>(); } }
		static string Face { get { return Puppet.FaceBehaviour.name; } }
		/// <summary>
		/// First throws if no AudioSource has that name, so a renamed clip fails the test rather
		/// than reading zero.
		/// </summary>
		static float Volume(string clip) { return All<AudioSource>().First(s => s.name == clip).volume; }
		static Vector2 Pos(Component c) { return c.transform.position; }

		/// <summary>
		/// Drags the sponge to (0, y), then zigzags 0.3 to each side and back. That is four points
		/// at 0.3 s each, 1.2 s in all, and the finger stays down.
		/// </summary>
		void Scrub(float y) {
			Drag(Pos(One<BathSponge>()), new Vector2(0, y), new Vector2(0.3f, y + 0.1f), new Vector2(-0.3f, y - 0.1f), new Vector2(0.2f, y));
		}

		[Fact]
		public void SpongeLathersBodyAndFaceWithBubblesScrubSoundAndWashFace() {
			Scrub(-0.6f);
			Run("move 0 0.2", "wait 0.1");
			// The volume is read while the sponge is still moving; Scrub only sounds during
			// motion.
			Assert.True(Volume("Scrub") > 0.05f);
			Run("wait 0.2", "move 0.2 0.1", "wait 0.3");
			// Exactly one pickup sound, however many moves the drag made.
			Assert.Equal(1, Count("sound: Pick Up Sponge"));
			// Face suds are left out, so this body check can't pass on face lather alone.
			Assert.Contains(All<BodySoapSud>(), s => !(s is FaceSoapSud) && s.ScaleProgress > 0.3f);
			Assert.Contains(All<FaceSoapSud>(), s => s.ScaleProgress > 0.1f);
			Assert.NotEmpty(All<TubBubble>());
			Assert.Equal("OnWash", Face);
			Assert.IsType<AvoidBodyBehaviour>(Puppet.BodyBehaviour);
			// Releasing and waiting 1.2 s must end the wash face and silence the scrub.
			Run("up", "wait 1.2");
			Assert.Equal("OnWashEnd", Face);
			Assert.True(Volume("Scrub") < 0.01f);
		}

		[Fact]
		public void StreamRinsesSudsUnderItPushesHeadAndRaisesPanic() {
			Scrub(-0.6f);
			Run("up", "wait 2");
			// These are the suds lathered before rinsing. The checks below need some under the
			// stream and some clear of it.
			var suds = All<BodySoapSud>().Where(s => !(s is FaceSoapSud) && s.ScaleProgressTarget > 0).ToArray();
			Assert.NotEmpty(suds);
			float headY = Puppet.BodyPartsByKey[BodyPartKey.Head].transform.position.y;
			// Two moves to the same point hold the nozzle at (0, 1) for 0.6 s.
			Drag(Pos(One<HoseNozzle>()), new Vector2(0, 1), new Vector2(0, 1));
			Run("wait 1");
			Assert.Equal(1, Count("sound: Hose Spray"));
			Assert.True(Puppet.PanicLevel > 0.3f);
			Assert.Equal("OnWash", Face);
			Assert.True(Puppet.BodyPartsByKey[BodyPartKey.Head].transform.position.y < headY - 0.1f);
			// Only suds under the stream, near x = 0, are rinsed to zero; those left of -0.2 keep
			// their lather.
			Assert.Contains(suds, s => Mathf.Abs(s.transform.position.x) < 0.1f && s.ScaleProgressTarget == 0);
			Assert.Contains(suds, s => s.transform.position.x < -0.2f && s.ScaleProgressTarget > 0);
			Run("up", "wait 2");
			// Panic must fall back to exactly 0 within 2 s of release.
			Assert.Equal(0, Puppet.PanicLevel);
		}

		[Fact]
		public void WithoutAHeadOverlayTheStreamFallsWithoutHitting() {
			// With every head overlay off, the stream must still fall and must log no "error:"
			// line.
			foreach (var overlay in All<HeadColliderOverlay>()) overlay.gameObject.SetActive(false);
			Drag(Pos(One<HoseNozzle>()), new Vector2(0, 1));
			Run("wait 1");
			Assert.DoesNotContain(m_Lines, l => l.StartsWith("error:"));
			Assert.NotEmpty(All<HoseStreamParticle>());
		}

		[Fact]
		public void SprayShowersWhileHeldTailsOffAfterAndHitsSplash() {
			Drag(Pos(One<HoseNozzle>()), new Vector2(0, 1));
			Run("wait 0.5");
			Assert.NotEmpty(All<HoseSprayParticle>());
			Run("wait 2");
			Assert.NotEmpty(All<HoseSplashParticle>());
			// Splash particles never appear below y = -1.
			Assert.All(All<HoseSplashParticle>(), p => Assert.True(p.Position.y > -1));
			Run("up", "wait 0.2");
			// Just after release, spray already in flight is still high but falling, so the shower
			// tails off rather than stopping.
			Assert.Contains(All<HoseSprayParticle>(), p => p.Velocity.y < 0 && p.Position.y > 0.9f);
			Run("wait 2");
			Assert.Empty(All<HoseSprayParticle>());
			Assert.Empty(All<HoseSplashParticle>());
		}

		[Fact]
		public void AnchorFollowsTheNozzleAlongTheTopAndTheRopeHangsBetween() {
			var anchor = One<HoseAnchor>();
			var nozzle = One<HoseNozzle>();
			float top = anchor.Position.y;
			// The anchor must follow the nozzle's x to within 0.1 but keep its height.
			Drag(nozzle.Position, new Vector2(-1, 0.5f));
			Run("wait 0.5");
			Assert.InRange(anchor.Position.x, -1.1f, -0.9f);
			Assert.Equal(top, anchor.Position.y);
			Bounds rope = nozzle.Rope.GetComponent<MeshFilter>().sharedMesh.bounds;
			// The rope mesh spans from the nozzle up to the anchor's height, with 0.1 of slack at
			// each end.
			Assert.True(rope.min.y < nozzle.Position.y + 0.1f && rope.max.y > top - 0.1f);
			// After release the nozzle hangs under the anchor, 0.5 to 1 below it.
			Run("move 2 1", "wait 0.3", "up", "wait 4");
			Assert.InRange(nozzle.Position.x - anchor.Position.x, -0.1f, 0.1f);
			Assert.InRange(anchor.Position.y - nozzle.Position.y, 0.5f, 1f);
		}

		[Fact]
		public void ToyIsPickedUpDroppedFloatsAndAFlungToyIsReplaced() {
			// Inactive toys are included, so the stash order below can find the replacement.
			var toys = One<BathToyStash>().GetComponentsInChildren<BathToy>(true);
			var toy = One<BathToy>();
			Assert.Single(toys, t => t.gameObject.activeSelf);
			Drag(toy.Position, new Vector2(0.5f, 0.5f));
			Assert.Equal(1, Count("sound: Pick Up Toy"));
			Assert.Equal("OnGrabItem", Face);
			Assert.IsType<ReachBodyBehaviour>(Puppet.BodyBehaviour);
			Assert.Equal(toy.transform, Puppet.Target);
			Assert.True(Puppet.Mood >= MoodKey.High);
			Run("wait 0.5", "up", "wait 1");
			Assert.Equal(1, Count("sound: Drop Toy"));
			Assert.Equal("OnSplashItem", Face);
			Assert.Equal(MoodKey.VeryHigh, Puppet.Mood);
			Run("wait 3");
			float y = toy.Position.y;
			Run("wait 1");
			// The height holds to one decimal between 3 s and 4 s, so the toy has settled afloat.
			Assert.Equal(y, toy.Position.y, 1);
			Assert.True(One<Tub>().IsBelowSurface(toy.Bottom));

			// Flung toward x = 6 and off screen. The next toy in stash order, wrapping round,
			// takes its place; with 3 toys, index 2 is followed by 0.
			Drag(toy.Position, new Vector2(1.5f, 0.5f), new Vector2(6, 0));
			Run("up", "wait 5");
			Assert.Equal(1, Count("sound: Toy Emerge"));
			Assert.False(toy.gameObject.activeSelf);
			var next = One<BathToy>();
			Assert.Equal(toys[(System.Array.IndexOf(toys, toy) + 1) % toys.Length], next);
			Assert.Equal(One<BathToyStash>().transform.position.x, next.Position.x, 2);
		}

		[Fact]
		public void ToyDroppedOutOfReachFlipsTheMoodAndIdles() {
			var toy = One<BathToy>();
			// Dropped at x = 2.5, out of the baby's reach; the toy dropped at x = 0.5 above was
			// within it.
			Drag(toy.Position, new Vector2(2.5f, 0.5f));
			Run("wait 0.5", "up", "wait 1");
			Assert.True(Puppet.Mood <= MoodKey.Low);
			Assert.IsType<IdleBodyBehaviour>(Puppet.BodyBehaviour);
		}

		[Fact]
		public void SpongeAndNozzleFollowTheWaterRules() {
			var sponge = One<BathSponge>();
			Vector2 start = sponge.Position;
			// A sponge falling into the water also plays "Drop Toy".
			Drag(start, new Vector2(-2, 1));
			Run("wait 1.5", "up", "wait 1.5");
			Assert.Equal(1, Count("sound: Drop Toy"));
			Assert.True(Puppet.Mood <= MoodKey.Low);
			Drag(sponge.Position, new Vector2(-1.5f, 0.5f), new Vector2(-6, 0));
			Run("up", "wait 5");
			Assert.Equal(1, Count("sound: Toy Emerge"));
			Assert.Equal(2, Count("sound: Drop Toy"));
			Assert.Equal(start.x, sponge.Position.x);
			// Dipping the nozzle to y = -1.5 plays the drop sound a third time, and the spray
			// still starts once.
			Drag(Pos(One<HoseNozzle>()), new Vector2(1, -1.5f));
			Run("wait 0.5");
			Assert.Equal(3, Count("sound: Drop Toy"));
			Assert.Equal(1, Count("sound: Hose Spray"));
		}

		[Fact]
		public void BubblesComeFromEverySource() {
			Scrub(-0.6f);
			Assert.NotEmpty(All<TubBubble>());
			Run("up", "wait 4");
			Assert.Empty(All<TubBubble>());
			var toy = One<BathToy>();
			Drag(toy.Position, new Vector2(2.2f, 0.5f));
			Run("up", "wait 0.9");
			// At least one bubble per 0.1 of toy width; a toy 0.45 wide needs ceil(4.5) = 5.
			Assert.True(All<TubBubble>().Length >= Mathf.CeilToInt(toy.Bounds.size.x / 0.1f));
			Run("wait 4");
			Drag(Pos(One<HoseNozzle>()), new Vector2(0, 1));
			Run("wait 0.5");
			// While the nozzle is over the middle, bubbles rise at z above -0.2; moved to (-1.5,
			// 1), they appear at z below -0.2.
			Assert.Contains(All<TubBubble>(), b => b.transform.position.z > -0.2f && b.Velocity.y > 0);
			Run("move -1.5 1", "wait 1.5");
			Assert.Contains(All<TubBubble>(), b => b.transform.position.z < -0.2f);
		}

		[Fact]
		public void FoamAndWaterLineBob() {
			var foam = One<TubFoam>();
			var tub = One<Tub>();
			// Foam height and the water line at x = 2 must both change within 0.5 s.
			float y0 = foam.transform.position.y, line0 = tub.SurfaceAt(2);
			Run("wait 0.5");
			Assert.NotEqual(y0, foam.transform.position.y);
			Assert.NotEqual(line0, tub.SurfaceAt(2));
			// The bobbing keeps the line at x = 0 between -0.95 and -0.85.
			Assert.InRange(tub.SurfaceAt(0), -0.95f, -0.85f);
		}

		[Fact]
		public void PokeAndBoredom() {
			Run("tap 0 0", "wait 0.1");
			Assert.Equal("OnPoke", Face);
			Assert.Null(Puppet.Target);
			// A second tap 0.6 s after the first, then 1.3 s later the face is back to Idle.
			Run("wait 0.5", "tap 0 0");
			Run("wait 1.3");
			Assert.Equal("Idle", Face);
			// After 6.1 s with no input the poke face comes back by itself.
			Run("wait 6.1");
			Assert.Equal("OnPoke", Face);
		}

		[Fact]
		public void EachEventHasItsSound() {
			// At this point the only line logged since the start is the Scrub sound.
			Assert.Equal(new[] { "sound: Scrub" }, m_Lines);
			Drag(Pos(One<BathToy>()), new Vector2(1.5f, 0.5f), new Vector2(6, 0));
			Run("up", "wait 3");
			Drag(Pos(One<BathSponge>()), new Vector2(0, -0.5f));
			Run("up", "wait 1");
			Drag(Pos(One<HoseNozzle>()), new Vector2(0, 1));
			Run("up", "wait 1");
			var sounds = m_Lines.Where(l => l.StartsWith("sound: ")).Distinct().OrderBy(l => l);
			// Substring(7) strips the 7 characters of "sound: ".
			Assert.Equal(new[] { "Drop Toy", "Hose Spray", "Pick Up Sponge", "Pick Up Toy", "Scrub", "Toy Emerge" }, sounds.Select(l => l.Substring(7)));
			Assert.False(One<BathSoundController>().AudioSet.IsPlaying("Hose Spray"));
		}

		[Fact]
		public void Tub_WaterLineIsInterpolatedBetweenMarkersAndClampedAtTheEnds() {
			var tub = One<Tub>();
			var markers = tub.GetComponentsInChildren<TubFoamSurfaceMarker>();
			Vector2 a = markers[1].Position, b = markers[2].Position, last = markers[markers.Length - 1].Position;
			// At the midpoint between markers 1 and 2, the line is the mean of their heights. Five
			// units past the last marker it holds the last height.
			Assert.Equal((a.y + b.y) / 2, tub.SurfaceAt((a.x + b.x) / 2), 4);
			Assert.Equal(last.y, tub.SurfaceAt(last.x + 5), 4);
			// Points 0.01 either side of a marker's height test below/above.
			Assert.True(tub.IsBelowSurface(new Vector2(a.x, a.y - 0.01f)));
			Assert.False(tub.IsBelowSurface(new Vector2(a.x, a.y + 0.01f)));
		}

		[Fact]
		public void Tub_ItemEntersAndExitsOnceFloatsAtGravityOverBuoyancyAndIsDiscardedOnlyBelowAndBeside() {
			var sponge = One<BathSponge>();
			var tub = One<Tub>();
			Drag(sponge.Position, new Vector2(-2, 0));
			Assert.Equal(0, Count("sound: Drop Toy"));
			Run("up", "wait 4");
			Assert.Equal(1, Count("sound: Drop Toy"));
			// The sponge floats with its bottom Gravity / Buoyancy under the surface; gravity 2
			// and buoyancy 4 would sink it 0.5.
			Assert.Equal(sponge.Gravity / sponge.Buoyancy, tub.SurfaceAt(sponge.Bottom.x) - sponge.Bottom.y, 1);
			// Below alone (y = -3) or beside alone (x = 4) does not discard the item; only both
			// together do, within 0.02 s.
			sponge.Position = new Vector2(0, -3);
			Run("wait 0.1");
			Assert.Equal(0, Count("sound: Toy Emerge"));
			sponge.Position = new Vector2(4, 0);
			Run("wait 0.1");
			Assert.Equal(0, Count("sound: Toy Emerge"));
			sponge.Position = new Vector2(4, -3);
			Run("wait 0.02");
			Assert.Equal(1, Count("sound: Toy Emerge"));
		}

		[Fact]
		public void Lather_GoesUpToAtLeastMinScaleAndDownToZeroAndBubblesOnlyWhenFull() {
			var tile = All<BodySoapTile>().First(t => !(t is FaceSoapTile));
			var sud = All<BodySoapSud>().OrderBy(s => (s.transform.position - tile.transform.position).sqrMagnitude).First();
			// A small lather lifts the target straight to MinScale.
			tile.Lather(0.05f);
			Assert.Equal(sud.MinScale, sud.ScaleProgressTarget);
			tile.Lather(0.4f);
			Assert.Equal(0.6f, sud.ScaleProgressTarget, 4);
			// Taking lather away never leaves a nonzero target under MinScale; a second removal
			// then drops it to 0.
			tile.Lather(-0.5f);
			Assert.Equal(sud.MinScale, sud.ScaleProgressTarget);
			tile.Lather(-0.5f);
			Assert.Equal(0, sud.ScaleProgressTarget);
			var bubbles = One<TubBubbleController>();
			tile.Lather(1);
			tile.Bubble(bubbles);
			// The sud is not yet full, so Bubble makes nothing.
			Assert.Empty(All<TubBubble>());
			Run("wait 1");
			Assert.Equal(1, sud.ScaleProgress, 1);
			tile.Bubble(bubbles);
			tile.Bubble(bubbles);
			Run("wait 0.02");
			// Two Bubble calls in a row give only one bubble.
			Assert.Single(All<TubBubble>());
		}
	}
}
