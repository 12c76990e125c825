using System;
using Device;

/// <summary>
/// Push notifications: the device's token and the notifications it receives.
/// </summary>
public class Notifications {
	public static event Action<string> OnNewToken;
	public static event Action<string, string, JSONWrapper> OnNotification;

	static Notifications _instance;
	bool listening;

	public static Notifications instance {
		get {
			if (_instance == null) {
				_instance = new Notifications();
			}
			return _instance;
		}
	}

	public void Init() {
		if (listening) {
			return;
		}
		listening = true;
		Push.TokenChanged += delegate(string token) {
			if (OnNewToken != null) OnNewToken(token);
		};
	}

	/// <summary>
	/// Null until the device has a token.
	/// </summary>
	public static string GetToken() {
		return Push.token;
	}
}
