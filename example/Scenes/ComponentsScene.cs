/*
 * Builds a test scene holding one of each reusable component that no other scene places, and
 * registers the PointMass, Link and Continue Button assets. Build lays these out around the origin
 * under a size-5 camera. It prints some results at once: the continue button's position, a Path's
 * length and midpoint, and a RollingValue's contents. It also adds a Leave button that navigates
 * out of the content. DragReport prints each drag callback, so commands can check drags through
 * the printed output.
 */
using System.Globalization;
using UnityEngine;
using JaltaRen.Activity;
using JaltaRen.Audio;
using JaltaRen.BabyPuppet;
using JaltaRen.Utils;
using Planes.Localization;
using SagoApp;
using SagoApp.Project;
using SagoAudio;
using SagoLayout;
using SagoMesh;
using SagoTouch;

namespace JaltaRen.Example {
	// The reusable components that no scene places, one of each.
	public static class ComponentsScene {
		public static void RegisterAssets() {
			Host.RegisterAsset("PointMass", () => {
				var go = new GameObject("PointMass");
				Art.Quad(go, "PointMass", 0.2f, 0.2f);
				go.AddComponent<SagoPointMass>();
				return go;
			});
			Host.RegisterAsset("Link", () => {
				var go = new GameObject("Link");
				go.AddComponent<SagoLink>().EditorLineRenderer = go.AddComponent<LineRenderer>();
				return go;
			});
			Host.RegisterAsset("Activity/Continue Button", ContinueButtonPrefab);
		}

		// The shared two-tap button: Artboard with its camera, the two graphics under
		// the hit area, and the Tap sound.
		static GameObject ContinueButtonPrefab() {
			// The button root goes at (5.5, -4), in the lower right of the view.
			var root = Art.Child(null, "Continue Button", 5.5f, -4);
			var button = root.AddComponent<ContinueButton>();
			button.ArmedDuration = 1.75f;
			button.SpazzGuardDuration = 0.2f;
			root.AddComponent<SizeInPoints>();
			Art.Sounds(root.transform, "AudioSet", new[] { "Tap" });
			var artboard = Art.Child(root.transform, "Artboard").AddComponent<Artboard>();
			Art.Child(artboard.transform, "Camera", 0, 0, -10).AddComponent<Camera>().orthographic = true;
			var meshes = Art.Child(artboard.transform, "Meshes");
			meshes.AddComponent<TouchArea>();
			meshes.AddComponent<TouchAreaObserver>();
			foreach (string name in new[] { "Continue", "Confirm" }) {
				var graphic = Art.Child(meshes.transform, name);
				Art.Quad(graphic, name, 1.5f, 1);
				graphic.AddComponent<BounceScaleBehaviour>();
				// Both graphics are built, but only Continue starts active.
				graphic.SetActive(name == "Continue");
			}
			return root;
		}

		public static void Build() {
			var root = new GameObject("Components").transform;
			Art.Camera(root);
			Drag(root);
			Rope(root);
			Marker(root);
			Sounds(root);
			Localized(root, "Localized", 3, SystemLanguage.English, SystemLanguage.French, SystemLanguage.Unknown);
			Localized(root, "LocalizedFallback", 2, SystemLanguage.German, SystemLanguage.Unknown);
			// The baby is built under a BabyShaker object at the origin, with its feet at (-4,
			// -4.5).
			Rig.Baby(Art.Child(root, "Shaker").AddComponent<BabyShaker>().transform, BabyName.Jinja, -4, -4.5f);
			Helpers(root);
			Host.Print("continue button: " + ContinueButton.Current.name + " at " + F(ContinueButton.Current.transform.position));
			// Leaves the content, as DressMenu's GoToTitle would: the ProjectNavigator deactivates ContentInfo.
			var leave = Art.Child(root, "Leave", 5.5f, 4);
			Art.Quad(leave, "Leave", 1, 1);
			leave.AddComponent<TouchArea>();
			// HomeButton's Action is replaced, so tapping Leave calls NavigateToProject.
			leave.AddComponent<HomeButton>().Action = () => ProjectNavigator.Instance.NavigateToProject();
		}

		// A box on the Default layer, dragged at its grab point; DragReport prints its speed when let go.
		static void Drag(Transform root) {
			var box = Art.Child(root, "Box", -4, 2);
			Art.Quad(box, "Box", 1, 1);
			// New objects start on the Default layer, which is the only layer the drag mask below
			// accepts.
			box.AddComponent<BoxCollider2D>();
			var body = box.AddComponent<Rigidbody2D>();
			// With no gravity and a drag of 3, the box coasts to a stop after release.
			body.gravityScale = 0;
			body.drag = 3;
			var drag = box.AddComponent<RigidbodyDrag2D>();
			drag.LayerMask = UnityEngine.LayerMask.GetMask("Default");
			drag.OffsetMode = RigidbodyDragOffsetMode2D.Touch;
			drag.Response = 0.5f;
			box.AddComponent<DragReport>();
		}

		public class DragReport : MonoBehaviour, IRigidbodyDragObserver2D {
			public void OnDragBegan2D(RigidbodyDrag2D drag) { Host.Print("drag: began " + name); }
			public void OnDragMoved2D(RigidbodyDrag2D drag) { }
			/// <summary>
			/// On release, this prints the position and the rigidbody's speed to three decimals.
			/// </summary>
			public void OnDragEnded2D(RigidbodyDrag2D drag) { Host.Print("drag: let go " + name + " at " + F(transform.position) + " speed " + F(drag.Rigidbody.velocity.magnitude)); }
			public void OnDragCancelled2D(RigidbodyDrag2D drag) { Host.Print("drag: cancelled " + name); }
		}

