using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reminders scheduled on the device. One whose time comes while the game runs is raised through
/// OnNotification instead. The time is counted on the game clock from when it was added.
/// </summary>
public static class LocalNotifications {
	public static event Action<string, string, JSONWrapper> OnNotification;

	class Notification {
		public string id;
		public string message;
		public float due;
	}

	static List<Notification> scheduled = new List<Notification>();
	static Clock clock;

	/// <summary>
	/// Drops whatever an earlier run scheduled and starts the clock that raises due notifications.
	/// </summary>
	public static void Init() {
		scheduled.Clear();
		GameObject go = new GameObject("LocalNotifications");
		UnityEngine.Object.DontDestroyOnLoad(go);
		clock = go.AddComponent<Clock>();
	}

	/// <summary>
	/// Replaces a notification with the same id. A time already past is due at once.
	/// </summary>
	public static void AddNotification(string id, string message, DateTime time) {
		Remove(id);
		scheduled.Add(new Notification { id = id, message = message, due = Time.realtimeSinceStartup + (float)(time - DateTime.Now).TotalSeconds });
	}

	public static void Remove(string id) {
		scheduled.RemoveAll(n => n.id == id);
	}

	class Clock : MonoBehaviour {
		void Update() {
			// A clock from an earlier Init retires.
			if (this != clock) {
				Destroy(gameObject);
				return;
			}
			Notification next;
			while ((next = scheduled.Find(n => n.due <= Time.realtimeSinceStartup)) != null) {
				scheduled.Remove(next);
				if (OnNotification != null) {
					OnNotification(next.id, next.message, new JSONWrapper());
				}
			}
		}
	}
}
