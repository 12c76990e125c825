public class AllianceChangeMemberStateRequest : SpaceRequest {
	
	private StringID name = new StringID(string.Empty);
	public Alliance alliance = new Alliance();
	public AllianceMember.Status status;
	
	public AllianceChangeMemberStateRequest(StringID name,AllianceMember.Status status) {
		this.name = name;
		this.status = status;
	}


	/// <summary>
	/// Status pending (the member panel's kick and reject) maps to a kick, and any status not
	/// listed falls through to a leader promotion.
	/// </summary>
	public override void Populate (AuthWWWForm form) {
		
		if(status == AllianceMember.Status.pending) {
			form.Add ("cmd", "alliance.kick");
		} else if(status == AllianceMember.Status.member) {
			form.Add ("cmd", "alliance.member");
		} else if(status == AllianceMember.Status.moderator) {
			form.Add ("cmd", "alliance.moderator");
		} else {
			form.Add ("cmd", "alliance.leader");
		}
		form.Add ("name", name.ToString ());
		
	}

	/// <summary>
	/// An absent "alliance" leaves the previous value, unlike the sibling requests, which null it.
	/// </summary>
	public override void OnResult (JSONWrapper json, ClientError error) {
		json.Get<Alliance>("alliance",ref alliance);
	}
}
