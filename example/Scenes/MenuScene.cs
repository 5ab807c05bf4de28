/*
 * Builds the menu in code: a controller whose next scene is World, a camera, a sound object with
 * two clip names, and one button per BabyName value in a row.
 */
using System;
using UnityEngine;
using JaltaRen.BabyPuppet;
using JaltaRen.Menu;
using SagoApp;
using SagoMesh;
using SagoTouch;

namespace JaltaRen.Example {
	// The second baby picker: four buttons pop in one by one; the first one
	// pressed picks the baby and leads to World.
	public static class MenuScene {
		public static void Build() {
			var menu = new GameObject("Menu");
			menu.AddComponent<MenuSceneController>().NextScene = new SagoCore.Scenes.SceneReference("JaltaRen/_Scenes_/World.unity");
			Art.Camera(menu.transform);
			var sound = Art.Child(menu.transform, "MenuSound");
			sound.AddComponent<MenuSoundController>();
			Art.Sounds(sound.transform, "AudioSet", new[] { "ButtonIn", "Selected" });
			var names = (BabyName[])Enum.GetValues(typeof(BabyName));
			// Buttons are 2.5 apart starting at -3.75, so four names land at -3.75, -1.25, 1.25
			// and 3.75.
			for (int i = 0; i < names.Length; i++) Button(menu.transform, names[i], -3.75f + 2.5f * i);
		}

		static void Button(Transform parent, BabyName name, float x) {
			var button = Art.Child(parent, "Button_" + name, x, 0);
			button.AddComponent<MenuButton>().BabyName = name;
			button.AddComponent<BounceScaleBehaviour>();
			button.AddComponent<MeshAnimatorMultiplexer>();
			Animator(button.transform, name + " Idle", "Idle", 24, true);
			// Idle loops over 24 frames and stays active; Selected has 30 frames, does not loop
			// and starts inactive.
			Animator(button.transform, name + " Selected", "Selected", 30, false).gameObject.SetActive(false);
			Art.Quad(button, "Button_" + name, 2, 2);
			button.AddComponent<TouchArea>();
		}

		static MeshAnimator Animator(Transform parent, string art, string name, int frames, bool loop) {
			var go = Art.Child(parent, name);
			Art.Quad(go, art, 2, 2);
			// The fourth argument is always 24 here, and loop fills both flags.
			return Art.Animator(go, art, frames, 24, loop, loop);
		}
	}
}
