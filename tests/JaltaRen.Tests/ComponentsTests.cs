/*
 * Drives the Components scene through text commands and checks its parts: a 2D rigidbody drag with
 * its layer mask and limiter hooks, a rope of point masses, a link solved by hand, a marker
 * animator, sounds whose volume depends on position, the continue button, the localizer, shake, a
 * path and RollingValue. Input and time go in as App.Command strings. Results are read back from
 * transforms, components and the log lines gathered in m_Lines. Every test shares the Find, Near
 * and Drag helpers. Tests that call App.Start reload the scene, so they look their objects up
 * again.
 */
using JaltaRen.Activity;
using JaltaRen.Example;
using JaltaRen.Utils;
using SagoMesh;
using UnityEngine;
using Xunit;

namespace JaltaRen.Tests {
	/// <summary>
	/// Each test begins from a fresh load of the Components scene with a 0.1 s wait, so m_Lines
	/// already holds whatever the scene logged on start.
	/// </summary>
	public class ComponentsTests : SceneTest {
		public ComponentsTests() {
			Start("Components", wait: 0.1f);
		}

		/// <summary>
		/// Resolves a slash path: the first name goes through GameObject.Find, and each later name
		/// is looked up as a direct child through Transform.Find. For example, "Marker/Marked"
		/// finds Marker and then its child Marked. A missing first name throws on .transform, and a
		/// missing later name throws on the next lookup.
		/// </summary>
		static Transform Find(string path) {
			string[] names = path.Split('/');
			Transform t = GameObject.Find(names[0]).transform;
			for (int i = 1; i < names.Length; i++) t = t.Find(names[i]);
			return t;
		}

		static void Near(float expected, float actual, float tolerance = 0.01f) {
			Assert.True(Mathf.Abs(expected - actual) <= tolerance, expected + " vs " + actual);
		}

		/// <summary>
		/// Issues down at from, move to to, a 0.25 s wait and then up, in that order, so the
		/// release comes a quarter second after the move.
		/// </summary>
		static void Drag(string from, string to) {
			App.Command("down " + from);
			App.Command("move " + to);
			App.Command("wait 0.25");
			App.Command("up");
		}

		/// <summary>
		/// Caps any touch x at -3 and keeps y and z, so a finger at x = 0 is treated as being at x
		/// = -3.
		/// </summary>
		public class ClampX : MonoBehaviour, IRigidbodyDragLimitTouchPosition2D {
			public Vector3 LimitTouchPosition(RigidbodyDrag2D drag, Vector3 p) { return new Vector3(Mathf.Min(p.x, -3), p.y, p.z); }
		}

		/// <summary>
		/// Returns a zero offset for every drag, so the force is applied at the centre of mass.
		/// </summary>
		public class NoOffset : MonoBehaviour, IRigidbodyDragLimitOffsetFromCenterOfMass2D {
			public Vector2 LimitOffsetFromCenterOfMass(RigidbodyDrag2D drag, Vector2 offset) { return Vector2.zero; }
		}

		[Fact]
		public void DragFollowsTheFingerAndLetsGoWithItsSpeed() {
			Drag("-4 2", "-1 2");
			Assert.Contains("drag: began Box", m_Lines);
			// Only the prefix of the reported release point is matched, so any x from -1.0 to
			// -1.99 passes.
			Assert.Contains(m_Lines, l => l.StartsWith("drag: let go Box at (-1."));
			float x = Find("Box").position.x;
			App.Command("wait 0.2");
			// 0.2 s after release the box must have moved more than 0.5 further right, which shows
			// that the release kept its speed.
			Assert.True(Find("Box").position.x > x + 0.5f);
		}

		[Fact]
		public void DragTakesOnlyCollidersOnTheMaskLayers() {
			var box = Find("Box");
			// Layer 5 is not on the drag's mask, so the drag never begins and the box stays
			// exactly at x = -4.
			box.gameObject.layer = 5;
			Drag("-4 2", "-1 2");
			Assert.DoesNotContain("drag: began Box", m_Lines);
			Assert.Equal(-4, box.position.x);
			// 1 << 5 is 32, a mask with only layer 5 set, which lets the same drag take the box.
			box.GetComponent<RigidbodyDrag2D>().LayerMask = 1 << 5;
			Drag("-4 2", "-1 2");
			Assert.Contains("drag: began Box", m_Lines);
		}

