/*
 * Registers a music asset factory and builds the looping world in code: a camera rig, a wrap
 * controller with fireflies, one walking baby per BabyName, scenery, two hanging utensils that
 * share a depth group, and three music regions. RegisterAssets only hands Music over under a key,
 * so the music object is built only if that factory is invoked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JaltaRen.BabyPuppet;
using JaltaRen.Utils;
using JaltaRen.World;
using SagoAudio;
using Object = UnityEngine.Object;

namespace JaltaRen.Example {
	// The looping world: 40 wide, ground at y 0, camera 4 up, babies at x 9, 23, 36, 11
	// (shuffled). Regions: Main 4..14, Outdoor 18..28, Dance 32..0 across the seam; utensils hang at
	// x 14 and 30 down to y 1.5.
	public static class WorldScene {
		public static void RegisterAssets() {
			Host.RegisterAsset("World/Music", Music);
		}

		/// <summary>
		/// One track mapping per MusicTrackId, each with a clip named after the id and the argument
		/// 30.
		/// </summary>
		static Object Music() {
			var go = new GameObject("Music");
			var tracks = new List<WorldMusic.MusicTrackMapping>();
			foreach (WorldMusic.MusicTrackId id in Enum.GetValues(typeof(WorldMusic.MusicTrackId))) {
				tracks.Add(new WorldMusic.MusicTrackMapping { TrackId = id, AudioClip = Art.Clip(id + " Music", 30) });
			}
			Art.Set(go.AddComponent<WorldMusic>(), "m_MusicTracks", tracks);
			return go;
		}

		public static void Build() {
			var world = new GameObject("WorldScene");
			world.AddComponent<WorldSceneController>();
			var rig = Art.Child(world.transform, "CameraRig", 20, 4);
			rig.AddComponent<CameraController>();
			Art.Camera(rig.transform);
			Art.HomeButton(rig.transform, -6, 4.4f, 0.6f, 0, 0);

			var wrap = Art.Child(world.transform, "WrapController");
			wrap.AddComponent<WrapController>();
			var fireflies = Art.Child(wrap.transform, "Fireflies", 20, 6).AddComponent<ParticleSystem>();
			var main = fireflies.main;
			main.simulationSpace = ParticleSystemSimulationSpace.World;
			// World simulation space keeps emitted particles in world coordinates instead of
			// moving them with the emitter; three are emitted at build time.
			fireflies.Emit(3);

			var babies = Art.Child(world.transform, "Babies");
			var names = (BabyName[])Enum.GetValues(typeof(BabyName));
			// The positions are indexed in the enum's order, so BabyName may have at most four
			// values; a fifth would throw IndexOutOfRangeException.
			for (int i = 0; i < names.Length; i++) Baby(babies.transform, names[i], new[] { 9f, 23f, 36f, 11f }[i]);

			var scenery = Art.Child(world.transform, "Scenery");
			Scenery(scenery.transform, "House", 9, 2, 0, false);
			Scenery(scenery.transform, "Tree", 23, 2.5f, 0.5f, false);
			Scenery(scenery.transform, "Tent", 36, 1.5f, 0.5f, false);
			Scenery(scenery.transform, "Hills_0", 0, 3, 5, true);
			Scenery(scenery.transform, "Hills_1", 20, 3, 5, true);

			var utensils = Art.Child(world.transform, "Utensils").AddComponent<DepthGroup>();
			Utensil(utensils, "Spoon", 14, 3);
			Utensil(utensils, "Ladle", 30, 3);

			var regions = Art.Child(world.transform, "MusicRegions");
			Region(regions.transform, "Home", 4, 14, WorldMusic.MusicTrackId.Main);
			Region(regions.transform, "Garden", 18, 28, WorldMusic.MusicTrackId.Outdoor);
			Region(regions.transform, "Party", 32, 0, WorldMusic.MusicTrackId.Dance);
		}

		/// <summary>
		/// The 1x2 box collider matches the 1x2 art; the kinematic Rigidbody2D is moved by code,
		/// not by physics forces.
		/// </summary>
		static void Baby(Transform parent, BabyName name, float x) {
			var go = Art.Child(parent, "Baby_" + name, x, 1);
			Art.Quad(go, "Baby_" + name, 1, 2);
			go.AddComponent<Wrap>();
			go.AddComponent<WorldBaby>().BabyName = name;
			go.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			Art.Animator(go, name + " Walk", 16, 4, true, true);
			var audio = ScriptableObject.CreateInstance<AudioAnimation>();
			audio.name = name + " Giggle";
			// The giggle animation has a single element, which fires its clip at frame 0.
			audio.Elements = new[] { new AudioAnimationElement { FrameIndex = 0, AudioClip = Art.Clip(name + " Giggle", 1) } };
			go.AddComponent<WorldBabyAudio>().Audio = new List<AudioAnimation> { audio };
		}

		/// <summary>
		/// The art is twice y tall: House at y 2 is 4 tall and Tree at 2.5 is 5. Only the two hill
		/// layers set m_UseZ.
		/// </summary>
		static void Scenery(Transform parent, string name, float x, float y, float z, bool useZ) {
			var go = Art.Child(parent, name, x, y, z);
			Art.Quad(go, name, 4, 2 * y);
			Art.Set(go.AddComponent<Wrap>(), "m_UseZ", useZ);
		}

		// Hangs from its pivot; the trigger and the art reach length down.
		static void Utensil(DepthGroup group, string name, float x, float length) {
			var go = Art.Child(group.transform, name, x, 4.5f);
			var collider = go.AddComponent<BoxCollider2D>();
			collider.isTrigger = true;
			collider.size = new Vector2(0.4f, length);
			// An offset of -length/2 with a size of length makes the box reach down from the
			// pivot: a length of 3 at pivot y 4.5 covers 4.5 to 1.5.
			collider.offset = new Vector2(0, -length / 2);
			Art.Quad(Art.Child(go.transform, name + " Art", 0, -length / 2), name, 0.4f, length);
			var set = Art.Child(go.transform, "AudioSet").AddComponent<AudioSet>();
			// Every utensil registers its clip under the same entry name, Utensil Sound.
			set.Entries.Add(new AudioSetEntry { Name = "Utensil Sound", Clip = Art.Clip(name + " Clink") });
			var utensil = go.AddComponent<Utensil>();
			utensil.DepthGroup = group;
			Art.Set(utensil, "m_Priority", 10);
			Art.Set(utensil, "m_CenterOfMass", 1f);
			Art.Set(utensil, "m_Damping", 0.01f);
		}

		/// <summary>
		/// The edges are child transforms placed only by x. Party passes left 32 and right 0, so
		/// its right edge lies left of its left edge.
		/// </summary>
		static void Region(Transform parent, string name, float left, float right, WorldMusic.MusicTrackId track) {
			var go = Art.Child(parent, name);
			var region = go.AddComponent<WorldMusicRegion>();
			Art.Set(region, "m_LeftEdge", Art.Child(go.transform, "LeftEdge", left).transform);
			Art.Set(region, "m_RightEdge", Art.Child(go.transform, "RightEdge", right).transform);
			Art.Set(region, "m_FadeDistance", 6f);
			Art.Set(region, "m_MusicSettings", new List<WorldMusic.MusicTrackSetting> { new WorldMusic.MusicTrackSetting(track, 1) });
		}
	}
}
