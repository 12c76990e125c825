/// <summary>
/// Fetches an alliance's details by name with alliance.detail; alliance ends up null when the
/// response lacks an "alliance" value.
/// </summary>
public class AllianceViewRequest : SpaceRequest {
	
	private string name = string.Empty;
	public Alliance alliance = new Alliance();
	
	public AllianceViewRequest(string name) {
		this.name = name;
	}
	
	
	public override void Populate (AuthWWWForm form) {
		form.Add ("cmd", "alliance.detail");	
		form.Add ("name", name );
		
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		if(!json.Get<Alliance>("alliance", ref alliance))  {
			alliance = null;
		}
	}
}
