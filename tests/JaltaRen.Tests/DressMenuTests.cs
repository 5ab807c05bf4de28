/*
 * Drives the DressMenu scene. Tapping a baby picks it, poses it and leaves for Dress. The babies
 * follow a held finger. The photo button flashes, saves and shows a wipeable preview. Background
 * props animate. Theme preferences, including the legacy key, choose the season decorations.
 * Preferences are passed into Start before the scene loads, and results are read from face
 * behaviour names, transforms, PlayerPrefs and log lines.
 */
using System.Collections.Generic;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using JaltaRen.Dance;
using JaltaRen.Dress;
using JaltaRen.Example;
using UnityEngine;
using Xunit;

namespace JaltaRen.Tests {
	public class DressMenuTests : SceneTest {
		/// <summary>
		/// Preferences are optional and go to the scene start, followed by a 0.5 s wait.
		/// </summary>
		void Start(Dictionary<string, string> prefs = null) {
			Start("DressMenu", wait: 0.5f, prefs: prefs);
		}

		/// <summary>
		/// Throws if no active object has the name, since GameObject.Find returns null.
		/// </summary>
		static Transform Find(string name) {
			return GameObject.Find(name).transform;
		}

		static Puppet Puppet(BabyName name) {
			return Find("Baby_" + name).GetComponentInChildren<Puppet>();
		}

		static void AssertNear(Vector2 expected, Vector2 actual, float tolerance = 0.01f) {
			Assert.True((expected - actual).magnitude <= tolerance, expected + " vs " + actual);
		}

		[Fact]
		public void TapOnABabyPicksItPosesItAndLeavesForDress() {
			Start();
			// The tap lands 0.8 above the baby's root. Jack is selected with its voice over and
			// the ArmsUp pose at 0.58, while Robin stays Idle.
			At("tap", Find("Baby_Jack").position + new Vector3(0, 0.8f));
			App.Command("wait 0.2");
			Assert.Contains("sound: Voice Over Jack", m_Lines);
			Assert.Equal("Selected", Puppet(BabyName.Jack).FaceBehaviour.name);
			Assert.Equal("Idle", Puppet(BabyName.Robin).FaceBehaviour.name);
			var pose = Find("Baby_Jack").GetComponentInChildren<PoseAdapter>();
			Assert.Equal("ArmsUp", pose.CurrentPose.name);
			Assert.Equal(0.58f, pose.Intensity, 3);

			// A second tap on another baby after the pick is ignored: no Robin voice over, a
			// single analytics line, Jack stays active, the scene moves to Dress and no exception
			// is logged.
			At("tap", Find("Baby_Robin").position + new Vector3(0, 0.8f));
			App.Command("wait 2.5");
			Assert.DoesNotContain("sound: Voice Over Robin", m_Lines);
			Assert.Single(m_Lines, l => l.StartsWith("analytics: Character Selected Name=Jack, Region="));
			Assert.Equal(BabyName.Jack, ActivityBabyChooser.ActiveBaby);
			Assert.Contains("scene: DressMenu -> Dress", m_Lines);
			Assert.DoesNotContain(m_Lines, l => l.Contains("Exception"));
		}

		[Fact]
		public void BabiesNoticeAndFollowTheFingerThenGlanceAround() {
			Start();
			App.Command("wait 1");
			// While the finger is held, every baby in BabyName notices it, looks at its own
			// LookTarget, and that target sits within 0.01 of (3, 2).
			App.Command("down 0 1");
			App.Command("move 3 2");
			App.Command("wait 0.5");
			foreach (BabyName name in System.Enum.GetValues(typeof(BabyName))) {
				Assert.Equal("NoticeTouch", Puppet(name).FaceBehaviour.name);
				Assert.Equal(Find("LookTarget_" + name), Puppet(name).Target);
				AssertNear(new Vector2(3, 2), Find("LookTarget_" + name).position);
			}
			// 6 s after release, each baby is Idle and its look target is within 1.01 of its face.
			App.Command("up");
			App.Command("wait 6");
			foreach (BabyName name in System.Enum.GetValues(typeof(BabyName))) {
				Assert.Equal("Idle", Puppet(name).FaceBehaviour.name);
				AssertNear(Puppet(name).Face.Position, Find("LookTarget_" + name).position, 1.01f);
			}
		}

		// From the second visit on, the photo button is shown.
		PhotoController TakePhoto() {
			Start();
			// Start followed by LoadScene gives two loads in one run.
			UnityEngine.SceneManagement.SceneManager.LoadScene("DressMenu");
			App.Command("wait 0.5");
			var photo = Object.FindObjectOfType<PhotoController>();
			Assert.NotNull(photo);
			At("tap", Find("PhotoButton").position);
			// The flash is active 0.05 s after the tap, and the helper then waits 0.3 s more
			// before returning.
			App.Command("wait 0.05");
			Assert.True(Find("PhotoFlash").gameObject.activeSelf);
			App.Command("wait 0.3");
			return photo;
		}

