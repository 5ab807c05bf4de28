/*
 * Checks the World scene: the hero walking, the camera, wrapping, utensils, music, baby sounds and
 * saved state. Tests reach the World either directly or through the Menu with Pick, and Leave
 * returns to the Menu. Assertions read positions, AudioSource volumes and the sound and scene
 * lines counted in m_Lines.
 */
using System;
using System.Globalization;
using System.Linq;
using JaltaRen.BabyPuppet;
using JaltaRen.World;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Track = JaltaRen.World.WorldMusic.MusicTrackId;

namespace JaltaRen.Tests {
	// Built places x 9, 23, 36, 11; from "World" (seed 0) the shuffle puts Jack at 9, Harvey at 11, Jinja at 23
	// and Robin at 36; the Spoon hangs at 14.
	public class WorldTests : SceneTest {
		static readonly BabyName[] Names = (BabyName[])Enum.GetValues(typeof(BabyName));

		static string At(string verb, float x, float y) {
			return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", verb, x, y);
		}

		// A finger down at x0, moved to x1 at height y, then lifted.
		static void Drag(float x0, float x1, float y = 6) {
			Run(At("down", x0, y), At("move", x1, y), "wait 0.5", "up");
		}

		static void Pick(string button) {
			Vector3 p = GameObject.Find(button).transform.position;
			// The second before the tap lets the Menu settle. The 3 s after it cover the move to
			// World.
			Run("wait 1", At("tap", p.x, p.y), "wait 3");
		}

		// What the maker's home button does besides its Action: leave for the picker.
		static void Leave() {
			SagoNavigation.SceneNavigator.Instance.NavigateToScene(new SagoCore.Scenes.SceneReference("JaltaRen/_Scenes_/Menu.unity"), null, null, null, true, true);
			Run("wait 0.5");
		}

		static WorldBaby Baby(BabyName name) { return WorldBaby.All.Find(b => b.BabyName == name); }
		static float X(Component c) { return c.transform.position.x; }
		static float CameraX { get { return X(Object.FindObjectOfType<CameraController>()); } }
		/// <summary>
		/// Finds a track's source by its object name. All three volumes are read together to see
		/// which region is heard.
		/// </summary>
		static float Volume(Track id) { return Object.FindObjectsOfType<AudioSource>().First(s => s.name == "Audio Source - " + id).volume; }
		static float[] Volumes { get { return new[] { Volume(Track.Main), Volume(Track.Outdoor), Volume(Track.Dance) }; } }

		[Fact]
		public void FromMenuThePickedBabyLeadsTheShuffledWorldUnderTheCameraWithItsMusic() {
			Start("Menu", BabyName.Robin, 0.5f);
			Pick("Button_Jack");
			Assert.Equal(1, Count("scene: Menu -> World"));
			Assert.Equal(BabyName.Jack, WorldBaby.Hero.BabyName);
			Assert.Equal(X(WorldBaby.Hero), CameraX, 2);
			// The four babies take the four built places, but in an order other than the built
			// one. Exactly one track plays, at full volume.
			float[] xs = Names.Select(n => Baby(n).Position.x).ToArray();
			Assert.Equal(new[] { 9f, 11, 23, 36 }, xs.OrderBy(x => x));
			Assert.NotEqual(new[] { 9f, 23, 36, 11 }, xs);
			Assert.Equal(new[] { 0f, 0, 1 }, Volumes.OrderBy(v => v));
		}

		[Fact]
		public void DragWalksTheHeroTheCameraFollowsAndTheWorldWrapsAroundIt() {
			Start("World", BabyName.Jack, 0.5f);
			var hero = WorldBaby.Hero;
			// Dragging from 12 to 2 walks the hero left past 0. The world repeats every 40, so the
			// camera shows x 39 to 40. Every Wrap stays within 20 of the camera, moved by a whole
			// multiple of 40, which puts Harvey at 51.
			Drag(12, 2);
			Run("wait 3");
			Assert.InRange(hero.Position.x, -1f, 0);
			Assert.Equal(X(hero), CameraX, 2);
			Assert.InRange(CameraX, 39f, 40);
			foreach (var wrap in Object.FindObjectsOfType<Wrap>()) {
				Assert.InRange(X(wrap) - CameraX, -20f, 20);
				Assert.Equal(0, Math.IEEERemainder(X(wrap) - wrap.Position.x, 40), 3);
			}
			Assert.Equal(11 + 40, X(Baby(BabyName.Harvey)), 3);
			var particles = new ParticleSystem.Particle[3];
			Object.FindObjectOfType<ParticleSystem>().GetParticles(particles);
			Assert.Equal(60, particles[0].position.x, 3);
			Assert.Equal(new[] { 0f, 0, 1 }, Volumes);
		}

		[Fact]
		public void ABabyHeldByTheFingerIsDraggedAndTheHeroStays() {
			Start("World", BabyName.Jack, 0.5f);
			var harvey = Baby(BabyName.Harvey);
			// Harvey, pressed at 11, is dragged to 9.5. The hero stays at 9, and the camera stays
			// on it.
			Run(At("down", 11, 1), At("move", 9.5f, 1), "wait 0.5");
			Assert.True(WorldBaby.IsAnyDragging);
			Run("up");
			Assert.False(WorldBaby.IsAnyDragging);
			Assert.Equal(9.5f, harvey.Position.x, 3);
			Assert.Equal(9, WorldBaby.Hero.Position.x, 3);
			Run("wait 1");
			Assert.Equal(9, CameraX, 2);
		}

