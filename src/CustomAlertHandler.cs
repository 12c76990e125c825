/*
 * Sends each incoming alert to a window by its type, compared in lower case. "internal" alerts go
 * to AlertWindow and are closed only if it can't show them. "custom_elite" and "custom_account"
 * are closed at once and may open their own windows. Every other type, including
 * "custom_facebook", is simply closed.
 */
using UnityEngine;
using AssemblyCSharp;

public class CustomAlertHandler : StaticScript, IAlertHandler {

	protected override void Awake ()
	{
		base.Awake ();
		gameObject.name = "CustomAlertHandler";
	}

	#region IAlertHandler implementation
	public void HandleAlert (AlertDefinition definition)
	{ 
		if (definition.type.ToLower () == "internal") {
			// Show returning false means the alert wasn't displayed, so it is closed here rather
			// than left open.
			if (!AlertWindow.Show (definition)) {
				Alerts.CloseAlert(definition, string.Empty);
			}
		}else if(definition.type.ToLower() == "custom_elite") {
			Alerts.CloseAlert(definition, string.Empty);
			// Example: a logged-in premium planet never sees the elite offer, but the alert is
			// still closed.
			if (SpaceClient.isLoggedIn && !SpaceClient.planet.IsPremium() && GameWindow.CanOpenAlertWindows()) {
				AlertEliteWindow.Show();
			}
		}else if(definition.type.ToLower() == "custom_facebook") {
			Alerts.CloseAlert(definition, string.Empty);
		}else if (definition.type.ToLower () == "custom_account") {
			Alerts.CloseAlert(definition, string.Empty);
			if(SpaceClient.isLoggedIn && GameWindow.CanOpenAlertWindows()) {
				AlertAccountWindow.Show();
			}
		}else{
			Alerts.CloseAlert(definition, string.Empty);
		}

	}
	#endregion
}
