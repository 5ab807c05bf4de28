/*
 * Builds the dance scene's object tree in code. Build makes a root holding DanceSceneController,
 * adds a camera and home button, and gives each rigged baby a PoseAdapter. It then adds a
 * DanceMoveController whose child DanceMove objects carry poses from Pose, three hidden instrument
 * stashes from Stash, and a bubble pool holding one configured DanceBubble. Move and Pose only
 * create objects and copy values into them.
 */
using UnityEngine;
using JaltaRen.BabyPuppet;
using JaltaRen.Dance;
using JaltaRen.Utils;
using SagoTouch;

namespace JaltaRen.Example {
	// The dance: the baby in the middle (feet at y -3.5), three stashes of
	// instruments (left, right, top right), shown by the intro; note bubbles rise from them.
	public static class DanceScene {
		public static void Build() {
			var scene = new GameObject("DanceScene");
			scene.AddComponent<DanceSceneController>();
			Transform root = scene.transform;
			Art.Camera(root);
			Art.HomeButton(root, -5.8f, 4.2f);

			// Every baby Rig returns gets the same adapter settings: intensity 0.5 and a look
			// clamp of 0.5.
			foreach (GameObject baby in Rig.Babies(root, 0, -3.5f)) {
				var adapter = baby.AddComponent<PoseAdapter>();
				adapter.Intensity = 0.5f;
				adapter.ClampLook = 0.5f;
			}
			var moves = Art.Child(root, "DanceMoveController").AddComponent<DanceMoveController>();
			moves.RestDelay = 3;
			// Each tuple names the body part, the motion and its amount. The two Sway poses mirror
			// each other: look angles are -0.25 and 0.25, and the torso and head swivels flip
			// sign.
			Move(moves.transform, "Sway",
				Pose("LeanLeft", -0.25f, 0.5f, (BodyPartKey.Torso, BodyPartMotionKey.Swivel, 0.4f), (BodyPartKey.Head, BodyPartMotionKey.Swivel, 0.5f), (BodyPartKey.ArmLeft, BodyPartMotionKey.Swivel, -0.6f)),
				Pose("LeanRight", 0.25f, 0.5f, (BodyPartKey.Torso, BodyPartMotionKey.Swivel, -0.4f), (BodyPartKey.Head, BodyPartMotionKey.Swivel, -0.5f), (BodyPartKey.ArmRight, BodyPartMotionKey.Swivel, 0.6f)));
			Move(moves.transform, "Cheer",
				Pose("ArmsUp", 0, 0.6f, (BodyPartKey.ArmLeft, BodyPartMotionKey.Swivel, -0.9f), (BodyPartKey.ArmRight, BodyPartMotionKey.Swivel, 0.9f), (BodyPartKey.Torso, BodyPartMotionKey.Stretch, 0.5f)),
				Pose("Squat", 0.5f, 0.3f, (BodyPartKey.LegLeft, BodyPartMotionKey.Stretch, -0.6f), (BodyPartKey.LegRight, BodyPartMotionKey.Stretch, -0.6f), (BodyPartKey.Head, BodyPartMotionKey.Swivel, 0.3f)),
				Pose("Kick", -0.5f, 0.3f, (BodyPartKey.LegLeft, BodyPartMotionKey.Swivel, -0.7f), (BodyPartKey.ArmRight, BodyPartMotionKey.Swivel, 0.5f)));

			var stashes = Art.Child(root, "Stashes");
			// The notes array pairs with items by index, so Drum gets 2 clips, Tambourine 2 and
			// Maracas 1. Every count must stay at most 3, because Stash reads one note letter per
			// clip.
			Stash(stashes.transform, "Stash_Drums", -4.5f, -2, new[] { "Drum", "Tambourine", "Maracas" }, new[] { 2, 2, 1 });
			Stash(stashes.transform, "Stash_Bells", 4.5f, -2, new[] { "Xylophone", "Triangle", "Bell" }, new[] { 3, 1, 2 });
			Stash(stashes.transform, "Stash_Horns", 4.5f, 2, new[] { "Trumpet", "Horn", "Whistle" }, new[] { 2, 2, 1 });

			var bubbles = Art.Child(root, "Bubbles", 0, 0, -2);
			bubbles.AddComponent<DepthGroup>();
			var controller = Art.Child(bubbles.transform, "BubbleController").AddComponent<DanceBubbleController>();
			var pool = Art.Child(controller.transform, "Pool").AddComponent<DanceBubblePool>();
			var go = Art.Child(pool.transform, "Bubble");
			Art.Quad(go, "Bubble", 0.3f, 0.3f);
			Art.Animator(go, "Bubble", 4, 8, true, true);
			var bubble = go.AddComponent<DanceBubble>();
			bubble.Scale = 1;
			bubble.ScaleDeviation = 0.3f;
			bubble.SquishAmount = 0.2f;
			bubble.SquishPeriod = 0.5f;
			bubble.SquishPeriodDeviation = 0.3f;
			bubble.Lift = 0.0005f;
			bubble.LiftDeviation = 0.5f;
			bubble.Resistance = 0.05f;
			bubble.Duration = 2;
			bubble.DurationDeviation = 0.3f;
		}

