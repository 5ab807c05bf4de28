/*
 * Builds the baby-picking menu in code. One root holds the menu controller, sound controller and
 * theme reset. Then come a SelectionAnimator with a two-pose cheer, one baby per BabyName value,
 * the photo setup and the seasonal background. Each menu baby reuses DressScene.Sockets so outfits
 * attach as in the dress scene, but with outfit touch turned off. The photo builder links a
 * controller to two cameras, a button, a preview and a flash. The background builder pairs seasons
 * with the objects and house meshes to show.
 */
using System.Collections.Generic;
using UnityEngine;
using JaltaRen.BabyPuppet;
using JaltaRen.Dance;
using JaltaRen.Dress;

namespace JaltaRen.Example {
	// The home scene: four babies to pick, the photo corner and the porch
	// background with its seasonal objects.
	public static class DressMenuScene {
		static readonly string[] Sounds = { "Take Photo", "Photo Out", "Item Reveal", "Grab Item", "Apply Item", "Discard Item" };

		public static void Build() {
			// The camera gets no parent here, unlike the other scenes, which pass their root.
			Art.Camera(null);
			var scene = new GameObject("DressMenuScene");
			Art.Sounds(scene.transform, "AudioSet", Sounds);
			scene.AddComponent<DressMenuSceneController>();
			scene.AddComponent<DressSoundController>();
			scene.AddComponent<ResetAppThemeOnApplicationPause>();

			SelectionAnimator(scene.transform);
			// Babies are laid out in enum order with x = -4.5 + 3 * i, so four names land at -4.5,
			// -1.5, 1.5 and 4.5, all at y -4. More enum values would run further right.
			var names = (BabyName[])System.Enum.GetValues(typeof(BabyName));
			for (int i = 0; i < names.Length; i++) Baby(scene.transform, names[i], i, -4.5f + 3 * i, -4);
			Photo(scene.transform);
			Background(scene.transform);
		}

		static void SelectionAnimator(Transform parent) {
			var animator = Art.Child(parent, "SelectionAnimator").AddComponent<SelectionAnimator>();
			var move = Art.Child(animator.transform, "Cheer").AddComponent<DanceMove>();
			move.Poses.Add(Pose("ArmsUp", 0.1f, 0.5f, (BodyPartKey.ArmLeft, -0.8f), (BodyPartKey.ArmRight, 0.8f)));
			move.Poses.Add(Pose("Lean", 0.5f, 0.4f, (BodyPartKey.Head, 0.4f), (BodyPartKey.Torso, 0.2f)));
		}

		/// <summary>
		/// Works like the dance scene's helper, but every part uses the Swivel motion, so the
		/// tuples carry only the part and its amount.
		/// </summary>
		static Pose Pose(string name, float lookAngle, float lookDistance, params (BodyPartKey key, float amount)[] swivels) {
			var pose = ScriptableObject.CreateInstance<Pose>();
			pose.name = name;
			foreach (var s in swivels) pose.BodyParameters.Add(new PoseBodyParameter { PartKey = s.key, MotionKey = BodyPartMotionKey.Swivel, Amount = s.amount });
			pose.LookOffset = new PoseLookOffset { Angle = lookAngle, Distance = lookDistance };
			return pose;
		}

