using System.Collections.Generic;
using UnityEngine;
using AssemblyCSharp;

/// <summary>
/// One alert: its type names the handler, body and buttons are what is shown. From the settings
/// data it also carries criteria, which must all be met before it is shown.
/// </summary>
public class AlertDefinition : IJSONEntity {
	public string type = string.Empty;
	public string body = string.Empty;
	public List<AlertButton> buttons = new List<AlertButton>();

	List<CriteriaEntry> criteria = new List<CriteriaEntry>();

	/// <summary>
	/// An unknown criteria type counts as not met.
	/// </summary>
	public bool IsMet() {
		return criteria.TrueForAll(entry => entry.criteria != null && entry.criteria.IsMet());
	}

	public void Call() {
		criteria.ForEach(entry => entry.criteria.Call());
	}

	public void PopulateFromJSON(JSONWrapper json) {
		type = json.GetString("type", string.Empty);
		body = json.GetString("body", string.Empty);
		buttons.Clear();
		json.Get("buttons", ref buttons);
		criteria.Clear();
		json.Get("criteria", ref criteria);
	}

	/// <summary>
	/// A "criteria" entry: its "type" picks the criteria (Criteria.AddCriteria), which then reads the
	/// same entry.
	/// </summary>
	class CriteriaEntry : IJSONEntity {
		public ICriteria criteria;

		public void PopulateFromJSON(JSONWrapper json) {
			criteria = Criteria.Create(json.GetString("type", null));
			if (criteria != null) {
				criteria.PopulateFromJSON(json);
			} else {
				Debug.Log("Unknown alert criteria: " + json.GetString("type", null));
			}
		}
	}
}

public class AlertButton : IJSONEntity {
	public string text = string.Empty;

	public void PopulateFromJSON(JSONWrapper json) {
		text = json.GetString("text", string.Empty);
	}
}
