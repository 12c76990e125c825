/*
 * Sends a search term with alliance.search and collects the matching alliances from "alliances".
 */
using System.Collections.Generic;

public class AllianceSearchRequest : SpaceRequest {

	private string _search = string.Empty;
	public string search {
		get { return _search ;}
	}
	
	public List<Alliance> alliances = new List<Alliance>();
	
	public AllianceSearchRequest(string search) {
		this._search = search;
	}

	
	public override void Populate (AuthWWWForm form) {
		form.Add("cmd", "alliance.search");	
		form.Add("search", _search );
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		json.Get<Alliance>("alliances", ref alliances);
		// After the response, the search property holds whatever term the server echoes under
		// "search", not only the one passed in.
		json.Get("search", ref _search);
	}
}
