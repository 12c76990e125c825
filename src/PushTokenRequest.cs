/*
 * Registers a push notification token under "pushtoken". Nothing is read back.
 */
using UnityEngine;

public class PushTokenRequest : SpaceRequest {

	private string token = string.Empty;
	
	public PushTokenRequest(string token) {
		this.token = token;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "pushtoken");
		form.Add("token", token);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
	}
}
