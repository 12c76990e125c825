// Stands in for the push notification service: no token unless a test sets one.
using System;

namespace Device {
	public static class Push {
		public static string token { get; private set; }
		public static event Action<string> TokenChanged;

		/// <summary>Test hook: the device gets this push token.</summary>
		public static void SetToken(string newToken) {
			token = newToken;
			if (TokenChanged != null) TokenChanged(newToken);
		}
	}
}