		static void Baby(Transform parent, BabyName name, int index, float x, float y) {
			var baby = Rig.Baby(parent, name, x, y);
			Rig.Face<FollowFaceBehaviour>(baby, "NoticeTouch", 1f);
			Rig.Face<FaceBehaviour>(baby, "Selected", 1.5f);
			Rig.Face<FaceBehaviour>(baby, "ExtremeReaction", 1f);
			// The menu components go on the child found by the name BabyRoot. If the rig has no
			// such direct child, Find returns null and this line throws.
			var root = baby.transform.Find("BabyRoot").gameObject;
			var menuBaby = root.AddComponent<DressMenuBaby>();
			menuBaby.BabyName = name;
			menuBaby.VoiceOver = Art.Clip("Voice Over " + name, 1f);
			// The enum index doubles as the baby's stencil bit index, giving each baby its own
			// value, 0 to 3 for four names.
			menuBaby.StencilRefBit = index;
			// The look target is a sibling of the baby under the scene root, two units above it,
			// so it does not move with the baby.
			menuBaby.LookTarget = Art.Child(parent, "LookTarget_" + name, x, y + 2).transform;
			var timer = root.AddComponent<DressMenuBabyTimer>();
			timer.Interval = 4;
			timer.Variation = 0.5f;
			var pose = root.AddComponent<PoseAdapter>();
			pose.Intensity = 0.5f;
			pose.ClampLook = 0.5f;
			var outfit = root.AddComponent<DressOutfitApplier>();
			outfit.BabyName = name;
			outfit.IsTouchEnabled = false;
			// Shared with the dress scene. BabyRoot must hold a Torso and a Face somewhere beneath
			// it for the overlays to find.
			DressScene.Sockets(root.transform);
		}

		static void Photo(Transform parent) {
			var controller = Art.Child(parent, "PhotoController").AddComponent<PhotoController>();
			// 1024 by 768 is a 4:3 frame, the same ratio as the 6 by 4.5 image quad inside the
			// preview.
			controller.PhotoWidth = 1024;
			controller.PhotoHeight = 768;
			// Both photo cameras sit at z -10 under the scene root rather than under the
			// controller.
			controller.PreviewPhotoCamera = Art.Child(parent, "PreviewPhotoCam", 0, 0, -10).AddComponent<SagoPhoto.PhotoCamera>();
			controller.RollPhotoCamera = Art.Child(parent, "RollPhotoCam", 0, 0, -10).AddComponent<SagoPhoto.PhotoCamera>();

			var button = Art.Child(controller.transform, "PhotoButton", 5.8f, 4.2f, -2);
			Art.Quad(button, "PhotoButton", 0.8f, 0.8f);
			button.AddComponent<SagoTouch.TouchArea>().Priority = 100;
			button.AddComponent<PhotoButton>();

			// The preview starts at y 10 and z -3. Its touch area has priority 100, the same as
			// the photo button's.
			var preview = Art.Child(controller.transform, "PhotoPreview", 0, 10, -3);
			Art.Quad(preview, "PhotoFrame", 6.4f, 4.9f);
			preview.AddComponent<SagoTouch.TouchArea>().Priority = 100;
			preview.AddComponent<PhotoPreview>().WipeDuration = 0.5f;
			var image = Art.Child(preview.transform, "Image", 0, 0, -0.01f);
			Art.Quad(image, "PhotoImage", 6, 4.5f);
			image.AddComponent<PhotoPreviewImage>();

			var flash = Art.Child(controller.transform, "PhotoFlash", 0, 0, -4);
			// The 14 by 10 flash quad has its shared material set to white, and PhotoFlash fades
			// it over 0.5.
			Art.Quad(flash, "PhotoFlash", 14, 10).sharedMaterial.color = Color.white;
			flash.AddComponent<PhotoFlash>().FadeDuration = 0.5f;
		}

