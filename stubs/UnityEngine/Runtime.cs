// Stands in for Unity's static services: Application, Time, Input, Screen, SystemInfo, QualitySettings, PlayerPrefs,
// Resources, Physics, Debug and the on-screen keyboard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class Application {
		internal static string dataPath = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath { get { return dataPath; } }
		public static string temporaryCachePath { get { return Path.Combine(dataPath, "Caches"); } }
		public static void LoadLevel (string name) { Engine.QueueLevel(name, false); }
		public static void LoadLevelAdditive (string name) { Engine.QueueLevel(name, true); }
		/// <summary>
		/// Only logs the address, unlike Unity, which opens it in the browser.
		/// </summary>
		public static void OpenURL (string url) { Debug.Log("Application.OpenURL: " + url); }
		/// <summary>
		/// Only sets EngineHost.QuitRequested and broadcasts OnApplicationQuit the first time; the
		/// process keeps running, unlike a Unity player, which shuts down.
		/// </summary>
		public static void Quit () {
			if (EngineHost.QuitRequested) return;
			EngineHost.QuitRequested = true;
			Engine.Broadcast("OnApplicationQuit");
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		internal static int frameCount { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		internal static Touch[] current = new Touch[0];
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
	}

	public static class Screen {
		/// <summary>
		/// A fixed 1024 by 768, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class SystemInfo {
		public static int graphicsMemorySize { get { return 512; } }
		public static int systemMemorySize { get { return 2048; } }
	}

	public static class QualitySettings {
		static int level;
		public static void SetQualityLevel (int index) { level = index; }
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static string Esc (string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unesc (string s) {
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		internal static void Load () {
			prefs.Clear();
			loadedFrom = FilePath;
			if (!File.Exists(loadedFrom)) return;
			foreach (string line in File.ReadAllLines(loadedFrom)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unesc(p[1]), v = Unesc(p[2]);
				if (p[0] == "i") prefs[key] = int.Parse(v);
				else prefs[key] = v;
			}
		}
		static Dictionary<string, object> Prefs { get { if (loadedFrom != FilePath) Load(); return prefs; } }

		public static void Save () {
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Prefs) {
				string v = p.Value.ToString();
				b.Append(p.Value is int ? "i" : "s").Append('\t').Append(Esc(p.Key)).Append('\t').Append(Esc(v)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, b.ToString());
		}
		/// <summary>
		/// Every change is written to the file at once, unlike Unity, which writes PlayerPrefs on
		/// Save or quit.
		/// </summary>
		static void Set (string key, object value) { Prefs[key] = value; Save(); }
		static T Get<T> (string key, T defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }

		public static void DeleteKey (string key) { if (Prefs.Remove(key)) Save(); }
		public static int GetInt (string key) { return Get(key, 0); }
		public static int GetInt (string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt (string key, int value) { Set(key, value); }
		public static string GetString (string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString (string key, string value) { Set(key, value ?? ""); }
	}

	public static class Resources {
		// No asset data exists here: every name answers with a blank placeholder of the asked type.
		public static T Load<T> (string path) where T : Object { return Engine.LoadAsset(path, typeof(T)) as T; }
	}

	public static class Physics {
		internal static Collider target;

		// No physics here: a ray hits the collider the host put the finger on (EngineHost.Tap), whatever the ray and mask.
		internal static bool Hit (Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			Collider c = target;
			if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return false;
			hit.hitCollider = c;
			hit.point = c.transform.position;
			return true;
		}
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Hit(ray, out hitInfo); }
		public static RaycastHit[] RaycastAll (Ray ray, float maxDistance, int layerMask) {
			RaycastHit hit;
			return Hit(ray, out hit) ? new RaycastHit[] { hit } : new RaycastHit[0];
		}
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
		public static void LogWarning (object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError (object message) { Console.WriteLine("Error: " + message); }
		internal static void LogException (Exception exception) { Console.WriteLine("Exception: " + exception); }
		/// <summary>
		/// Draws nothing, unlike Unity, which shows the line in the Scene view.
		/// </summary>
		public static void DrawLine (Vector3 start, Vector3 end) { }
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public class TouchScreenKeyboard {
		internal static TouchScreenKeyboard current;
		public string text { get; set; }
		public bool done { get; internal set; }
		public bool wasCanceled { get; internal set; }
		public bool active { get; set; }

		public static TouchScreenKeyboard Open (string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
				bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "") {
			if (current != null) current.active = false;
			current = new TouchScreenKeyboard { text = text ?? "", active = true };
			return current;
		}
	}
}
