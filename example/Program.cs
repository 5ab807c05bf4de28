/*
 * Parses the arguments and starts the app in the chosen scene with the given prefs; a bare
 * argument sets the scene, so the last one wins. Each stdin line then goes to App.Command until
 * quit or end of input. A malformed number or missing argument prints a message, and the loop
 * continues.
 */
using System;
using System.Collections.Generic;

namespace JaltaRen.Example
{
	// Usage: [SCENE] [--pref KEY=VALUE]...; then reads commands from stdin, one a line.
	public static class Program
	{
		public static int Main(string[] args)
		{
			string scene = "DressMenu";
			var prefs = new Dictionary<string, string>();
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--pref" && i + 1 < args.Length) {
					string[] kv = args[++i].Split('=', 2);
					prefs[kv[0]] = kv.Length > 1 ? kv[1] : "";
				} else {
					scene = args[i];
				}
			}
			App.Start(scene, prefs);
			string line;
			while ((line = Console.ReadLine()) != null) {
				try {
					if (!App.Command(line)) break;
				} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
					UnityEngine.Host.Print("bad command: " + line);
				}
			}
			return 0;
		}
	}
}
