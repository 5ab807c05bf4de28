/*
 * Base for scene tests. Start sends Host output to m_Lines and loads a scene. Run passes commands
 * to App.Command in order. At formats a command at a point. Count tallies exact line matches.
 */
using System.Collections.Generic;
using System.Globalization;
using JaltaRen.Activity;
using JaltaRen.BabyPuppet;
using JaltaRen.Example;
using UnityEngine;

namespace JaltaRen.Tests {
	public abstract class SceneTest {
		protected readonly List<string> m_Lines = new List<string>();

		// Lines go to m_Lines; the scene starts (with that baby active, if given) and runs wait seconds.
		protected void Start(string scene, BabyName? baby = null, float wait = 0, IDictionary<string, string> prefs = null) {
			Host.Sink = m_Lines.Add;
			if (baby.HasValue) ActivityBabyChooser.ActiveBaby = baby.Value;
			App.Start(scene, prefs);
			if (wait > 0) Run("wait " + wait.ToString(CultureInfo.InvariantCulture));
		}

		protected static void Run(params string[] commands) {
			foreach (string command in commands) App.Command(command);
		}

		protected static void At(string command, Vector2 p) {
			// Invariant culture keeps a dot as the decimal point, whatever the machine's locale.
			Run(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", command, p.x, p.y));
		}

		protected int Count(string line) {
			return m_Lines.FindAll(l => l == line).Count;
		}
	}
}
