/// <summary>
/// Sends alliance.kick with the member name as a string; OnResult ignores the response, so the
/// alliance field is not filled here.
/// </summary>
public class AllianceKickRequest : SpaceRequest {
	
	private StringID name = new StringID(string.Empty);
	public Alliance alliance = new Alliance();
	
	public AllianceKickRequest(StringID name) {
		this.name = name;
	}


	public override void Populate (AuthWWWForm form) {
			form.Add ("cmd", "alliance.kick");	
		form.Add ("name", name.ToString () );
			
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		
	}
}
