/// <summary>
/// Sends alliance.reject with the member name and stores the returned alliance, or null when the
/// response carries no "alliance" value.
/// </summary>
public class AllianceRejectMemberRequest : SpaceRequest {
	
	private StringID name = new StringID(string.Empty);
	public Alliance alliance = new Alliance();
	
	public AllianceRejectMemberRequest(StringID name) {
		this.name = name;
	}


	public override void Populate (AuthWWWForm form) {
		form.Add ("cmd", "alliance.reject");	
		form.Add ("name", name.ToString () );

	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		if(!json.Get<Alliance>("alliance", ref alliance))  {
			alliance = null;
		}
	}
}
