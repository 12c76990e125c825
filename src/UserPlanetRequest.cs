/*
 * Fetches the planet of a given user and reads the reply's "userPlanet" object into planet, which
 * starts as a new empty Planet.
 */
using UnityEngine;


public class UserPlanetRequest : SpaceRequest {
	
	private StringID userId;

    public Planet planet = new Planet();
	
    public UserPlanetRequest(StringID userId) {
        this.userId = userId;
    }
	
    public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "user.planet");
        form.Add("userId", userId.ToString());
    }

    public override void OnResult(JSONWrapper json, ClientError error) {
        json.Get("userPlanet", ref planet);
    }
}