		static void Background(Transform parent) {
			var background = Art.Child(parent, "Background", 0, 0, 5);
			var seasons = background.AddComponent<ChooseSeasonalBackground>();
			// Each season gets exactly one object from Season: Normal shows Flowers, and the
			// others show Bats, Eggs and Lights.
			seasons.SeasonObjectPairs = new List<SeasonObjectPair> {
				Season(background, Seasons.Normal, "Flowers", -6, -1),
				Season(background, Seasons.Halloween, "Bats", 0, 3),
				Season(background, Seasons.Easter, "Eggs", 6, -1),
				Season(background, Seasons.Holiday, "Lights", -4, 2.6f),
			};

			var house = Art.Child(background.transform, "House", -4, 1);
			Art.Quad(house, "House", 4, 3.5f);
			var swapper = house.AddComponent<MeshSwapperRelativeToAppTheme>();
			Art.Set(swapper, "MeshFilter", house.GetComponent<MeshFilter>());
			// Only Halloween, Easter and Holiday get a replacement house mesh, each the same 4 by
			// 3.5 size as the quad drawn above.
			Art.Set(swapper, "Meshes", new[] {
				new MeshTheme { Season = Seasons.Halloween, Mesh = Art.Mesh("HouseHalloween", 4, 3.5f) },
				new MeshTheme { Season = Seasons.Easter, Mesh = Art.Mesh("HouseEaster", 4, 3.5f) },
				new MeshTheme { Season = Seasons.Holiday, Mesh = Art.Mesh("HouseHoliday", 4, 3.5f) },
			});

			var clouds = Art.Child(background.transform, "Clouds").AddComponent<CloudController>();
			clouds.LeftBound = Art.Child(clouds.transform, "LeftBound", -8, 3.5f).transform;
			clouds.RightBound = Art.Child(clouds.transform, "RightBound", 8, 3.5f).transform;
			// Clouds start at x -7.9, -1 and 4, each 0.4 higher than the last: 3.5, 3.9 and 4.3.
			// The first starts just inside the left bound at -8.
			float[] cloudX = { -7.9f, -1, 4 };
			for (int i = 0; i < cloudX.Length; i++) {
				var cloud = Art.Child(clouds.transform, "Cloud" + i, cloudX[i], 3.5f + 0.4f * i);
				Art.Quad(cloud, "Cloud", 2, 0.8f);
				cloud.AddComponent<Cloud>();
			}

			// The porch sits at (-4, 0.3), near the house at (-4, 1), and 0.1 in front of it.
			var porch = Art.Child(background.transform, "Porch", -4, 0.3f, -0.1f).AddComponent<BackgroundController>();
			var eyes = Art.Child(porch.transform, "PorchEyes").AddComponent<PorchEyes>();
			eyes.EyeCenter = Art.Child(eyes.transform, "EyeCenter").transform;
			// The pupil and lids sit in front of the eye centre, at z -0.01 and -0.02. The lids
			// are 0.05 above and below it.
			eyes.Pupil = Art.Child(eyes.transform, "Pupil", 0, 0, -0.01f).transform;
			Art.Quad(eyes.Pupil.gameObject, "Pupil", 0.1f, 0.1f);
			eyes.TopLid = Art.Child(eyes.transform, "TopLid", 0, 0.05f, -0.02f).transform;
			Art.Quad(eyes.TopLid.gameObject, "TopLid", 0.6f, 0.1f);
			eyes.BottomLid = Art.Child(eyes.transform, "BottomLid", 0, -0.05f, -0.02f).transform;
			Art.Quad(eyes.BottomLid.gameObject, "BottomLid", 0.6f, 0.1f);

			// The pumpkin object is the hanger's pivot at y 4.5. Its mesh hangs 1.5 below, at y 3
			// in background space.
			var pumpkin = Art.Child(background.transform, "Pumpkin", 3.5f, 4.5f, -0.2f);
			var hanger = pumpkin.AddComponent<BodysuitHanger>();
			hanger.Gravity = 0.05f;
			hanger.SwingDamping = 0.03f;
			hanger.RockForce = 0.5f;
			Art.Quad(Art.Child(pumpkin.transform, "PumpkinMesh", 0, -1.5f), "Pumpkin", 0.9f, 0.8f);
			pumpkin.AddComponent<SagoTouch.TouchArea>().Priority = 10;
			pumpkin.AddComponent<HangingPumpkin>();
		}

		/// <summary>
		/// Each seasonal object is a 1.5 by 0.6 quad under the background, wrapped as the only
		/// entry of its SeasonObjectPair.
		/// </summary>
		static SeasonObjectPair Season(GameObject background, Seasons season, string name, float x, float y) {
			var go = Art.Child(background.transform, name, x, y);
			Art.Quad(go, name, 1.5f, 0.6f);
			return new SeasonObjectPair { Season = season, SeasonObjects = new List<GameObject> { go } };
		}
	}
}
