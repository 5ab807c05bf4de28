/*
 * Builds the diaper scene in code from one DiaperSceneController root. It adds a camera, home
 * button, a sound controller with its named clips, a hidden stain, and the scaled puppet holder
 * with each baby's face behaviours and diaper overlay. It then adds the trash can, tissue box,
 * hugbot and a hidden dirty diaper. Most builders hand the controller to the component they
 * create. The tissue box also receives the trash can, and the tissue receives the stain, so those
 * must be built first.
 */
using UnityEngine;
using JaltaRen.BabyPuppet;
using JaltaRen.Diaper;
using SagoTouch;

namespace JaltaRen.Example {
	// The diaper scene: the baby (diaper on its hips, the stain beneath) in the
	// middle, the tissue box on the left, the trash can on the right, the hugbot waiting off screen.
	public static class DiaperScene {
		/// <summary>
		/// Clip names handed to Art.Sounds for the sound controller's audio set.
		/// </summary>
		static readonly string[] Sounds = { "Grab Tissue", "Trash Open", "Trash Close", "Hugbot", "Tissue Crumple", "Trash Drop Item", "Grab Dirty Diaper", "Wipe", "Sparkle", "Throw Away", "New Diaper" };

		public static void Build() {
			// The controller's own object is the scene root, so every other object built here
			// hangs beneath it.
			var controller = new GameObject("DiaperSceneController").AddComponent<DiaperSceneController>();
			Transform root = controller.transform;
			Art.Camera(root);
			Art.HomeButton(root, -5.8f, 4.2f);

			var sound = Art.Child(root, "DiaperSound").AddComponent<DiaperSoundController>();
			Art.Sounds(sound.transform, "AudioSet", Sounds, "Wipe");

			// The stain sits at y -2.25 and z 0.05. Its mesh lives on a separate child that starts
			// hidden, while the StainController object itself stays active.
			var stain = Art.Child(root, "Stain", 0, -2.25f, 0.05f).AddComponent<StainController>();
			stain.SceneController = controller;
			stain.Stain = Art.Child(stain.transform, "StainMesh").transform;
			Art.Quad(stain.Stain.gameObject, "Stain", 1, 0.6f);
			stain.Stain.gameObject.SetActive(false);

			// Scaled up so that the fill face's squash (0.65 units below the torso's end) stays
			// above the torso's base.
			var master = Art.Child(root, "PuppetMaster", 0, -3.3f).AddComponent<JaltaRen.Diaper.PuppetMaster>();
			master.transform.localScale = Vector3.one * 1.75f;
			// Babies are placed at (0, 0) inside the holder, so the holder's 1.75 scale and y -3.3
			// offset apply to them.
			foreach (GameObject baby in Rig.Babies(master.transform, 0, 0)) Baby(baby, controller);

			// The trash can is built before the tissue box because the box keeps a reference to
			// it. The stain, which the tissue needs, was made above for the same reason.
			Trashcan trashcan = Trashcan(root, controller, 4.2f, -2.2f);
			TissueBox(root, controller, trashcan, stain, -4.5f, -2.2f);
			Hugbot(root);
			DirtyDiaper(root, controller);
		}

