/// <summary>
/// Links a Facebook ID to a planet. When the call succeeds and the game definition has a
/// "connect_facebook" item, it tracks that event with no extra parameters.
/// </summary>
public class FacebookLinkIDRequest : SpaceRequest {

	public string facebookID;
	public StringID planetId;
	
	public FacebookLinkIDRequest(StringID planetId, string facebookID) {
		this.planetId = planetId;
		this.facebookID = facebookID;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "facebook.link");
		form.Add("planetId", planetId.ToString());
		form.Add("facebookID", facebookID);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "connect_facebook")) {
                Rawplot.Track(item);
            }
        }
    }
}
