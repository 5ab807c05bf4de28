/*
 * Drives the example app from text commands. Start resets the host, then uses reflection to
 * register every scene type's Build and to call each type's RegisterAssets. It creates the
 * persistent shell objects, activates the content and loads the first scene. Command turns each
 * line into finger, gyro and frame steps; the finger position and any pending move live in static
 * fields that Frame advances one step per call. Dump walks the live hierarchy and renders objects,
 * components and their serialized fields through Fields and Value, which call each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace JaltaRen.Example {
	// The engine's part: app shell, scenes, frames at 60 Hz, the finger and the gyro, and dump.
	public static class App {
		/// <summary>
		/// A move is spread over this many frames, which at 60 Hz is a quarter of a second.
		/// </summary>
		const int MoveFrames = 15;
		/// <summary>
		/// Finger position in screen pixels, or null while lifted; move interpolates from it, so
		/// move does nothing while it is null.
		/// </summary>
		static Vector2? s_Finger;
		static Vector2 s_MoveFrom, s_MoveTo;
		/// <summary>
		/// Frames still left in the current move; Frame counts it down, and up or Start sets it to
		/// zero.
		/// </summary>
		static int s_MoveLeft;

		/// <summary>
		/// Must run before any Command; it can run again, because it first deactivates content and
		/// clears host, finger and move state.
		/// </summary>
		public static void Start(string scene, IDictionary<string, string> prefs = null) {
			// The app closing: the content's singletons go with it, so that nothing outlives the reset.
			if (SagoApp.Project.ProjectNavigator.Instance) SagoApp.Project.ProjectNavigator.Instance.DeactivateContent();
			Host.Reset();
			s_Finger = null;
			s_MoveLeft = 0;
			// Prefs are written before any scene loads, so scene code that reads PlayerPrefs
			// already sees them.
			if (prefs != null) foreach (var pref in prefs) PlayerPrefs.SetString(pref.Key, pref.Value);
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
			// A type gets registered as a scene only if it has a public static parameterless Build
			// and a name ending in Scene; the 5-character suffix is cut, so BathScene registers as
			// Bath.
			foreach (Type type in typeof(App).Assembly.GetTypes()) {
				MethodInfo build = type.GetMethod("Build", flags, Type.EmptyTypes);
				if (build != null && type.Name.EndsWith("Scene")) {
					Host.RegisterScene(type.Name.Substring(0, type.Name.Length - 5), (Action)build.CreateDelegate(typeof(Action)));
				}
				// RegisterAssets runs on any type that has one, scene or not, so every asset
				// factory exists before the first scene builds.
				type.GetMethod("RegisterAssets", flags, Type.EmptyTypes)?.Invoke(null, null);
			}
			// Each shell component gets its own root object that is kept across scene loads;
			// ProjectNavigator has to exist here because the next line uses its Instance.
			foreach (Type shell in new[] { typeof(SagoTouch.TouchDispatcher), typeof(SagoNavigation.SceneNavigator), typeof(SagoAudio.AudioManager), typeof(SagoApp.Project.ProjectNavigator) }) {
				var go = new GameObject(shell.Name);
				go.AddComponent(shell);
				Object.DontDestroyOnLoad(go);
			}
			SagoApp.Project.ProjectNavigator.Instance.ActivateContent(Resources.Load<ContentInfo>("JaltaRen/ContentInfo"));
			Load(scene);
		}

		static void Load(string scene) {
			// An unregistered name only prints a message and leaves the current scene in place.
			if (Host.HasScene(scene)) SceneManager.LoadScene(scene);
			else Host.Print("no scene: " + scene);
		}

		// Returns false for quit.
		public static bool Command(string line) {
			// Empty entries are dropped, so a blank line takes the empty case. A missing argument,
			// as in 'tap 1', throws IndexOutOfRangeException, and a bad number throws
			// FormatException.
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (w.Length == 0 ? "" : w[0]) {
			case "": break;
			// The press is set first and then one frame is stepped, so the host sees it at once.
			case "down": Finger(ToScreen(w)); Frame(); break;
			case "move":
				// move only arms the interpolation, and the finger travels during later frames.
				// For example, 'move 1 0' followed by 'wait 0.25' runs all 15 steps.
				if (s_Finger.HasValue) { s_MoveFrom = s_Finger.Value; s_MoveTo = ToScreen(w); s_MoveLeft = MoveFrames; }
				break;
			// Any unfinished move is cancelled before lifting, so the next frame cannot put the
			// finger back down.
			case "up": s_MoveLeft = 0; Finger(null); Frame(); break;
			// Press and release land on two consecutive frames at the same point.
			case "tap": Command("down " + w[1] + " " + w[2]); Command("up"); break;
			// Seconds become frames at 60 per second, so 0.5 gives 30 frames; zero or negative
			// values run none.
			case "wait": for (int i = Mathf.RoundToInt(F(w[1]) * 60); i > 0; i--) Frame(); break;
			case "shake":
				// The gyro vector is held for 6 frames, a tenth of a second, then reset to zero.
				Host.SetGyro(new Vector3(F(w[1]), F(w[2]), 0));
				for (int i = 0; i < 6; i++) Frame();
				Host.SetGyro(Vector3.zero);
				break;
			// Everything after the word "dump" is taken as the name, spaces included, so 'dump
			// Button_Jack/Selected' works; a bare 'dump' lists the whole active scene.
			case "dump": Host.Print(Dump(w.Length > 1 ? line.Trim().Substring(4).Trim() : null)); break;
			case "quit": return false;
			default: Host.Print("unknown command: " + line); break;
			}
			return true;
		}

		/// <summary>
		/// Parsing uses the invariant culture, so '0.5' reads the same under any system locale.
		/// </summary>
		static float F(string s) {
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		static Vector2 ToScreen(string[] w) {
			// Command coordinates are world units on the z = 0 plane, and the main camera turns
			// them into screen pixels.
			Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(F(w[1]), F(w[2]), 0));
			return new Vector2(p.x, p.y);
		}

		static void Finger(Vector2? screen) {
			s_Finger = screen;
			Host.SetFinger(screen);
		}

		static void Frame() {
			if (s_MoveLeft > 0) {
				s_MoveLeft--;
				// Lerp runs from To toward From by left/15. With 14 left, the finger is 1/15 of
				// the way from From; when left reaches 0, it lands exactly on To.
				Finger(Vector2.Lerp(s_MoveTo, s_MoveFrom, (float)s_MoveLeft / MoveFrames));
			}
			Host.Step();
		}

		// The hierarchy under the named object (or the whole scene): one line per object and per component.
		public static string Dump(string name = null) {
			var sb = new StringBuilder();
			var roots = new List<GameObject>(SceneManager.GetActiveScene().GetRootGameObjects());
			// A named object may also be one kept across scenes (DontDestroyOnLoad).
			if (name != null) foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (!t.parent) roots.Add(t.gameObject);
			if (name == null) {
				foreach (GameObject root in roots) DumpObject(sb, root.transform, "");
			} else {
				// Active objects first: each baby's copy of a part has the same name.
				Transform found = null;
				// The active pass runs first, so an active match beats an inactive one of the same
				// name; once found is set, later roots are skipped.
				foreach (bool active in new[] { true, false }) foreach (GameObject root in roots) if (!found) found = Find(root.transform, name, active);
				if (found) DumpObject(sb, found, "");
			}
			// An empty builder means nothing matched; the newline after the last line is trimmed.
			return sb.Length == 0 ? "no object: " + name : sb.ToString().TrimEnd('\n');
		}

		// NAME is an object's name or a path below one (Button_Jack/Selected).
		static Transform Find(Transform t, string name, bool active) {
			// During the active pass, an inactive object hides its whole subtree.
			if (active && !t.gameObject.activeInHierarchy) return null;
			if (t.name == name) return t;
			// Transform.Find resolves a slash path relative to t, so a path matches once the walk
			// reaches the parent of its first segment.
			Transform child = t.Find(name);
			if (child && (!active || child.gameObject.activeInHierarchy)) return child;
			// The walk is depth-first over children in order, and the first match wins.
			for (int i = 0; i < t.childCount; i++) {
				Transform found = Find(t.GetChild(i), name, active);
				if (found) return found;
			}
			return null;
		}

		static void DumpObject(StringBuilder sb, Transform t, string pad) {
			// The (inactive) mark uses activeSelf, so it flags only an object that is itself
			// switched off, not one under an inactive parent. Position is world space and scale is
			// local.
			sb.Append(pad).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (inactive)")
				.Append(" at ").Append(Value(t.position, 0)).Append(" scale ").Append(Value(t.localScale, 0)).Append('\n');
			foreach (Component c in t.GetComponents<Component>()) {
				if (c is Transform) continue;
				// Components that do not derive from Behaviour never show (disabled).
				bool off = c is Behaviour b && !b.enabled;
				sb.Append(pad).Append("  - ").Append(c.GetType().Name).Append(off ? " (disabled)" : "").Append(Fields(c, 0)).Append('\n');
			}
			for (int i = 0; i < t.childCount; i++) DumpObject(sb, t.GetChild(i), pad + "  ");
		}

		// Inspector fields: public or [SerializeField], not [NonSerialized]; engine types show all their own fields.
		static string Fields(object o, int depth) {
			var parts = new List<string>();
			// Types from the assembly defining UnityEngine.Object list all instance fields; other
			// types keep only public or [SerializeField] ones.
			bool engine = o.GetType().Assembly == typeof(Object).Assembly;
			// Each base type's own fields are added in turn, from the most derived class upward,
			// stopping before the engine base classes.
			for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					// Auto-property backing fields print under their property name, so
					// <Speed>k__BackingField becomes Speed.
					parts.Add(f.Name.Replace("k__BackingField", "").Trim('<', '>') + "=" + Value(f.GetValue(o), depth + 1));
				}
				// Properties are added only for types declared in MeshAnimator's assembly.
				if (t.Assembly != typeof(SagoMesh.MeshAnimator).Assembly) continue;
				// Framework stand-ins also show their read-only state (IsPlaying, CurrentIndex...), as their inspectors do.
				foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if (!p.CanWrite && (p.PropertyType == typeof(bool) || p.PropertyType == typeof(int))) parts.Add(p.Name + "=" + p.GetValue(o));
				}
			}
			// Only the top-level list gets a leading space, to separate it from the component
			// name; nested lists are wrapped in braces by Value.
			return parts.Count == 0 ? "" : (depth == 0 ? " " : "") + string.Join(", ", parts);
		}

		static string Value(object v, int depth) {
			// Engine objects print by name; a destroyed one fails the bool test and prints null.
			if (v is Object o) return o ? o.name : "null";
			if (v == null) return "null";
			// Strings are handled before IEnumerable, since a string is also enumerable.
			if (v is string) return "\"" + v + "\"";
			// Floats keep up to three decimals, so 1.23456 prints as 1.235 and 2 prints as 2.
			if (v is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
			if (v is Vector3 v3) return "(" + Value(v3.x, 0) + ", " + Value(v3.y, 0) + ", " + Value(v3.z, 0) + ")";
			if (v is Vector2 v2) return "(" + Value(v2.x, 0) + ", " + Value(v2.y, 0) + ")";
			if (v is IEnumerable list) {
				var items = new List<string>();
				foreach (object item in list) items.Add(Value(item, depth));
				return "[" + string.Join(", ", items) + "]";
			}
			Type type = v.GetType();
			// Primitives, enums and engine types fall back to their own string conversion.
			if (type.IsPrimitive || type.IsEnum || type.Assembly == typeof(Object).Assembly) return Convert.ToString(v, CultureInfo.InvariantCulture);
			// Other objects expand their fields in braces; depth grows by one per level, so
			// anything nested past 3 levels prints {...}.
			return depth > 3 ? "{...}" : "{" + Fields(v, depth) + "}";
		}
	}
}
