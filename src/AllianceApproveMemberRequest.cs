/// <summary>
/// Sends alliance.approve with the member name, then reads the returned alliance from the response,
/// setting alliance to null when Get finds no "alliance" value.
/// </summary>
public class AllianceApproveMemberRequest : SpaceRequest {
	
	private StringID name = new StringID(string.Empty);
	public Alliance alliance = new Alliance();

	public AllianceApproveMemberRequest(StringID name) {
		this.name = name;
	}


	public override void Populate (AuthWWWForm form) {
		
			form.Add ("cmd", "alliance.approve");
		form.Add ("name", name.ToString ());
		
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		if(!json.Get<Alliance>("alliance", ref alliance))  {
			alliance = null;
		}
		
	}
}
