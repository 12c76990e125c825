/// <summary>
/// Sends the alliance.leave command with no other fields and ignores the response.
/// </summary>
public class AllianceLeaveRequest : SpaceRequest {

	public override void Populate (AuthWWWForm form) {
		form.Add("cmd", "alliance.leave");
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
	}
}
