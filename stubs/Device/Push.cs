// Stands in for the push notification service: the device has a token of its own, made up once per install
// and kept in the app's data folder; a test may set another.
using System;
using System.IO;
using UnityEngine;

namespace Device {
	public static class Push {
		static string current;
		static bool given;

		public static string token {
			get {
				if (!given) {
					given = true;
					string file = Path.Combine(Application.persistentDataPath, "PushToken.txt");
					if (!File.Exists(file)) {
						Directory.CreateDirectory(Application.persistentDataPath);
						File.WriteAllText(file, "device-" + Guid.NewGuid().ToString("N"));
					}
					current = File.ReadAllText(file);
				}
				return current;
			}
		}
		public static event Action<string> TokenChanged;

		/// <summary>Test hook: the device gets this push token.</summary>
		public static void SetToken(string newToken) {
			given = true;
			current = newToken;
			if (TokenChanged != null) TokenChanged(newToken);
		}
	}
}
