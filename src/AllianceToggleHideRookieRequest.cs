/// <summary>
/// Sends alliance.hideRookie with the constructor's flag under hideFromRookie; nothing from the
/// response is kept.
/// </summary>
public class AllianceToggleHideRookieRequest : SpaceRequest {

	private bool hide;
	
	public AllianceToggleHideRookieRequest(bool hide) {
		this.hide = hide;
	}


	public override void Populate (AuthWWWForm form) {
		form.Add("cmd", "alliance.hideRookie");		
		form.Add("hideFromRookie", hide);
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
	}
}
