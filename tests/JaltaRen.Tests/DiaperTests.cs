/*
 * Plays the Diaper scene with Jack through the whole cycle. The diaper fills, is grabbed and
 * thrown or dropped into the bin. A tissue pulled from the box wipes the stain. A clean diaper is
 * then brought in and the fill begins again. Input goes in as Run command strings, and results are
 * read from the puppet's face behaviour name, its mood and target, scene components and counts of
 * sound lines in m_Lines. The helpers ThrowDiaperIn, PullTissue and Rub must run in that order:
 * the diaper must be off before a rub wipes, and Rub expects the tissue to be held already.
 */
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using JaltaRen.Diaper;
using UnityEngine;
using Xunit;

namespace JaltaRen.Tests {
	public class DiaperTests : SceneTest {
		// The scene with Jack; the diaper fills at 2 s and is grabbable once the 2 s fill face ends.
		void Start(float wait = 4.5f) {
			Start("Diaper", BabyName.Jack, wait);
		}

		/// <summary>
		/// Returns the first loaded object of type T, or null if there is none.
		/// </summary>
		static T Find<T>() where T : Object {
			return Object.FindObjectOfType<T>();
		}

		/// <summary>
		/// The puppet's current face behaviour name stands for its face state in these checks.
		/// </summary>
		static string Face() {
			return Find<Puppet>().FaceBehaviour.name;
		}

		// Grab the full diaper and toss it gently toward the bin (a throw that lands in it).
		static void ThrowDiaperIn() {
			Run("down 0 -2.2", "wait 0.1", "move 1.5 -1.5", "wait 0.25", "up", "wait 2");
		}

		static void PullTissue() {
			// Presses on the tissue box and pulls up to (-4.5, 0.3). The finger stays down, so Rub
			// and later moves carry the tissue.
			Run("down -4.5 -2.2", "move -4.5 0.3", "wait 0.3");
		}

		// Rubs the tissue to and fro over the stain, at most times strokes or until it sparkles.
		void Rub(int times, bool untilClean = false) {
			// Starts on the stain at (0, -2.2) and then strokes between x 0.6 and -0.6. With
			// untilClean, the Sparkle check runs before each stroke, so at most times strokes are
			// made.
			Run("move 0 -2.2", "wait 0.5");
			for (int i = 0; i < times && !(untilClean && m_Lines.Contains("sound: Sparkle")); i++) {
				Run("move " + (i % 2 == 0 ? "0.6" : "-0.6") + " -2.2", "wait 0.25");
			}
		}

		/// <summary>
		/// Polls in 0.05 s steps up to 200 times, about 10 s, and then asserts, so a condition that
		/// never comes true fails the test.
		/// </summary>
		void Until(System.Func<bool> done) {
			for (int i = 0; i < 200 && !done(); i++) Run("wait 0.05");
			Assert.True(done());
		}

		[Fact]
		public void DiaperFillsWithTheFillFaceAndIsGrabbableOnlyOnceTheFaceEnds() {
			// 2.1 s is just after the 2 s fill begins.
			Start(2.1f);
			var overlay = Find<DiaperOverlay>();
			Assert.True(overlay.DiaperAnimator.IsPlaying);
			Assert.True(overlay.ParticleAnimator.IsPlaying);
			Assert.True(Find<StainController>().Stain.gameObject.activeSelf);
			Assert.Equal("OnDiaperFill", Face());

			// A poke during the fill keeps the fill face. A press at about 3.6 s still cannot
			// grab: there is no grab sound and no loose diaper clone.
			Run("tap 0 -0.4", "wait 0.1");
			Assert.Equal("OnDiaperFill", Face());
			Run("wait 1.5", "down 0 -2.2", "wait 0.1", "up");
			Assert.DoesNotContain("sound: Grab Dirty Diaper", m_Lines);
			Assert.Null(GameObject.Find("DirtyDiaper(Clone)"));

			// 0.3 s later the face has moved to the post-fill one with low mood, and the same
			// press now grabs.
			Run("wait 0.3");
			Assert.Equal("OnPostDiaperFill", Face());
			Assert.Equal(MoodKey.Low, Find<Puppet>().Mood);
			Run("down 0 -2.2", "wait 0.1");
			Assert.Contains("sound: Grab Dirty Diaper", m_Lines);
		}

