/*
 * Builds the drink scene in code under one controller object: camera, home button, a focus point,
 * a puppet master with a trigger zone and tuned settings, the babies with one face behaviour per
 * drink event, a table and five bottles. The controller receives the master before the babies are
 * rigged under it, and then the bottle array. Each bottle is built with all of its parts and only
 * then made active or inactive according to its flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JaltaRen.BabyPuppet;
using JaltaRen.Drink;
using SagoTouch;

namespace JaltaRen.Example {
	// The drink scene: the baby in the middle (mouth at about (0, -0.55)), three
	// bottles on the table at the right, two more hidden that come in when one is emptied.
	public static class DrinkScene {
		public static void Build() {
			var controller = new GameObject("DrinkSceneController").AddComponent<DrinkSceneController>();
			Transform root = controller.transform;
			Art.Camera(root);
			Art.HomeButton(root, -5.8f, 4.2f);
			Transform focus = Art.Child(root, "DrinkFocus", 0, -0.55f).transform;

			// The give zone: a circle around the baby's face.
			var master = Art.Child(root, "PuppetMaster").AddComponent<JaltaRen.Drink.PuppetMaster>();
			// A trigger collider, so it reports overlaps without physically pushing the bottles.
			var zone = master.gameObject.AddComponent<CircleCollider2D>();
			zone.offset = new Vector2(0, -0.5f);
			zone.radius = 0.9f;
			zone.isTrigger = true;
			Art.Set(master, "m_DrinkFocus", focus);
			Art.Set(master, "m_MinExpressionDuration", 0.5f);
			Art.Set(master, "m_TimeUntilBored", 4f);
			Art.Set(master, "m_PanicResponse", 0.1f);
			Art.Set(master, "m_PanicFalloff", 0.25f);
			// There is one entry each for VeryHigh, High, Low and VeryLow; Neutral, the water
			// bottle's mood, has no entry.
			Art.Set(master, "m_DrinkAmounts", new List<JaltaRen.Drink.PuppetMaster.DrinkAppealData> {
				new JaltaRen.Drink.PuppetMaster.DrinkAppealData(MoodKey.VeryHigh, 0.5f, 3),
				new JaltaRen.Drink.PuppetMaster.DrinkAppealData(MoodKey.High, 0.35f, 2.5f),
				new JaltaRen.Drink.PuppetMaster.DrinkAppealData(MoodKey.Low, 0.1f, 1),
				new JaltaRen.Drink.PuppetMaster.DrinkAppealData(MoodKey.VeryLow, 0.05f, 0.5f) });
			Art.Set(master, "m_CustomPuppetSettings", new List<JaltaRen.Drink.PuppetMaster.CustomPuppetData> {
				new JaltaRen.Drink.PuppetMaster.CustomPuppetData(BabyName.Robin) { MouthOffset = new Vector2(0, 0.05f) } });
			controller.PuppetMaster = master;
			// Every drink event gets a behaviour named after it; the third argument is 0 for
			// OnDrink and 1.5 for each other event.
			foreach (GameObject baby in Rig.Babies(master.transform, 0, -2)) {
				foreach (JaltaRen.Drink.PuppetMaster.DrinkEvent e in Enum.GetValues(typeof(JaltaRen.Drink.PuppetMaster.DrinkEvent))) {
					Rig.Face<FollowFaceBehaviour>(baby, e.ToString(), e == JaltaRen.Drink.PuppetMaster.DrinkEvent.OnDrink ? 0 : 1.5f);
				}
			}

			Art.Quad(Art.Child(root, "Table", 3.5f, -2.85f, 0.5f), "Table", 3.6f, 0.3f);
			// The three shown bottles come first, at x 2.5, 3.5 and 4.5; the two hidden ones, at
			// indices 3 and 4, sit at x 0 and start inactive.
			controller.Bottles = new[] {
				Bottle(root, "BottleMilk", MoodKey.VeryHigh, 2.5f, true),
				Bottle(root, "BottleKale", MoodKey.VeryLow, 3.5f, true),
				Bottle(root, "BottleWater", MoodKey.Neutral, 4.5f, true),
				Bottle(root, "BottleJuice", MoodKey.High, 0, false),
				Bottle(root, "BottlePrune", MoodKey.Low, 0, false) };
		}

		static Bottle Bottle(Transform parent, string name, MoodKey appeal, float x, bool shown) {
			var go = Art.Child(parent, name, x, -2.25f, -1);
			Art.Quad(go, name, 0.4f, 0.9f);
			go.AddComponent<TouchArea>().Priority = 60;
			var bottle = go.AddComponent<Bottle>();
			bottle.Appeal = appeal;
			bottle.Milk = Art.Child(go.transform, "Milk", 0, -0.05f, -0.01f).transform;
			Art.Quad(bottle.Milk.gameObject, name + "Milk", 0.3f, 0.7f);
			// This is done last, after every component and the milk child are added, so hidden
			// bottles are complete while inactive.
			go.SetActive(shown);
			return bottle;
		}
	}
}
