/// <summary>
/// Sends the alerts command and keeps the response JSON only when no error came back.
/// </summary>
public class AlertInfoRequest : SpaceRequest {

	public JSONWrapper json { get; private set; }

	public override void Populate (AuthWWWForm form) {
		form.Add("cmd", "alerts");
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		if(error == null) {
			this.json = json;
		}
	}
}
