/*
 * Starts the Menu with Robin active and taps two buttons in turn. Only the first tap counts: Jack
 * becomes active, and exactly one Selected sound and one scene change are logged.
 */
using System.Collections.Generic;
using System.Globalization;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using JaltaRen.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JaltaRen.Tests {
	public class MenuTest {
		static string Tap(string button) {
			Vector3 p = GameObject.Find(button).transform.position;
			return string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y);
		}

		[Fact]
		public void PickedBabyBecomesActiveAndOnlyTheFirstPressCounts() {
			var lines = new List<string>();
			Host.Sink = lines.Add;
			ActivityBabyChooser.ActiveBaby = BabyName.Robin;
			App.Start("Menu");
			App.Command("wait 1");
			App.Command(Tap("Button_Jack"));
			App.Command(Tap("Button_Robin"));
			App.Command("wait 2");
			Assert.Equal(BabyName.Jack, ActivityBabyChooser.ActiveBaby);
			Assert.Single(lines, "sound: Selected");
			Assert.Single(lines, "scene: Menu -> World");
		}
	}
}
