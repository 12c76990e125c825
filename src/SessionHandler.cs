using System;

using UnityEngine;

/// <summary>
/// Play sessions: one starts at Init and again when the game resumes after a pause of five
/// minutes or more. clientId is a random id made once per install and kept in PlayerPrefs.
/// </summary>
public static class SessionHandler {
	private const float NEW_SESSION_PAUSE = 300f;
	private const string CLIENT_ID_KEY = "SessionHandlerClientId";

	public static event Action onNewSession;

	private static float sessionStart;
	private static PauseWatcher watcher;

	public static string clientId {
		get {
			string id = PlayerPrefs.GetString(CLIENT_ID_KEY, string.Empty);
			if (string.IsNullOrEmpty(id)) {
				id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(CLIENT_ID_KEY, id);
				PlayerPrefs.Save();
			}
			return id;
		}
	}

	/// <summary>
	/// Seconds since the session started.
	/// </summary>
	public static double sessionAge {
		get { return Time.realtimeSinceStartup - sessionStart; }
	}

	public static void Init() {
		if (watcher != null) {
			return;
		}
		GameObject holder = new GameObject("SessionHandler");
		UnityEngine.Object.DontDestroyOnLoad(holder);
		watcher = holder.AddComponent<PauseWatcher>();
		StartSession();
	}

	private static void StartSession() {
		sessionStart = Time.realtimeSinceStartup;
		if (onNewSession != null) {
			onNewSession();
		}
	}

	private class PauseWatcher : MonoBehaviour {
		private float pausedAt;

		void OnApplicationPause(bool pause) {
			if (pause) {
				pausedAt = Time.realtimeSinceStartup;
			} else if (Time.realtimeSinceStartup - pausedAt >= NEW_SESSION_PAUSE) {
				StartSession();
			}
		}
	}
}
