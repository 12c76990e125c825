/// <summary>
/// An action from outside the current screen: type "external" opens the payload as a web page,
/// "internal" names a window (see CustomRemoteActionHandler).
/// </summary>
public class RemoteAction {
	public string type;
	public string payload;
}