		[Fact]
		public void DragLimitsTheTouchPositionAndTheForceOffset() {
			var box = Find("Box");
			box.gameObject.AddComponent<ClampX>();
			App.Command("down -4 2");
			App.Command("move 0 2");
			App.Command("wait 1");
			// The finger goes to x = 0, but ClampX caps it at -3, so after a 1 s hold the box sits
			// within 0.05 of -3.
			Near(-3, box.position.x, 0.05f);
			App.Command("up");

			// App.Start reloads the scene, so the old box reference is dropped and the box is
			// found again.
			App.Start("Components");
			box = Find("Box");
			Drag("-3.6 2.4", "0 2.4");
			// The press point is off the box's centre, so the drag turns it by more than 1 degree.
			// DeltaAngle counts a reading such as 359 as a 1-degree turn.
			Assert.True(Mathf.Abs(Mathf.DeltaAngle(0, box.eulerAngles.z)) > 1);
			App.Start("Components");
			box = Find("Box");
			box.gameObject.AddComponent<NoOffset>();
			Drag("-3.6 2.4", "0 2.4");
			// With NoOffset on the box, the same off-centre drag leaves its z rotation at 0 to
			// three decimal places.
			Assert.Equal(0, box.eulerAngles.z, 3);
		}

		[Fact]
		public void RopeIsSteppedByItsPhysicsHangsBetweenItsEndsAndSwings() {
			Assert.Equal(6, Object.FindObjectOfType<SagoPhysics>().PointMasses.Count);
			App.Command("wait 1");
			var masses = Find("Rope").GetComponentsInChildren<SagoPointMass>();
			// After 1 s the two ends are exactly at (-1, 4) and (2, 4) and the middle mass hangs
			// below 3.7. 0.2 s later the middle has moved.
			Assert.Equal(new Vector3(-1, 4, 0), masses[0].transform.position);
			Assert.Equal(new Vector3(2, 4, 0), masses[5].transform.position);
			Vector3 middle = masses[2].transform.position;
			Assert.True(middle.y < 3.7f);
			App.Command("wait 0.2");
			Assert.NotEqual(middle, masses[2].transform.position);
		}

		/// <summary>
		/// Builds a free point mass at (x, 0, 0) with the given mass and initialises it with null,
		/// apart from any rope in the scene.
		/// </summary>
		static SagoPointMass Mass(float x, float mass = 1) {
			var pm = new GameObject("Mass").AddComponent<SagoPointMass>();
			pm.transform.position = new Vector3(x, 0, 0);
			pm.Mass = mass;
			pm.Initialize(null);
			return pm;
		}

		[Fact]
		public void LinkSolvesByInverseMassAndTearsOnlyWellPastItsRestLength() {
			SagoPointMass a = Mass(0, 3), b = Mass(1);
			var link = new GameObject("Link").AddComponent<SagoLink>();
			link.LinkPoints(a, b, 1);
			b.CurrentPosition = new Vector3(1.4f, 0, 0);
			// a weighs 3, b weighs 1 and the rest length is 1, with b placed at 1.4. The 0.4
			// stretch is split by inverse mass (1/3 and 1, sum 4/3): a moves 0.1 to 0.1 and b
			// moves 0.3 back to 1.1.
			a.SolveConstraints();
			Near(0.1f, a.CurrentPosition.x);
			Near(1.1f, b.CurrentPosition.x);

			// With both points at 0.1 the distance is zero, and the solve leaves both where they
			// are. ResetLinks comes before each new solve.
			b.CurrentPosition = a.CurrentPosition;
			a.ResetLinks();
			a.SolveConstraints();
			Near(0.1f, a.CurrentPosition.x);
			Near(0.1f, b.CurrentPosition.x);

			// The pinned point takes none of the correction. b at 1.5 is 1.4 from a, so the whole
			// 0.4 stretch moves b back to 1.1, and a tearable link survives a stretch of 0.4.
			a.PinHere = true;
			link.Tearable = true;
			b.CurrentPosition = new Vector3(1.5f, 0, 0);
			a.ResetLinks();
			a.SolveConstraints();
			Near(0.1f, a.CurrentPosition.x);
			Near(1.1f, b.CurrentPosition.x);

			// At 1.7 the stretch is 0.6. After that solve, b placed at 1.4 and solved on its own
			// stays at 1.4, so the link no longer pulls it.
			b.CurrentPosition = new Vector3(1.7f, 0, 0);
			a.ResetLinks();
			a.SolveConstraints();
			b.CurrentPosition = new Vector3(1.4f, 0, 0);
			b.SolveConstraints();
			Near(1.4f, b.CurrentPosition.x);
		}

		[Fact]
		public void MarkerAnimatorMovesItsTransformAlongTheTrack() {
			App.Command("wait 1.2");
			var marked = Find("Marker/Marked");
			// After 1.2 s the marked child sits at local (1, 0, 0), turned 20 degrees and scaled
			// 1.2 in x.
			Assert.Equal(new Vector3(1, 0, 0), marked.localPosition);
			Near(20, marked.localEulerAngles.z);
			Near(1.2f, marked.localScale.x);
		}