		/// <summary>
		/// Registers one face behaviour per named event on the baby. Some calls pass a further
		/// number and some leave it out.
		/// </summary>
		static void Baby(GameObject baby, DiaperSceneController controller) {
			Rig.Face<DiaperFillFaceBehaviour>(baby, "OnDiaperFill", 2);
			Rig.Face<FollowFaceBehaviour>(baby, "OnPostDiaperFill");
			Rig.Face<AvoidFaceBehaviour>(baby, "OnDirtyDiaperRemove");
			Rig.Face<FollowFaceBehaviour>(baby, "OnDisposeDiaper", 1.5f);
			Rig.Face<FollowFaceBehaviour>(baby, "OnClean", 1.5f);
			Rig.Face<FollowFaceBehaviour>(baby, "OnNewDiaper", 1.5f);
			Rig.Face<FollowFaceBehaviour>(baby, "OnPoke", 1);
			Rig.Face<FollowFaceBehaviour>(baby, "OnGetTissue");
			Rig.Face<FollowFaceBehaviour>(baby, "Interested");

			// The overlay sits on the torso's base (the hips) and outranks the puppet's own touches.
			var overlay = Art.Child(baby.transform, "DiaperOverlay", 0, 0, -0.05f).AddComponent<DiaperOverlay>();
			// The overlay's body part is the first Torso found under the baby.
			overlay.BodyPart = baby.GetComponentInChildren<Torso>();
			overlay.SceneController = controller;
			// DiaperCenter and the Diaper art share the offset (0, 0.1). The stretch strip sits
			// higher, at y 0.32, and slightly in front, at z -0.01.
			overlay.DiaperCenter = Art.Child(overlay.transform, "DiaperCenter", 0, 0.1f).transform;
			var diaper = Art.Child(overlay.transform, "Diaper", 0, 0.1f);
			Art.Quad(diaper, "Diaper", 0.9f, 0.45f);
			overlay.DiaperAnimator = Art.Animator(diaper, "Diaper Fill", 12, 12, false, false);
			overlay.ParticleAnimator = Art.Animator(Art.Child(diaper.transform, "Stink"), "Stink Particles", 24, 24, false, false);
			var stretch = Art.Child(overlay.transform, "DiaperStretch", 0, 0.32f, -0.01f);
			Art.Quad(stretch, "DiaperStretch", 0.95f, 0.12f);
			overlay.DiaperStretchMesh = stretch.transform;
			overlay.gameObject.AddComponent<TouchArea>().Priority = 60;
		}

		static Trashcan Trashcan(Transform parent, DiaperSceneController controller, float x, float y) {
			var go = Art.Child(parent, "Trashcan", x, y);
			Art.Quad(go, "Trashcan", 1.2f, 1.4f);
			// The overlap box reaches above the rim, so a diaper let go just over the can drops in.
			var box = go.AddComponent<BoxCollider2D>();
			// With offset 0.4 and height 2.2, the box spans y -0.7 to 1.5 and x -0.7 to 0.7 around
			// the can's origin.
			box.offset = new Vector2(0, 0.4f);
			box.size = new Vector2(1.4f, 2.2f);
			go.AddComponent<TouchArea>();
			go.AddComponent<TouchAreaObserver>();
			var trashcan = go.AddComponent<Trashcan>();
			trashcan.SceneController = controller;
			// The lid's origin sits 0.65 right of centre, and its 1.3-wide mesh is shifted back by
			// 0.65. The mesh is therefore centred on the can while the Lid transform's origin lies
			// at the lid's right end, so rotating Lid swings it around that end.
			var lid = Art.Child(go.transform, "Lid", 0.65f, 0.7f, -0.02f);
			Art.Quad(Art.Child(lid.transform, "LidMesh", -0.65f, 0.05f), "TrashLid", 1.3f, 0.12f);
			trashcan.Lid = lid.transform;
			trashcan.LidHeight = Art.Child(go.transform, "LidHeight", 0, 0.75f).transform;
			trashcan.ThrowHeight = Art.Child(go.transform, "ThrowHeight", 0, 0.7f).transform;
			trashcan.TrashedPosition = Art.Child(go.transform, "TrashedPosition", 0, 0).transform;
			// The bounds at x -0.8 and 0.8 lie just outside the box's half width of 0.7.
			trashcan.LeftBound = Art.Child(go.transform, "LeftBound", -0.8f, 0).transform;
			trashcan.RightBound = Art.Child(go.transform, "RightBound", 0.8f, 0).transform;
			return trashcan;
		}