		[Fact]
		public void AUtensilSwingsWhenTouchedOrBumpedClinksAndSettles() {
			Start("World", BabyName.Jack, 0.5f);
			Transform art = GameObject.Find("Spoon Art").transform;
			// A touch pushing the spoon right clinks once and swings it past 14.3. It settles back
			// to 14 within 20 s. The hero, dragged in from the left, later bumps it with a second
			// clink.
			Run(At("down", 14, 2), At("move", 14.8f, 2), "wait 0.5", "up");
			Assert.Equal(1, Count("sound: Spoon Clink"));
			Assert.True(art.position.x > 14.3f);
			Run("wait 20");
			Assert.Equal(14, art.position.x, 1);
			Drag(5, 10.5f);
			Assert.Equal(2, Count("sound: Spoon Clink"));
			Assert.True(art.position.x > 14.2f, "swings away from the hero coming from the left");
		}

		[Fact]
		public void ABumpFromTheRightPushesAwayAlsoWhenTiltedClockwise() {
			Start("World", BabyName.Jack, 0.5f);
			Run("wait 2");
			Transform spoon = GameObject.Find("Spoon").transform;
			// With the spoon tilted 20 degrees clockwise, Harvey placed at 14.5 bumps it. It must
			// turn further clockwise, past -21 degrees.
			spoon.rotation = Quaternion.Euler(0, 0, -20);
			Baby(BabyName.Harvey).Position = new Vector3(14.5f, 1, 0);
			Run("wait 0.1");
			Assert.Equal(1, Count("sound: Spoon Clink"));
			Assert.True(Mathf.DeltaAngle(0, spoon.eulerAngles.z) < -21);
		}

		[Fact]
		public void TheMusicCrossfadesBetweenRegionsAsTheCameraTravels() {
			Start("World", BabyName.Jack, 0.5f);
			Assert.Equal(new[] { 1f, 0, 0 }, Volumes);
			// Halfway between regions, Main and Outdoor both play at partial volume. Another 7
			// units of dragging leaves only Outdoor.
			Drag(5.5f, 12.5f);
			Run("wait 3");
			Assert.InRange(Volume(Track.Main), 0.1f, 0.9f);
			Assert.InRange(Volume(Track.Outdoor), 0.05f, 0.9f);
			Drag(CameraX - 3.5f, CameraX + 3.5f);
			Run("wait 3");
			Assert.Equal(new[] { 0f, 1, 0 }, Volumes);
		}

		[Fact]
		public void BabySoundsFadeWithTheGapOffScreen() {
			Start("World", BabyName.Jack, 0.5f);
			Run(At("down", 11, 1), At("move", 17.2f, 1), "wait 0.5", "up");
			int giggles = Count("sound: Harvey Giggle");
			// Waits up to 6 s for Harvey's next giggle. On screen Jack is at full volume; Harvey,
			// 6 units off, plays at 0.5 to 0.8, and Robin is silent.
			for (int i = 0; i < 60 && Count("sound: Harvey Giggle") == giggles; i++) Run("wait 0.1");
			Func<string, float> volume = clip => Object.FindObjectsOfType<AudioSource>().Single(s => s.name == clip).volume;
			Assert.Equal(1, volume("Jack Giggle"));
			Assert.InRange(volume("Harvey Giggle"), 0.5f, 0.8f);
			Assert.Equal(0, volume("Robin Giggle"));
		}

		[Fact]
		public void ASecondVisitFindsTheBabiesWhereTheyWereLeftUnlessHomeWasTapped() {
			Start("Menu", BabyName.Robin, 0.5f);
			Pick("Button_Jack");
			Drag(CameraX + 2, CameraX - 2);
			// Mathf.Repeat brings each position into 0 to 40, which is how a second visit reports
			// them.
			var left = Names.ToDictionary(n => n, n => Mathf.Repeat(Baby(n).Position.x, 40));
			Leave();
			Pick("Button_Jack");
			Assert.Equal(2, Count("scene: Menu -> World"));
			foreach (BabyName name in Names) Assert.Equal(left[name], Baby(name).Position.x, 3);
			Assert.Equal(X(WorldBaby.Hero), CameraX, 2);
			// After this tap, 6 left of the camera at height 8.4, the next visit finds the babies
			// back at the built places.
			Run(At("tap", CameraX - 6, 8.4f));
			Leave();
			Pick("Button_Jack");
			Assert.Equal(new[] { 9f, 11, 23, 36 }, Names.Select(n => Baby(n).Position.x).OrderBy(x => x));
		}

		[Fact]
		public void WorldStateRestoresOnceKeepsOnPeekAndDropsSavesWhileSuspended() {
			Start("World", BabyName.Jack, 0.5f);
			// Restore with false reads a value and keeps it. A plain Restore takes it. ClearAll
			// suspends saving, so saves are dropped until ClearAll(false).
			var state = WorldState.Current;
			state.Save("k", 1);
			Assert.Equal(1, state.Restore("k", false));
			Assert.Equal(1, state.Restore("k"));
			Assert.Null(state.Restore("k"));
			state.Save("k", 2);
			state.ClearAll();
			Assert.True(state.IsSavingSuspended);
			Assert.Null(state.Restore("k"));
			state.Save("k", 3);
			Assert.Null(state.Restore("k"));
			state.ClearAll(false);
			state.Save("k", 4);
			Assert.Equal(4, state.Restore("k"));
		}
	}
}
