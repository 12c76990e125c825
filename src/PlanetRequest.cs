/*
 * Sends a bare "planet" command with no parameters and reads nothing from the reply.
 */
using UnityEngine;


public class PlanetRequest : SpaceRequest {
	
	public PlanetRequest() : base() {
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "planet");
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
	}
}
