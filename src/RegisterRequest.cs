/*
 * Registers a new account. On success it tracks "register_name" and records in PlayerPrefs that
 * this device now has an account.
 */
using UnityEngine;

public class RegisterRequest : SpaceRequest {

	private string username;
	private string password;
	
	public RegisterRequest(string username, string password) {
		this.username = username;
		this.password = password;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "register");
		form.Add("registerUsername", username);
		form.Add("registerPassword", password);

        // Rookie eligibility follows a device flag. While HasRookieAccount is 0 or unset, noRookie
        // is left out. After any successful registration, later ones send noRookie true.
        bool allowRookie = PlayerPrefs.GetInt("HasRookieAccount", 0) == 0;

        if(!allowRookie) {
            form.Add("noRookie", true);
        }

        Debug.LogWarning("Allow rookie: " + allowRookie);
    }
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "register_name")) {
                Rawplot.Track(item);
            }

            // Set only after a successful reply, so a failed attempt leaves the next registration
            // eligible.
            PlayerPrefs.SetInt("HasRookieAccount", 1);
        }
	}
}
