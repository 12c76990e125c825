// Stands in for the Unity player's host side: what the console player (stubs/Player) and the tests use to drive the engine.
using System;
using System.Text;

namespace UnityEngine {
	public static class EngineHost {
		public static bool QuitRequested { get; internal set; }

		// Destroys every object, sets Time to 0 and reads PlayerPrefs from the given folder.
		public static void Reset (string persistentDataPath) {
			Engine.Reset();
			Application.dataPath = persistentDataPath;
			PlayerPrefs.Load();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Input.current = new Touch[0];
			Physics.target = null;
			Random.rng = new System.Random(1);
			TouchScreenKeyboard.current = null;
			QuitRequested = false;
		}

		// The player's first scene is in place before its first frame.
		public static void LoadScene (string name) { Engine.LoadLevel(name, false); }

		public static void Frame (float deltaTime) { Engine.Frame(deltaTime); }

		public static void Run (float seconds, float deltaTime = 1f / 30f) {
			for (float t = 0; t < seconds - 1e-4f; t += deltaTime) Frame(deltaTime);
		}

		public static bool RunUntil (Func<bool> condition, float maxSeconds, float deltaTime = 1f / 30f) {
			for (float t = 0; ; t += deltaTime) {
				if (condition()) return true;
				if (t >= maxSeconds) return false;
				Frame(deltaTime);
			}
		}

		// "Root/child/grandchild": a root object by name, then children by name; active or not.
		public static GameObject Find (string path) { return Engine.FindPath(path); }

		// A finger down on the object for one frame, then up for one frame; rays hit its collider meanwhile.
		// With slideOff the finger slides off the object before it lifts, which is no tap.
		public static void Tap (string path, bool slideOff = false) {
			GameObject go = Find(path);
			if (go == null) { Debug.LogError("tap: no object " + path); return; }
			if (!go.activeInHierarchy) { Debug.LogError("tap: " + path + " is not active"); return; }
			Collider c = (Collider)go.Find(typeof(Collider)) ?? go.AddComponent<BoxCollider>();
			c.enabled = true;
			Vector2 p = new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2);
			Physics.target = c;
			try {
				Input.current = new Touch[] { new Touch { fingerId = 0, position = p, phase = TouchPhase.Began } };
				Frame(1f / 30f);
				if (slideOff) { Physics.target = null; p.x += 100; }
				Input.current = new Touch[] { new Touch { fingerId = 0, position = p, phase = TouchPhase.Ended } };
				Frame(1f / 30f);
			} finally {
				Input.current = new Touch[0];
				Physics.target = null;
			}
		}

		// Taps the object, then types the text into the on-screen keyboard that the tap opened and closes it (done).
		public static void Type (string path, string text) {
			Tap(path);
			TouchScreenKeyboard k = TouchScreenKeyboard.current;
			if (k == null || !k.active) { Debug.LogError("type: tapping " + path + " opened no keyboard"); return; }
			k.text = text;
			k.done = true;
			k.active = false;
			Run(0.1f);
		}

		// Per active window (a root object holding an enabled script derived from Window): "== name", then the
		// text of each active TextMesh under it, one per line.
		public static string Screen () {
			StringBuilder b = new StringBuilder();
			foreach (GameObject root in Engine.Roots()) {
				// A window script that is switched off (BaseWindow.Hide) is parked off camera: not shown.
				if (!root.activeInHierarchy || !root.comps.Exists(c => IsWindow(c) && ((Behaviour)c).enabled)) continue;
				b.Append("== ").Append(root.name).Append('\n');
				foreach (TextMesh t in root.GetComponentsInChildren<TextMesh>()) {
					Renderer r = (Renderer)t.gameObject.Find(typeof(Renderer));
					if (string.IsNullOrEmpty(t.text) || (r != null && !r.enabled)) continue;
					b.Append(t.text).Append('\n');
				}
			}
			return b.ToString();
		}

		static bool IsWindow (Component script) {
			for (Type t = script.GetType(); t != null; t = t.BaseType) {
				if (t.Name == "Window") return true;
			}
			return false;
		}
	}
}
