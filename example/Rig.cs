/*
 * Builds one puppet hierarchy per baby from blank meshes, so scenes get the babies' object
 * structure without real art. Babies makes one for each BabyName value, all at the same point.
 * Baby assembles the chooser, puppet, behaviour controllers, animators, body parts and whichever
 * face parts the puppet reports for that name. Face and Body find the controllers that Baby
 * created, so they need a baby built here; scenes call them to add extra behaviours. Body parts
 * use meshes pivoted at their base, so a rotation turns a limb about its joint.
 */
using System;
using UnityEngine;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;

namespace JaltaRen.Example {
	// The baby rig: one puppet per BabyName with blank placeholder art, about 2 units tall, its
	// base (the feet) at the given point.
	public static class Rig {
		/// <summary>
		/// All babies share the same x, y.
		/// </summary>
		public static GameObject[] Babies(Transform parent, float x, float y) {
			var names = (BabyName[])Enum.GetValues(typeof(BabyName));
			var babies = new GameObject[names.Length];
			for (int i = 0; i < names.Length; i++) babies[i] = Baby(parent, names[i], x, y);
			return babies;
		}

		public static GameObject Baby(Transform parent, BabyName name, float x, float y) {
			// The object is named Baby_ plus the enum name, so BabyName.Jinja gives Baby_Jinja.
			var baby = Art.Child(parent, "Baby_" + name, x, y);
			baby.AddComponent<ActivityBabyChooser>().Name = name;
			var root = Art.Child(baby.transform, "BabyRoot");
			var puppet = Art.Child(root.transform, "Puppet").AddComponent<Puppet>();
			puppet.Mood = MoodKey.Neutral;
			puppet.TargetDistanceLimit = 2;

			// The controllers are created before any behaviour, because Body and Face locate them
			// with GetComponentInChildren on the baby.
			Art.Child(puppet.transform, "BodyBehaviours").AddComponent<BodyBehaviourController>();
			Body<IdleBodyBehaviour>(baby, "Idle");
			Body<ReachBodyBehaviour>(baby, "Reach");
			Body<AvoidBodyBehaviour>(baby, "Avoid");
			Art.Child(puppet.transform, "FaceBehaviours").AddComponent<FaceBehaviourController>();
			Face<FollowFaceBehaviour>(baby, "Idle");

			var controllers = Art.Child(puppet.transform, "Controllers");
			controllers.AddComponent<LookController>();
			controllers.AddComponent<PullController>();
			controllers.AddComponent<PullTorsoController>();
			controllers.AddComponent<PullBodyPartController>();
			controllers.AddComponent<BodyAnimator>();
			controllers.AddComponent<FaceAnimator>();
			controllers.AddComponent<AudioAnimator>();

			// The torso's base sits at 0.5 and is 0.8 tall, so the head's pivot lands at 1.3 and
			// its 0.7 top at 2.0, the rig's height of about 2 units. Head, arms and legs are
			// children of the torso, so they move with it.
			var torso = Part<Torso>(puppet.transform, "Torso", BodyPartKey.Torso, 0, 0.5f, 0, 0, 0.8f, 0.8f);
			torso.gameObject.AddComponent<BodyPartHandle>();
			var head = Part<Head>(torso.transform, "Head", BodyPartKey.Head, 0, 0.8f, -0.01f, 0, 0.9f, 0.7f);
			head.gameObject.AddComponent<BodyPartHandle>();
			var face = Art.Child(head.transform, "Face", 0, 0.35f, -0.01f);
			face.AddComponent<Face>();
			foreach (FacePartKey key in Enum.GetValues(typeof(FacePartKey))) {
				// Only the face parts that PuppetHasFacePart allows for this name are built.
				if (Puppet.PuppetHasFacePart(name, key)) FacePart(face.transform, key);
			}
			// Arms tilt 40° outward from a pivot near the shoulders; legs are turned ±170°, so
			// they point down from near the torso base.
			Part<BodyPart>(torso.transform, "ArmLeft", BodyPartKey.ArmLeft, -0.4f, 0.65f, -0.005f, 40, 0.2f, 0.5f);
			Part<BodyPart>(torso.transform, "ArmRight", BodyPartKey.ArmRight, 0.4f, 0.65f, -0.005f, -40, 0.2f, 0.5f);
			Part<Leg>(torso.transform, "LegLeft", BodyPartKey.LegLeft, -0.2f, 0.05f, 0.02f, 170, 0.25f, 0.5f);
			Part<Leg>(torso.transform, "LegRight", BodyPartKey.LegRight, 0.2f, 0.05f, 0.02f, -170, 0.25f, 0.5f);
			return baby;
		}

