/*
 * Looks up a planet's galaxy coordinates by its ID and stores them as whole numbers.
 */
using UnityEngine;


public class GalaxyFindByIDRequest : SpaceRequest {
	
    private StringID planetId;
    public int x;
    public int y;
	
    public GalaxyFindByIDRequest(StringID planetId) {
		this.planetId = planetId;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "galaxy.findid");
		form.Add("planetId", planetId.ToString());
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        // The coordinates arrive as floats and are floored, so 4.9 becomes 4 and -2.5 becomes -3.
        // A missing key yields 0.
        x = Mathf.FloorToInt(json.GetFloat("x", 0.0f));
        y = Mathf.FloorToInt(json.GetFloat("y", 0.0f));
	}
}
