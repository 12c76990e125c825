using System.Collections.Generic;
using AssemblyCSharp;

/// <summary>
/// Hands alerts to the handler registered for their type. One alert is open at a time: until its
/// handler closes it, no other alert is triggered.
/// </summary>
public static class Alerts {
	static Dictionary<string, IAlertHandler> handlers = new Dictionary<string, IAlertHandler>();
	static AlertDefinition open;

	public static void Init() {
		handlers.Clear();
		open = null;
	}

	/// <summary>
	/// Types are compared without case; a later handler for the same type replaces the earlier one.
	/// </summary>
	public static void AddHandler(string type, IAlertHandler handler) {
		handlers[type.ToLower()] = handler;
	}

	/// <summary>
	/// Triggers the first alert of the group whose criteria are all met and whose type has a handler.
	/// </summary>
	public static void TryTriggerAlert(AlertGroupDefinition group) {
		if (open != null) {
			return;
		}
		AlertDefinition alert = group.alerts.Find(a => handlers.ContainsKey(a.type.ToLower()) && a.IsMet());
		if (alert == null) {
			return;
		}
		open = alert;
		alert.Call();
		handlers[alert.type.ToLower()].HandleAlert(alert);
	}

	/// <summary>
	/// result is the label of the button that closed it, or empty. Closing an alert that did not
	/// come through TryTriggerAlert (a plain AlertWindow message) changes nothing.
	/// </summary>
	public static void CloseAlert(AlertDefinition definition, string result) {
		if (definition == open) {
			open = null;
		}
	}
}
