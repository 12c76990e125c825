/// <summary>
/// Fetches the codex and passes the whole reply to Codex.instance.PopulateFromJSON, whether or not
/// an error came back.
/// </summary>
public class CodexRequest : SpaceRequest {
	
	public CodexRequest() {
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "codex");
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
		Codex.instance.PopulateFromJSON(json);
	}
}