		/// <summary>
		/// Adds a DanceMove child named after the move and appends the poses in argument order.
		/// </summary>
		static void Move(Transform parent, string name, params Pose[] poses) {
			Art.Child(parent, name).AddComponent<DanceMove>().Poses.AddRange(poses);
		}

		/// <summary>
		/// Creates the pose as a runtime ScriptableObject instance, not a saved asset. Each tuple
		/// becomes one PoseBodyParameter in argument order, and the look offset takes the angle and
		/// distance as given.
		/// </summary>
		static Pose Pose(string name, float lookAngle, float lookDistance, params (BodyPartKey key, BodyPartMotionKey motion, float amount)[] parts) {
			var pose = ScriptableObject.CreateInstance<Pose>();
			pose.name = name;
			foreach (var p in parts) pose.BodyParameters.Add(new PoseBodyParameter { PartKey = p.key, MotionKey = p.motion, Amount = p.amount });
			pose.LookOffset = new PoseLookOffset { Angle = lookAngle, Distance = lookDistance };
			return pose;
		}

		// An inactive stash of items, each with n notes and two bubble emitters tilted apart.
		static void Stash(Transform parent, string name, float x, float y, string[] items, int[] notes) {
			var stash = Art.Child(parent, name, x, y, -1);
			stash.AddComponent<DanceItemStash>();
			for (int i = 0; i < items.Length; i++) {
				var go = Art.Child(stash.transform, items[i]);
				Art.Quad(go, items[i], 1, 1);
				go.AddComponent<TouchArea>().Priority = 100;
				var item = go.AddComponent<DanceItem>();
				item.Notes = new AudioClip[notes[i]];
				// Loads one clip per note. For Drum with 2 notes the loop loads "Drum C" and "Drum
				// E". A count above 3 would index past the three-letter string and throw.
				for (int n = 0; n < notes[i]; n++) item.Notes[n] = Art.Clip(items[i] + " " + "CEG"[n]);
				item.DragResponse = 0.5f;
				item.Resistance = 0.05f;
				item.BubbleSpeed = 0.03f;
				// The emitters sit 0.3 to either side and 0.5 up. They are turned +20 and -20
				// degrees about z, so the two point away from each other.
				Art.Child(go.transform, "EmitterLeft", -0.3f, 0.5f).transform.localRotation = Quaternion.Euler(0, 0, 20);
				Art.Child(go.transform, "EmitterRight", 0.3f, 0.5f).transform.localRotation = Quaternion.Euler(0, 0, -20);
				// Walks every direct child of the item, which includes the two emitters just made,
				// and gives each one a DanceBubbleEmitter.
				foreach (Transform emitter in go.transform) emitter.gameObject.AddComponent<DanceBubbleEmitter>();
				go.SetActive(false);
			}
			stash.SetActive(false);
		}
	}
}