		[Fact]
		public void GrabbedDiaperComesOffAndFollowsTheFinger() {
			Start();
			// The grabbed diaper follows the finger to within 0.05. The worn diaper and its
			// stretch mesh are hidden, the baby looks at the diaper, and the grab sound plays
			// once.
			Run("down 0 -2.2", "wait 0.1", "move 1 0", "wait 1");
			var diaper = GameObject.Find("DirtyDiaper(Clone)").transform;
			Assert.True(Vector2.Distance(new Vector2(1, 0), diaper.position) < 0.05f);
			var overlay = Find<DiaperOverlay>();
			Assert.False(overlay.DiaperAnimator.gameObject.activeSelf);
			Assert.False(overlay.DiaperStretchMesh.gameObject.activeSelf);
			Assert.Equal("OnDirtyDiaperRemove", Face());
			Assert.Equal(diaper, Find<Puppet>().Target);
			Assert.Equal(1, Count("sound: Grab Dirty Diaper"));
		}

		[Theory]
		[InlineData("1.5 -1.5", 0.25f, true)] // predicted to come down over the bin: steered in
		[InlineData("1 -1.5", 0.15f, false)]  // never rises to the rim: left alone, drops off screen
		[InlineData("2 -1", 0.25f, false)]    // just over the steering speed: flies off the side
		public void ThrownDiaperLandsInTheBinOnlyWhenItsArcIsPredictedToReachIt(string to, float wait, bool lands) {
			Start();
			// How long the finger takes before up sets the throw. Either way the diaper is gone
			// and the face is Idle 3 s later, and only a throw that lands logs the trash open and
			// drop sounds.
			Run("down 0 -2.2", "wait 0.1", "move " + to, "wait " + wait, "up", "wait 3");
			Assert.Contains("sound: Throw Away", m_Lines);
			Assert.Equal(lands, m_Lines.Contains("sound: Trash Drop Item"));
			Assert.Equal(lands, m_Lines.Contains("sound: Trash Open"));
			Assert.Null(GameObject.Find("DirtyDiaper(Clone)"));
			Assert.Equal("Idle", Face());
		}

		[Fact]
		public void DiaperLetGoOverTheBinDropsIn() {
			Start();
			// Holding the diaper over the bin at (4.2, -0.5) opens the lid past 200 degrees before
			// release.
			Run("down 0 -2.2", "wait 0.1", "move 4.2 -0.5", "wait 1");
			Assert.True(Find<Trashcan>().Lid.eulerAngles.z > 200);
			Run("up", "wait 1");
			Assert.Equal("OnDisposeDiaper", Face());
			Run("wait 2");
			// Exactly three trash sounds are logged, in the order open, drop, close.
			Assert.Equal(new[] { "sound: Trash Open", "sound: Trash Drop Item", "sound: Trash Close" }, m_Lines.FindAll(l => l.StartsWith("sound: Trash")));
		}

		[Fact]
		public void HeldTrashcanOpensItsLid() {
			Start(1);
			var lid = Find<Trashcan>().Lid;
			Run("down 4.2 -2.4", "wait 0.5");
			// Pressing on the bin itself opens the lid to 290 degrees; precision 0 compares the
			// values rounded to whole degrees.
			Assert.Equal(290, lid.eulerAngles.z, 0);
			Assert.Equal(Trashcan.States.Open, Find<Trashcan>().LidState);
			Run("up", "wait 1");
			// A closed lid can read just above 0 or just below 360, so both ends are accepted.
			// Starting at 1 s, before the fill, leaves only the open and close sounds in the log.
			Assert.True(lid.eulerAngles.z < 1 || lid.eulerAngles.z > 359);
			Assert.Equal(Trashcan.States.Closed, Find<Trashcan>().LidState);
			Assert.Equal(new[] { "sound: Trash Open", "sound: Trash Close" }, m_Lines.ToArray());
		}

		[Fact]
		public void PulledTissueFollowsTheFingerAndTheBoxLeansTowardIt() {
			Start();
			var box = Find<TissueBox>();
			// With the finger left of the box it leans between 5 and 90 degrees. With the finger
			// to the right it reads above 270, a small negative tilt.
			Run("down -4.5 -2.2", "move -5 -1.4", "wait 0.5");
			Assert.Equal("Interested", Face());
			Assert.True(box.RotationParent.eulerAngles.z > 5 && box.RotationParent.eulerAngles.z < 90);
			Run("move -4 -1.4", "wait 0.5");
			Assert.True(box.RotationParent.eulerAngles.z > 270);
			// Pulling up takes exactly one tissue, which follows the finger to within 0.05. Only
			// one tissue exists.
			Run("move -4.5 0.3", "wait 0.3");
			Assert.Equal(1, Count("sound: Grab Tissue"));
			var tissue = Find<Tissue>();
			Assert.Equal("OnGetTissue", Face());
			Assert.Equal(tissue.transform, Find<Puppet>().Target);
			Run("move -2 1", "wait 1");
			Assert.True(Vector2.Distance(new Vector2(-2, 1), tissue.transform.position) < 0.05f);
			Assert.Single(Object.FindObjectsOfType<Tissue>());
		}