		// A face behaviour named name with one (hidden) FaceExpression; duration 0 runs until replaced.
		public static T Face<T>(GameObject baby, string name, float duration = 0) where T : FaceBehaviour {
			// Inactive children are searched too, so this works even on a baby that is switched
			// off.
			var controller = baby.GetComponentInChildren<FaceBehaviourController>(true);
			var go = Art.Child(controller.transform, name);
			var behaviour = go.AddComponent<T>();
			behaviour.Duration = duration;
			// The expression component is added disabled.
			go.AddComponent<FaceExpression>().enabled = false;
			return behaviour;
		}

		public static T Body<T>(GameObject baby, string name) where T : BodyBehaviour {
			var controller = baby.GetComponentInChildren<BodyBehaviourController>(true);
			return Art.Child(controller.transform, name).AddComponent<T>();
		}

		static T Part<T>(Transform parent, string name, BodyPartKey key, float x, float y, float z, float angle, float w, float h) where T : BodyPart {
			var go = Art.Child(parent, name, x, y, z);
			go.transform.localRotation = Quaternion.Euler(0, 0, angle);
			go.AddComponent<MeshFilter>().sharedMesh = BaseMesh(name, w, h);
			go.AddComponent<MeshRenderer>().sharedMaterial = Art.Material(name);
			var part = go.AddComponent<T>();
			part.Key = key;
			// LocalLength equals the mesh height h, so the part's length matches its drawn extent
			// along local up.
			part.LocalLength = h;
			go.AddComponent<BodyPartAnimator>();
			return part;
		}

		static void FacePart(Transform face, FacePartKey key) {
			// The defaults are a 0.12 square at the face centre; each case overrides position and
			// size, and keys with no case keep the defaults.
			float x = 0, y = 0, w = 0.12f, h = 0.12f;
			switch (key) {
				case FacePartKey.EyeLeft: x = -0.18f; y = 0.08f; break;
				case FacePartKey.EyeRight: x = 0.18f; y = 0.08f; break;
				case FacePartKey.Nose: y = -0.05f; w = 0.08f; h = 0.06f; break;
				case FacePartKey.Mouth: y = -0.2f; w = 0.24f; h = 0.08f; break;
				case FacePartKey.Hair: y = 0.33f; w = 0.5f; h = 0.15f; break;
				case FacePartKey.EarLeft: x = -0.47f; y = 0.05f; w = 0.12f; h = 0.2f; break;
				case FacePartKey.EarRight: x = 0.47f; y = 0.05f; w = 0.12f; h = 0.2f; break;
				case FacePartKey.WhiskerLeft: x = -0.3f; y = -0.12f; w = 0.2f; h = 0.04f; break;
				case FacePartKey.WhiskerRight: x = 0.3f; y = -0.12f; w = 0.2f; h = 0.04f; break;
			}
			// Each part sits 0.01 toward the camera from the face.
			var go = Art.Child(face, key.ToString(), x, y, -0.01f);
			Art.Quad(go, key.ToString(), w, h);
			go.AddComponent<FacePart>().Key = key;
		}

		// Blank mesh with its pivot at the middle of its base, so a part grows along its local up.
		static Mesh BaseMesh(string name, float w, float h) {
			var mesh = new Mesh();
			mesh.name = name;
			// The bounds are centred at h/2, so the mesh spans 0 to h above the pivot; h 0.5 spans
			// 0 to 0.5.
			mesh.bounds = new Bounds(new Vector3(0, h / 2, 0), new Vector3(w, h, 0));
			return mesh;
		}
	}
}
