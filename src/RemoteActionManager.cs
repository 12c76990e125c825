using System;
using UnityEngine;

public static class RemoteActionManager {
	public static event Action<RemoteAction> onRemoteAction;

	/// <summary>
	/// An "external" action opens its payload as a URL; every action is then passed to the listeners.
	/// </summary>
	public static void HandleRemoteAction(RemoteAction action) {
		if (action.type.ToLower() == "external") {
			Application.OpenURL(action.payload);
		}
		if (onRemoteAction != null) {
			onRemoteAction(action);
		}
	}
}
