/// <summary>
/// Sends alliance.join with the alliance name and stores the returned alliance, or null when it is
/// absent. When no error came back, it also tracks the join_alliance Rawplot item if the game
/// definition supplies it.
/// </summary>
public class AllianceJoinRequest : SpaceRequest {
	
	private string name = string.Empty;
	public Alliance alliance = new Alliance();
	
	public AllianceJoinRequest(string name) {
		this.name = name;
	}


	public override void Populate (AuthWWWForm form) {
		form.Add ("cmd", "alliance.join");	
		form.Add ("name", name );
		
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		if(!json.Get<Alliance>("alliance", ref alliance))  {
			alliance = null;
		}


		if(error == null) {
			RawplotItem item = new RawplotItem();
			if(GameSettings.instance.definition.GetRawplotItem(ref item, "join_alliance")) {
				Rawplot.Track(item);
			}
		}
	}
}
