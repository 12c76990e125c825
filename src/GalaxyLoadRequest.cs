/*
 * Loads stored galaxy data as a raw string. data is set only on success and is null when the reply
 * has no "data" key.
 */
using UnityEngine;


public class GalaxyLoadRequest : SpaceRequest {
	
	public string data { get; private set; }
	
	public GalaxyLoadRequest() {
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "galaxy.load");
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
		if(error == null) {
			data = json.GetString("data", null);
		}
	}
}
