/// <summary>
/// Base of the requests sent by SpaceClient.Send: Populate fills the form, OnResult reads the reply.
/// </summary>
public abstract class SpaceRequest {

	public virtual void Populate(AuthWWWForm form) {
	}

	public virtual void OnResult(JSONWrapper json, ClientError error) {
	}
}
