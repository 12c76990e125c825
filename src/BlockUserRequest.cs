/// <summary>
/// Sends blockUser with the given user id converted to a string; OnResult ignores the response.
/// </summary>
public class BlockUserRequest : SpaceRequest {
	
	private StringID userId = new StringID(string.Empty);

	public BlockUserRequest(StringID userId) {
		this.userId = userId;
	}
	
	
	public override void Populate (AuthWWWForm form) {
		
		form.Add ("cmd", "blockUser");	
		form.Add ("userId", userId.ToString ());
	}
	
	public override void OnResult (JSONWrapper json, ClientError error) {
		
	}
}
