/*
 * Logs in with a username and password. On success it tracks an event carrying the username.
 */
using UnityEngine;

public class LoginRequest : SpaceRequest {

	private string username;
	private string password;
	
	public LoginRequest(string username, string password) {
		this.username = username;
		this.password = password;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "login");
		form.Add("loginUsername", username);
		form.Add("loginPassword", password);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        if(error == null) {
            var item = new RawplotItem();

            // Login uses the same "register_name" tracking key as RegisterRequest.
            if(GameSettings.instance.definition.GetRawplotItem(ref item, "register_name")) {
                item.stringParamOne = username;

                Rawplot.Track(item);
            }
        }
    }
}