		/// <summary>
		/// The box art and its pull points sit under RotationParent, so turning that transform
		/// turns them together. The tissue template is a direct child of the box and stays out of
		/// that rotation.
		/// </summary>
		static void TissueBox(Transform parent, DiaperSceneController controller, Trashcan trashcan, StainController stain, float x, float y) {
			var go = Art.Child(parent, "TissueBox", x, y);
			go.AddComponent<TouchArea>();
			go.AddComponent<TouchAreaObserver>();
			var box = go.AddComponent<TissueBox>();
			box.SceneController = controller;
			box.Trashcan = trashcan;
			box.RotationParent = Art.Child(go.transform, "RotationParent").transform;
			Art.Quad(Art.Child(box.RotationParent, "Box"), "TissueBox", 1.2f, 0.8f);
			// PullBottom and PullTissue start at the same height, 0.4. PullTop is 0.3 above them
			// at 0.7, the same height the tissue template uses.
			box.PullBottom = Art.Child(box.RotationParent, "PullBottom", 0, 0.4f).transform;
			box.PullTissue = Art.Child(box.RotationParent, "PullTissue", 0, 0.4f, -0.01f).transform;
			Art.Quad(Art.Child(box.PullTissue, "PullTissueMesh", 0, 0.15f), "TissuePull", 0.4f, 0.3f);
			box.PullTop = Art.Child(box.RotationParent, "PullTop", 0, 0.7f).transform;

			// The pool's source: cloned 30 times by the box at Start, then hidden.
			var tissue = Art.Child(go.transform, "Tissue", 0, 0.7f, -2).AddComponent<Tissue>();
			Art.Quad(tissue.gameObject, "Tissue", 0.6f, 0.6f);
			tissue.TrashcanOverlap = Art.Child(tissue.transform, "TrashcanOverlap", 0, -0.25f).transform;
			tissue.StainController = stain;
		}

		static void Hugbot(Transform parent) {
			// The hugbot starts at x -8, the same spot as OutPoint.
			var go = Art.Child(parent, "Hugbot", -8, -1.8f, -1);
			Art.Quad(go, "Hugbot", 1.2f, 1.6f);
			var hugbot = go.AddComponent<HugbotController>();
			hugbot.CleanDiaper = Art.Child(go.transform, "CleanDiaper", 1, 0.1f, -0.01f);
			Art.Quad(hugbot.CleanDiaper, "CleanDiaper", 1.5f, 0.8f);
			hugbot.CleanDiaper.SetActive(false);
			// The in and out points are children of the scene root, not of the hugbot, so they
			// keep their places when the hugbot moves.
			hugbot.InPoint = Art.Child(parent, "HugbotIn", -2.2f, -1.8f, -1).transform;
			hugbot.OutPoint = Art.Child(parent, "HugbotOut", -8, -1.8f, -1).transform;
		}

		/// <summary>
		/// Builds the dirty diaper hidden and hands it to the controller through DirtyDiaperObject.
		/// It gets a regular and a masked material, and its renderer sits under MeshContainer.
		/// </summary>
		static void DirtyDiaper(Transform parent, DiaperSceneController controller) {
			var go = Art.Child(parent, "DirtyDiaper");
			var diaper = go.AddComponent<DirtyDiaper>();
			diaper.SceneController = controller;
			diaper.RegularMaterial = Art.Material("DirtyDiaper");
			diaper.MaskedMaterial = Art.Material("DirtyDiaperMasked");
			diaper.MeshContainer = Art.Child(go.transform, "MeshContainer").transform;
			diaper.DiaperRenderer = Art.Child(diaper.MeshContainer, "DiaperRenderer").transform;
			Art.Quad(diaper.DiaperRenderer.gameObject, "DirtyDiaper", 1.5f, 0.8f);
			// Its trash can overlap point is 0.4 below its origin, lower than the tissue's 0.25.
			diaper.TrashcanOverlap = Art.Child(go.transform, "TrashcanOverlap", 0, -0.4f).transform;
			controller.DirtyDiaperObject = go;
			go.SetActive(false);
		}
	}
}