		[Fact]
		public void PhotoButtonFlashesSavesToTheCameraRollAndShowsThePreview() {
			TakePhoto();
			Assert.Contains("sound: Take Photo", m_Lines);
			// The saved photo is 1024x768 and the preview sits at the origin. After 1 s
			// GameObject.Find no longer finds the flash, and every face animator is back at speed
			// 1.
			Assert.Contains("camera roll: saved 1024x768", m_Lines);
			AssertNear(Vector2.zero, Find("PhotoPreview").position);
			App.Command("wait 1");
			Assert.Null(GameObject.Find("PhotoFlash"));
			Assert.All(Object.FindObjectsOfType<Puppet>(), p => Assert.Equal(1f, p.FaceAnimator.PlaybackSpeed));
		}

		[Fact]
		public void TapOnThePreviewWipesItAway() {
			var photo = TakePhoto();
			// A tap on the preview at the origin plays Photo Out and leaves the preview inactive
			// at (0, 10), and no puppet's audio stays muted.
			At("tap", Vector3.zero);
			App.Command("wait 1");
			Assert.Contains("sound: Photo Out", m_Lines);
			var preview = photo.GetComponentInChildren<PhotoPreview>(true);
			Assert.False(preview.gameObject.activeSelf);
			AssertNear(new Vector2(0, 10), preview.transform.position);
			Assert.All(Object.FindObjectsOfType<Puppet>(), p => Assert.False(p.FaceAnimator.AudioAnimator.IsMuted));
		}

		[Fact]
		public void CloudsWrapPorchEyesDrawTheBabiesLooksAndThePumpkinRocks() {
			Start();
			App.Command("wait 3");
			// After 3 s the first cloud has moved past x 7.9.
			Assert.True(Find("Cloud0").position.x > 7.9f);

			float lid = Find("TopLid").position.y;
			// Polls the top lid every 0.5 s, up to 20 times (10 s), for a rise of 0.09. The porch
			// eyes then sit on Harvey's look target.
			for (int i = 0; i < 20 && Find("TopLid").position.y < lid + 0.09f; i++) App.Command("wait 0.5");
			Assert.True(Find("TopLid").position.y >= lid + 0.09f);
			AssertNear(Find("PorchEyes").position, Find("LookTarget_Harvey").position);

			Vector3 pumpkin = Find("PumpkinMesh").position;
			At("tap", pumpkin);
			App.Command("wait 0.3");
			// A tap moves the pumpkin mesh more than 0.3 within 0.3 s.
			Assert.True(Vector3.Distance(pumpkin, Find("PumpkinMesh").position) > 0.3f);
		}

		/// <summary>
		/// Returns the first of the four season roots that is found, in this order, or null if none
		/// is.
		/// </summary>
		static string Season() {
			foreach (string name in new[] { "Flowers", "Bats", "Eggs", "Lights" }) {
				if (GameObject.Find(name)) return name;
			}
			return null;
		}

		[Theory]
		[InlineData("AppTheme.Default", "Flowers", "House")]
		[InlineData("AppTheme.Original", "Flowers", "House")]
		[InlineData("AppTheme.Halloween", "Bats", "HouseHalloween")]
		[InlineData("AppTheme.Easter", "Eggs", "HouseEaster")]
		[InlineData("AppTheme.Holiday", "Lights", "HouseHoliday")]
		public void AppThemeKeyPicksTheSeason(string theme, string season, string mesh) {
			// Default and Original both give Flowers and the House mesh; each other theme gives
			// its own decorations and mesh.
			Start(new Dictionary<string, string> { { "JaltaRen.AppTheme", theme } });
			Assert.Equal(season, Season());
			Assert.Equal(mesh, Find("House").GetComponent<MeshFilter>().sharedMesh.name);
		}

		[Theory]
		[InlineData("default", "AppTheme.Default", "Flowers")]
		[InlineData("original", "AppTheme.Original", "Flowers")]
		[InlineData("halloween", "AppTheme.Halloween", "Bats")]
		[InlineData("easter", "AppTheme.Easter", "Eggs")]
		[InlineData("holiday", null, "Flowers")]
		public void LegacyAppThemeKeyIsMovedToTheNewKey(string legacy, string theme, string season) {
			// The old key is always removed. "holiday" is not carried over, so the new key stays
			// unset and the season falls back to Flowers.
			Start(new Dictionary<string, string> { { "appTheme", legacy } });
			Assert.False(PlayerPrefs.HasKey("appTheme"));
			Assert.Equal(theme, PlayerPrefs.HasKey("JaltaRen.AppTheme") ? PlayerPrefs.GetString("JaltaRen.AppTheme") : null);
			Assert.Equal(season, Season());
		}
	}
}