		// A rope of 6 masses built taut from RopeStart to RopeEnd; RopeEnd then moves in, so it sags and swings.
		static void Rope(Transform root) {
			var physics = Art.Child(root, "Physics").AddComponent<SagoPhysics>();
			physics.SelfControlled = true;
			var end = Art.Child(root, "RopeEnd", 3, 4).transform;
			var creator = Art.Child(root, "Rope").AddComponent<RopeCreator>();
			creator.PhysicsController = physics;
			creator.StartTransform = Art.Child(root, "RopeStart", -1, 4).transform;
			creator.TargetTransform = end;
			creator.AttachEndpoint = true;
			creator.RopeSegments = 6;
			// The rope is created while the endpoints are 4 units apart, from (-1, 4) to (3, 4).
			// Moving RopeEnd to x 2 afterwards cuts the span to 3.
			creator.CreateAnchoredRope();
			end.position = new Vector3(2, 4, 0);
		}

		// A 5-frame mesh animation at 2 fps; its marker track moves, turns and grows the child Marked.
		static void Marker(Transform root) {
			// The Marker animation sits at (4, 1) with 5 frames at 2 fps and loops.
			var animator = Animator(root, "Marker", 4, 1, 5, 2, true);
			var marker = ScriptableObject.CreateInstance<MarkerAnimation>();
			marker.name = "Marker Track";
			marker.Frames = new MarkerAnimationFrame[5];
			// Frame i moves 0.5 × i along x, turns 10 × i degrees and scales to 1 + 0.1 × i, so
			// the last frame is x 2, 40° and scale 1.4.
			for (int i = 0; i < 5; i++) marker.Frames[i] = new MarkerAnimationFrame { Position = new Vector3(0.5f * i, 0, 0), Rotation = 10 * i, Scale = Vector2.one * (1 + 0.1f * i) };
			var markerAnimator = animator.gameObject.AddComponent<MarkerAnimator>();
			markerAnimator.MarkerAnimation = marker;
			markerAnimator.AnimatedTransform = Art.Child(animator.transform, "Marked").transform;
		}

		// Played once at start: the slaved audio at frames 0 and 2, and one clip on screen and one 1.33 beyond the right edge.
		static void Sounds(Transform root) {
			var slaved = Animator(root, "SlavedAudio", 0, -1.5f, 4, 4, false);
			var audio = ScriptableObject.CreateInstance<AudioAnimation>();
			audio.name = "Steps";
			// Step A plays at frame 0, and Step B plays at frame 2 at half volume.
			audio.Elements = new[] { new AudioAnimationElement { FrameIndex = 0, AudioClip = Art.Clip("Step A") }, new AudioAnimationElement { FrameIndex = 2, AudioClip = Art.Clip("Step B"), Volume = 0.5f } };
			slaved.gameObject.AddComponent<MeshSlavedAudioAnimator>().CurrentAudio = audio;
			foreach (var (name, x) in new[] { ("AudioNear", 2f), ("AudioFar", 8.5f) }) {
				var animator = Animator(root, name, x, -1.5f, 4, 4, false);
				// AudioNear (x 2) and AudioFar (x 8.5) each get a 2 s clap clip on frame 0, played
				// by MeshAnimatorAudioPlayer.
				animator.Animation.Frames[0].AudioClips = new[] { Art.Clip(name + " Clap", 2) };
				animator.gameObject.AddComponent<MeshAnimatorAudioPlayer>();
			}
		}

		static MeshAnimator Animator(Transform root, string name, float x, float y, int frames, float fps, bool loop) {
			var go = Art.Child(root, name, x, y);
			Art.Quad(go, name, 1, 1);
			// Each animator gets a 1 x 1 quad and an animation that plays automatically.
			return Art.Animator(go, name, frames, fps, true, loop);
		}

		static void Localized(Transform root, string name, float y, params SystemLanguage[] languages) {
			var localizer = Art.Child(root, name, 5, y).AddComponent<GameObjectLocalizer>();
			// One child per language, named after it: English, French and Unknown for Localized,
			// German and Unknown for the fallback case.
			foreach (var language in languages) Art.Child(localizer.transform, language.ToString()).AddComponent<SerializedSystemLanguage>().Language = language;
		}

		// The two helpers that nothing calls, one printed line each.
		static void Helpers(Transform root) {
			var path = Art.Child(root, "Path", 4, -4).AddComponent<Path>();
			// The four points are start (0, 0), controls (0, 1) and (2, 1), and end (2, 0), all
			// local to the Path at (4, -4).
			path.StartPoint = Art.Child(path.transform, "StartPoint", 0, 0).transform;
			path.StartControl = Art.Child(path.transform, "StartControl", 0, 1).transform;
			path.EndControl = Art.Child(path.transform, "EndControl", 2, 1).transform;
			path.EndPoint = Art.Child(path.transform, "EndPoint", 2, 0).transform;
			Host.Print("path: length " + F(path.PathLength()) + ", point at 0.5 " + F(path.PathPoint(0.5f)));
			var rolling = new RollingValue<int>(3);
			// A capacity of 3 with values 1 through 5 added; the printed line shows which values
			// the RollingValue kept.
			for (int i = 1; i <= 5; i++) rolling.Add(i);
			Host.Print("rolling: size 3 after adding 1..5 keeps " + string.Join(", ", rolling.Values));
		}

		/// <summary>
		/// Three decimals with the invariant culture, the same format App.Value uses for floats.
		/// </summary>
		static string F(float v) { return v.ToString("0.###", CultureInfo.InvariantCulture); }
		static string F(Vector2 v) { return "(" + F(v.x) + ", " + F(v.y) + ")"; }
	}
}
