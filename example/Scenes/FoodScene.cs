/*
 * Builds the food scene in code: camera and home button, a sound controller with three named
 * clips, the puppet under a holder with its sparkle, a face overlay holding a 3x3 grid of sockets,
 * a splat controller, three bowls and the towel dispenser. The splat controller is handed the
 * scene controller, overlay and holder built before it, and the towel later receives that splat
 * controller. Bowl blob templates and the towel are fully set up and then left inactive.
 */
using UnityEngine;
using JaltaRen.BabyPuppet;
using JaltaRen.Food;
using SagoTouch;

namespace JaltaRen.Example {
	// The food scene: the baby in the middle (face at 0 0.05, mouth at 0 -0.15),
	// three bowls on the table (peas -3.4, porridge -2, banana 2; y -2.6), the towel dispenser
	// pinned to the right edge (strip at x 4.07, pull from y 2.3 below 0.9). Camera 3.5 high.
	public static class FoodScene {
		static readonly string[] Sounds = { "Wipe Splat", "Sparkle", "Towel Crumple" };

		public static void Build() {
			var controller = new GameObject("FoodSceneController").AddComponent<FoodSceneController>();
			Transform root = controller.transform;
			Art.Camera(root, 3.5f);
			Art.HomeButton(root, -4.2f, 3, 0.7f);

			var sound = Art.Child(root, "FoodSound").AddComponent<FoodSoundController>();
			Art.Sounds(sound.transform, "AudioSet", Sounds);

			// Behind the splats' fixed depth (0.113), so they show on the face.
			var holder = Art.Child(root, "PuppetHolder", 0, 0, 0.2f);
			Art.Child(holder.transform, "Sparkle", 0, 0.05f).AddComponent<ParticleSystem>();
			var master = Art.Child(holder.transform, "PuppetMaster").AddComponent<JaltaRen.Food.PuppetMaster>();
			// Each baby receives the same eleven face behaviours from Baby.
			foreach (GameObject baby in Rig.Babies(master.transform, 0, -1.6f)) Baby(baby);

			var overlay = Art.Child(root, "FaceFoodOverlay", 0, 0.05f, 0.1f).AddComponent<FaceFoodOverlay>();
			overlay.Sockets = Art.Child(overlay.transform, "Sockets").transform;
			// The sockets sit on a sphere of radius 0.4 (0.16 is 0.4 squared), with i % 3 picking
			// the column and i / 3 the row. The centre, i 4 at (0, 0), gets z -0.4, and a corner
			// such as i 0 at (-0.2, -0.2) gets -sqrt(0.08), about -0.28.
			for (int i = 0; i < 9; i++) {
				float x = -0.2f + 0.2f * (i % 3), y = -0.2f + 0.2f * (i / 3);
				Art.Child(overlay.Sockets, "Socket", x, y, -Mathf.Sqrt(0.16f - x * x - y * y)).AddComponent<FacePartSocket>();
			}

			var splats = Art.Child(root, "FoodSplats").AddComponent<FoodSplatsController>();
			splats.SceneController = controller;
			splats.FaceFoodOverlay = overlay;
			splats.PuppetHolder = holder;
			splats.MainSplatMeshes = new System.Collections.Generic.List<Mesh> { Art.Mesh("SplatA", 0.3f, 0.3f), Art.Mesh("SplatB", 0.35f, 0.25f) };
			splats.SecondarySplatMeshes = new System.Collections.Generic.List<Mesh> { Art.Mesh("SplatSmall", 0.15f, 0.15f) };

			Bowl(controller, "Peas", MoodKey.VeryLow, new Color(0.4f, 0.7f, 0.2f), -3.4f);
			Bowl(controller, "Porridge", MoodKey.Neutral, new Color(0.9f, 0.85f, 0.7f), -2);
			Bowl(controller, "Banana", MoodKey.VeryHigh, new Color(1, 0.9f, 0.3f), 2);
			TowelDispenser(controller, splats);
		}

		/// <summary>
		/// Chew, OnFinishedFood and OnBlobDiscard pass 1.5 as a third argument, OnPoke passes 1 and
		/// OnNeglect passes 2; the other six leave it out.
		/// </summary>
		static void Baby(GameObject baby) {
			Rig.Face<FollowFaceBehaviour>(baby, "Interested");
			Rig.Face<FollowFaceBehaviour>(baby, "WantFood");
			Rig.Face<AvoidFaceBehaviour>(baby, "AvoidFood");
			Rig.Face<FaceBehaviour>(baby, "Chew", 1.5f);
			Rig.Face<FaceBehaviour>(baby, "FedReaction");
			Rig.Face<FaceBehaviour>(baby, "OnFinishedFood", 1.5f);
			Rig.Face<FaceBehaviour>(baby, "OnFaceSplat");
			Rig.Face<FaceBehaviour>(baby, "OnBlobDiscard", 1.5f);
			Rig.Face<FollowFaceBehaviour>(baby, "OnClean");
			Rig.Face<FaceBehaviour>(baby, "OnPoke", 1);
			Rig.Face<FollowFaceBehaviour>(baby, "OnNeglect", 2);
		}