		[Fact]
		public void TissueWipesTheStainOnlyOnceTheDiaperIsOff() {
			Start();
			PullTissue();
			// Six strokes with the diaper still on give no Wipe. The release and 3 s wait come
			// before the diaper is thrown in.
			Rub(6);
			Assert.DoesNotContain("sound: Wipe", m_Lines);
			Run("up", "wait 3");

			ThrowDiaperIn();
			PullTissue();
			// One stroke now wipes and shrinks the stain. Rub(10, true) stops once Sparkle is
			// logged, leaving the stain hidden, the clean face and high mood. Four more strokes do
			// not sparkle again.
			Rub(1);
			Assert.Contains("sound: Wipe", m_Lines);
			var stain = Find<StainController>().Stain;
			Assert.True(stain.localScale.x < 1 && stain.gameObject.activeSelf);
			Rub(10, true);
			Assert.False(stain.gameObject.activeSelf);
			Assert.Equal("OnClean", Face());
			Assert.Equal(MoodKey.High, Find<Puppet>().Mood);
			Rub(4);
			Assert.Equal(1, Count("sound: Sparkle"));
		}

		[Fact]
		public void ThrownTissueGoesInTheBinOrOffScreenAndBackToThePool() {
			Start(1);
			PullTissue();
			// The first tissue is thrown toward the bin and the second flung up off screen. The
			// crumple count stays at 1, so only the bin throw crumples, and neither tissue
			// remains.
			Run("move 0 -2.2", "wait 0.5", "move 1.5 -1.5", "wait 0.25", "up", "wait 2");
			Assert.Equal(1, Count("sound: Tissue Crumple"));
			Assert.Null(Find<Tissue>());

			PullTissue();
			Run("move 3 3", "wait 0.15", "up", "wait 2");
			Assert.Equal(1, Count("sound: Tissue Crumple"));
			Assert.Null(Find<Tissue>());
			// 31 more pulls, each released, bring the grab count to 2 + 31 = 33, so the box keeps
			// giving tissues after the earlier ones are gone.
			for (int i = 0; i < 31; i++) Run("down -4.5 -2.2", "move -4.5 0.3", "wait 0.3", "up", "wait 0.1");
			Assert.Equal(33, Count("sound: Grab Tissue"));
		}

		[Fact]
		public void HugbotBringsACleanDiaperAndTheCycleStartsAgain() {
			Start();
			ThrowDiaperIn();
			PullTissue();
			// Rub until clean, then release. The Hugbot arrives with the clean diaper, reaches
			// InPoint 1.1 s later, puts on the new diaper (overlay back at frame 0) and reaches
			// OutPoint 1.1 s after that without it.
			Rub(20, true);
			Run("up");
			var hugbot = Find<HugbotController>();
			Until(() => m_Lines.Contains("sound: Hugbot"));
			Assert.True(hugbot.CleanDiaper.activeSelf);
			Run("wait 1.1");
			Assert.True(Vector3.Distance(hugbot.InPoint.position, hugbot.transform.position) < 0.001f);
			Until(() => m_Lines.Contains("sound: New Diaper"));
			Assert.Equal("OnNewDiaper", Face());
			var overlay = Find<DiaperOverlay>();
			Assert.True(overlay.DiaperAnimator.gameObject.activeSelf && overlay.DiaperStretchMesh.gameObject.activeSelf);
			Assert.Equal(0, overlay.DiaperAnimator.CurrentIndex);
			Run("wait 1.1");
			Assert.True(Vector3.Distance(hugbot.OutPoint.position, hugbot.transform.position) < 0.001f);
			Assert.False(hugbot.CleanDiaper.activeSelf);

			// The cycle restarts with the fill animation, fill face and stain. 2.1 s later the
			// second diaper can be thrown in, while the Hugbot has sounded only once.
			Until(() => overlay.DiaperAnimator.IsPlaying);
			Assert.Equal("OnDiaperFill", Face());
			Assert.True(Find<StainController>().Stain.gameObject.activeSelf);
			Run("wait 2.1");
			ThrowDiaperIn();
			Assert.Equal(2, Count("sound: Trash Drop Item"));
			Assert.Equal(1, Count("sound: Hugbot"));
		}

		[Fact]
		public void PokeShowsThePokeFaceButNotWhileTheDiaperFills() {
			// At 0.5 s a tap gives the poke face, which is back to Idle by 1.7 s. By 2.2 s the
			// fill has begun, so a tap keeps the fill face.
			Start(0.5f);
			Run("tap 0 -0.4");
			Assert.Equal("OnPoke", Face());
			Run("wait 1.2");
			Assert.Equal("Idle", Face());
			Run("wait 0.5", "tap 0 -0.4");
			Assert.Equal("OnDiaperFill", Face());
		}
	}
}