		[Fact]
		public void AnimationSoundsPlayOnTheirFramesQuieterOffScreen() {
			// Step A has sounded by the time the scene starts, and Step B comes within the next
			// 0.8 s. By 0.3 s the near source plays at 0.75 volume and the far one at 0.25.
			Assert.Contains("sound: Step A", m_Lines);
			Assert.DoesNotContain("sound: Step B", m_Lines);
			App.Command("wait 0.3");
			Near(0.75f, Find("AudioNear").GetComponentInChildren<AudioSource>().volume);
			Near(0.25f, Find("AudioFar").GetComponentInChildren<AudioSource>().volume);
			App.Command("wait 0.5");
			Assert.Contains("sound: Step B", m_Lines);

			var far = Find("AudioFar");
			// Each pass waits 2.5 s, clears the log, moves the far animator to a fixed base x plus
			// the gap and replays it. A gap of 1 expects volume 0.375; a gap of 2.5 expects no
			// sound line at all.
			foreach (var (gap, volume) in new[] { (1f, 0.375f), (2.5f, 0f) }) {
				App.Command("wait 2.5");
				m_Lines.Clear();
				far.position = new Vector3(20 / 3f + 0.5f + gap, -1.5f, 0);
				far.GetComponent<MeshAnimator>().Play();
				if (volume == 0) Assert.Empty(m_Lines);
				else Near(volume, Find("AudioFar/AudioFar Clap").GetComponent<AudioSource>().volume);
			}
		}

		[Fact]
		public void ContinueButtonIsMadeFromThePrefabAndGoesWithTheContent() {
			// The start log places the button at (5.5, -4). A tap at (5.5, 4), away from it, ends
			// with the button destroyed, so Unity's bool test on it is false.
			Assert.Contains("continue button: Continue Button at (5.5, -4)", m_Lines);
			var button = Object.FindObjectOfType<ContinueButton>();
			Assert.Same(button, ContinueButton.Current);
			App.Command("tap 5.5 4");
			App.Command("wait 0.1");
			Assert.False(button);

			// After a reload, two taps 0.3 s apart on the button lead to DressMenu, and the button
			// object is still alive afterwards.
			App.Start("Components");
			button = ContinueButton.Current;
			App.Command("tap 5.5 -4");
			App.Command("wait 0.3");
			App.Command("tap 5.5 -4");
			App.Command("wait 2");
			Assert.Contains("scene: Components -> DressMenu", m_Lines);
			Assert.True(button);
		}

		[Fact]
		public void LocalizerShowsTheSystemLanguageElseUnknown() {
			// These states assume an English system language: Localized shows its English child,
			// and LocalizedFallback shows Unknown.
			Assert.True(Find("Localized/English").gameObject.activeSelf);
			Assert.False(Find("Localized/French").gameObject.activeSelf);
			Assert.False(Find("Localized/Unknown").gameObject.activeSelf);
			Assert.True(Find("LocalizedFallback/Unknown").gameObject.activeSelf);
			Assert.False(Find("LocalizedFallback/German").gameObject.activeSelf);
		}

		[Fact]
		public void ShakeSwaysTheBabyThenItSettles() {
			App.Command("wait 0.5");
			Vector3 head = Find("Head").position;
			// The shake pushes the head more than 0.1 to the right at once. 1.5 s later it is back
			// within 0.02 of where it was.
			App.Command("shake 1 0");
			Assert.True(Find("Head").position.x > head.x + 0.1f);
			App.Command("wait 1.5");
			Near(head.x, Find("Head").position.x, 0.02f);
		}

		[Fact]
		public void PathRunsFromStartToEndPointAndMeasuresItsLength() {
			Assert.Contains("path: length 2.789, point at 0.5 (5, -3.25)", m_Lines);
			var path = Find("Path").GetComponent<Path>();
			// PathPoint(0) and PathPoint(1) land exactly on the start and end points. With the
			// controls moved, the measured length must be 2 within 0.001.
			Assert.Equal((Vector2)path.StartPoint.position, path.PathPoint(0));
			Assert.Equal((Vector2)path.EndPoint.position, path.PathPoint(1));
			path.StartControl.localPosition = new Vector3(0.5f, 0, 0);
			path.EndControl.localPosition = new Vector3(1.5f, 0, 0);
			Near(2, path.PathLength(), 0.001f);
		}

		[Fact]
		public void RollingValueKeepsTheLastSizeValues() {
			Assert.Contains("rolling: size 3 after adding 1..5 keeps 3, 4, 5", m_Lines);
			// Even with a size of 0 the latest value is kept: after adding 1 and 2, Values holds
			// only 2. Clear empties it.
			var rolling = new RollingValue<int>(0);
			rolling.Add(1);
			rolling.Add(2);
			Assert.Equal(new[] { 2 }, rolling.Values);
			rolling.Clear();
			Assert.Empty(rolling.Values);
		}
	}
}