		/// <summary>
		/// Each bowl gets its own splat and blob materials, both tinted the bowl's colour. It also
		/// gets a blob template child 0.2 above the bowl at z -1, which is given a FoodBlob and
		/// then deactivated.
		/// </summary>
		static void Bowl(FoodSceneController controller, string food, MoodKey mood, Color color, float x) {
			var go = Art.Child(controller.transform, "Bowl_" + food, x, -2.6f);
			Art.Quad(go, "Bowl", 0.9f, 0.4f);
			go.AddComponent<TouchArea>();
			var bowl = go.AddComponent<BowlController>();
			bowl.SceneController = controller;
			bowl.FoodMood = mood;
			bowl.FaceSplatMaterial = Art.Material(food + "Splat");
			bowl.FaceSplatMaterial.color = color;
			bowl.BlobMaterial = Art.Material(food);
			bowl.BlobMaterial.color = color;
			bowl.BlobTemplate = Art.Child(go.transform, "FoodBlob", 0, 0.2f, -1);
			Art.Quad(bowl.BlobTemplate, "FoodBlob", 0.3f, 0.25f);
			bowl.BlobTemplate.AddComponent<FoodBlob>();
			bowl.BlobTemplate.SetActive(false);
		}

		/// <summary>
		/// The positions here are local to the dispenser: the strip's stretcher and Top both sit at
		/// local (-0.6, -0.3), and Bottom is 1.4 lower at -1.7. The towel gets the splat controller
		/// and the same damping and strength as the dispenser, then is stored as the dispenser's
		/// prefab and deactivated.
		/// </summary>
		static void TowelDispenser(FoodSceneController controller, FoodSplatsController splats) {
			var go = Art.Child(controller.transform, "TowelDispenser", 4, 2.6f);
			Art.Quad(Art.Child(go.transform, "Box", -0.6f, 0), "TowelDispenser", 1, 0.6f);
			go.AddComponent<TouchArea>();
			go.AddComponent<TouchAreaObserver>();
			var dispenser = go.AddComponent<TowelDispenser>();
			dispenser.SceneController = controller;
			dispenser.StretchDamping = 0.8f;
			dispenser.Strength = 0.2f;
			dispenser.TowelStretcher = Art.Child(go.transform, "TowelStretcher", -0.6f, -0.3f, -0.01f).transform;
			Art.Quad(Art.Child(dispenser.TowelStretcher, "TowelStrip", 0, -0.2f), "TowelStrip", 0.6f, 0.4f);
			dispenser.TopTransform = Art.Child(go.transform, "Top", -0.6f, -0.3f).transform;
			dispenser.BottomTransform = Art.Child(go.transform, "Bottom", -0.6f, -1.7f).transform;

			var towel = Art.Child(go.transform, "Towel").AddComponent<Towel>();
			towel.FoodSplatsController = splats;
			towel.StretchDamping = 0.8f;
			towel.Strength = 0.2f;
			towel.TowelMesh = Art.Child(towel.transform, "TowelMesh").transform;
			Art.Quad(towel.TowelMesh.gameObject, "Towel", 0.7f, 0.8f);
			towel.TowelStain = Art.Quad(Art.Child(towel.TowelMesh, "TowelStain", 0, 0, -0.01f), "TowelStain", 0.5f, 0.5f);
			towel.CrumpleMesh = Art.Child(towel.transform, "CrumpleMesh").transform;
			Art.Quad(towel.CrumpleMesh.gameObject, "TowelCrumple", 0.4f, 0.4f);
			// Zero scale keeps the crumpled towel art invisible until something scales it up.
			towel.CrumpleMesh.localScale = Vector3.zero;
			towel.CrumpleStain = Art.Quad(Art.Child(towel.CrumpleMesh, "CrumpleStain", 0, 0, -0.01f), "CrumpleStain", 0.3f, 0.3f);
			dispenser.TowelPrefab = towel.gameObject;
			towel.gameObject.SetActive(false);
		}
	}
}
