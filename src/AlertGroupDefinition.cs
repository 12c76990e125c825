using System.Collections.Generic;

/// <summary>
/// The alerts the settings data defines for one name (a window): {"alerts": [ definition, ... ]},
/// tried in order.
/// </summary>
public class AlertGroupDefinition : IJSONEntity {
	public List<AlertDefinition> alerts = new List<AlertDefinition>();

	public void PopulateFromJSON(JSONWrapper json) {
		alerts.Clear();
		json.Get("alerts", ref alerts);
	}
}
