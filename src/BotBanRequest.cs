/// <summary>
/// Sends botBan with the planet id and the success flag given at construction, and ignores whatever
/// comes back.
/// </summary>
public class BotBanRequest : SpaceRequest {
	
	private StringID planetId;
	private bool success;


	public BotBanRequest(StringID planetId, bool success) {
		this.planetId = planetId;
		this.success = success;
	}
	
	public override void Populate (AuthWWWForm form) {
		form.Add ("cmd", "botBan");	
		form.Add ("planetId", planetId.ToString ());	
		form.Add ("success", success);	
	}
	
	public override void OnResult (JSONWrapper json, ClientError error) {
	}
}
