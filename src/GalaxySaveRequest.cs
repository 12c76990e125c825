/*
 * Uploads a galaxy data string for a planet with "galaxy.save". The reply is not read.
 */
using UnityEngine;


public class GalaxySaveRequest : SpaceRequest {
	
	private string data;
	private StringID planetId;
	
	public GalaxySaveRequest(string data, StringID planetId) {
		this.data = data;
		this.planetId = planetId;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "galaxy.save");
		form.Add("data", data);
		form.Add("planetId", planetId.ToString());
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
	}
}
