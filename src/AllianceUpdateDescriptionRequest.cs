/// <summary>
/// Sends the new alliance description under desc with the alliance.description command; OnResult
/// keeps nothing from the response.
/// </summary>
public class AllianceUpdateDescriptionRequest : SpaceRequest {

	private string description ;
	
	public AllianceUpdateDescriptionRequest(string description ) {
		this.description = description;
	}


	public override void Populate (AuthWWWForm form) {
		form.Add("cmd", "alliance.description");		
		form.Add("desc", description.ToString () );
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
	}
}
