// Stands in for the push notification service: no token unless a test sets one; a test may also deliver a notification.
using System;

namespace Device {
	public static class Push {
		public static string token { get; private set; }
		public static event Action<string> TokenChanged;
		public static event Action<string, string, string> Received;

		/// <summary>Test hook: the device gets this push token.</summary>
		public static void SetToken(string newToken) {
			token = newToken;
			if (TokenChanged != null) TokenChanged(newToken);
		}

		/// <summary>Test hook: a push notification (id, message, JSON payload) arrives.</summary>
		public static void Receive(string id, string message, string payload) {
			if (Received != null) Received(id, message, payload);
		}
	}
}
